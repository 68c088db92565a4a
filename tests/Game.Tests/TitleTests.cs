using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>Start, splash, title picture and copyright line, through the start.</summary>
    public class TitleTests
    {
        [Fact]
        public void TheSplashShowsEachLogoForItsTimeThenTheTitle()
        {
            using var game = new Start();
            // The waits add up to 3.7 s, which still shows Logo 1, then 3.8 s, which shows Logo 2,
            // then 7.55 s, which reaches the title.
            string[] shown = Regex.Split(game.Run("show", "wait 3.7", "show", "wait 0.1", "show", "wait 3.75", "show"), "(?=scene )");
            Assert.Contains("Logo 1", shown[1]);
            Assert.Contains("Logo 1", shown[2]);
            Assert.Contains("Logo 2", shown[3]);
            Assert.StartsWith("scene FirstScene", shown[4]);
        }

        [Fact]
        public void AKeyPressMovesOnOneLogo()
        {
            using var game = new Start();
            // Each key press advances exactly one logo: Space brings Logo 2 (child 1), and Return
            // brings the title.
            string[] shown = Regex.Split(game.Run("key Space", "show", "key Return", "show"), "(?=scene )");
            Assert.Contains("1 Logo 2", shown[1]);
            Assert.StartsWith("scene FirstScene", shown[2]);
        }

        [Fact]
        public void LogoPicturesBesideTheDataFolderOrInResourcesReplaceTheLogos()
        {
            using var game = new Start(ownData: true);
            // Beside is the temporary folder that holds "data", so this logo sits next to the data
            // folder rather than inside Resources.
            Start.Png(Path.Combine(game.Beside, "logo", "1.png"), "aaa", "bbb");
            string[] shown = Regex.Split(game.Run("wait 0.1", "show", "wait 3.75", "show"), "(?=scene )");
            Assert.Contains("Logo 1 image [3x2]", shown[1]);
            Assert.StartsWith("scene FirstScene", shown[2]);

            // Once the beside folder is removed, the Resources copies are used; logo 2 is one
            // column of three rows, so it is [1x3].
            Directory.Delete(Path.Combine(game.Beside, "logo"), true);
            game.Picture("logo/1.png", "ab");
            game.Picture("logo/2.png", "a", "b", "c");
            shown = Regex.Split(game.Run("wait 0.1", "key Space", "show"), "(?=scene )");
            Assert.Contains("Logo 2 image [1x3]", shown[1]);
        }

        [Fact]
        public void TheTitlePictureColoursItselfInColourByColourAndAnotherFollows()
        {
            using var game = new Start(ownData: true);
            // The shipped title art is removed so that this 4x3 picture, whose ten letters are not
            // transparent, is the only one left.
            Directory.Delete(Path.Combine(game.Resources, "Art", "Title"), true);
            game.Picture("Art/Title/1.png", "aab.", "abb.", "bbbb");
            // A 7.6 s wait gets past both logos (3.8 + 3.75 s); then forty dumps of the picture
            // follow.
            var commands = new[] { "wait 7.6" }.Concat(Enumerable.Repeat(new[] { "show Title/Picture" }, 40).SelectMany(c => c));
            string[] shown = Regex.Split(game.Run(commands.ToArray()), "(?=scene )").Skip(1).ToArray();
            // Counts how often either letter's colour, in the form `show` prints it, appears in a
            // dump.
            int Painted(string s) => Regex.Matches(s, Start.Hex('a') + "|" + Start.Hex('b')).Count;
            // The first dump already has ten tiles, one for each of the picture's opaque letters.
            Assert.Equal(10, Regex.Matches(shown[0], "Tile\\(Clone\\)").Count);
            // The first dump with nine colour matches must exist and must come after a dump with
            // fewer, which shows that colouring grows over the dumps.
            int most = System.Array.FindIndex(shown, s => Painted(s) == 9);
            Assert.True(most >= 0 && Painted(shown[0]) < 9, "the picture is coloured in");
            // Some later dump has no colour left but still has ten tiles, so a fresh, uncoloured
            // picture has begun.
            Assert.Contains(shown.Skip(most + 1), s => Painted(s) == 0 && Regex.Matches(s, "Tile\\(Clone\\)").Count == 10);
        }

        [Fact]
        public void TheCopyrightLineFollowsThePlatform()
        {
            using var game = new Start(ownData: true);
            Assert.Contains("Copyright text \"\"", game.Run("wait 8", "show Title"));
            File.WriteAllText(Path.Combine(game.Resources, "Game.xml"), "<Game platform=\"windows_mpc_premium\" language=\"en\" />");
            Assert.Contains("Copyright text \"Copyright, mpc edition\"", game.Run("wait 8", "show Title"));
        }
    }
}

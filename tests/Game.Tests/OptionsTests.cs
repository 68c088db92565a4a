/*
 * Checks options, music and sound effects through the header line of each show: the scene, the
 * music track with its state and volume, the last effect with its volume, the cursor and full
 * screen. Changes must apply at once, be written to the save file and come back on a later Run of
 * the same Start.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>Options, music and effects, through the start.</summary>
    public class OptionsTests
    {
        [Fact]
        public void OptionsTakeEffectAtOnceAndComeBackAfterARestart()
        {
            using var game = new Start();
            // Before any change the header reads music and effects at 0.50, the custom cursor and
            // full screen. The four changes show in the second dump, before Next closes the
            // window.
            string[] shown = Regex.Split(game.Run(Start.FirstProfile.Concat(new[] { "click Title/Options", "show", "click Options/Full Screen",
                "click Options/Custom Cursor", "slide Options/Music 0.3", "slide Options/Effects 0.7", "show", "click Options/Next" }).ToArray()), "(?=scene )");
            Assert.StartsWith("scene FirstScene | music Title playing 0.50 | effect ButtonOrTogglePush 0.50 | cursor cursor[4x4] | full screen True", shown[1]);
            Assert.StartsWith("scene FirstScene | music Title playing 0.30 | effect ButtonOrTogglePush 0.70 | cursor system | full screen False", shown[2]);
            Assert.Contains("\"customCursor\":false,\"effectsVolume\":0.7,\"fullScreen\":false", game.SaveFile);

            // A later Run starts from the title again and must bring back the saved values.
            string again = game.Run("wait 8", "click Title/Options", "show");
            Assert.StartsWith("scene FirstScene | music Title playing 0.30 | effect ButtonOrTogglePush 0.70 | cursor system | full screen False", again);
            Assert.Matches("Full Screen toggle off\\s+1 Custom Cursor toggle off\\s+2 Music slider 0.30\\s+3 Effects slider 0.70", again);
        }

        [Fact]
        public void AFullScreenChangeMadeOutsideTheGameIsCopiedIntoTheProfile()
        {
            using var game = new Start();
            game.Run(Start.FirstProfile);
            Assert.Contains("\"fullScreen\":true", game.SaveFile);
            // Screen.txt in the saves folder is written between runs. The next Run then reports
            // windowed mode and copies fullScreen false into the profile.
            File.WriteAllText(Path.Combine(game.Saves, "Screen.txt"), "windowed");
            Assert.Matches("full screen False[^$]*Full Screen toggle off", game.Run("wait 8", "click Title/Options", "show"));
            Assert.Contains("\"fullScreen\":false", game.SaveFile);
        }

        [Fact]
        public void TheTitleMusicPlaysOnTheTitleAndLevelsAndTheGameMusicTakesTurns()
        {
            using var game = new Start();
            // Each wait 60 moves the game music on: Gameplay_1, 2, 3 and back to 1. The levels
            // screen returns to the Title track at the volume that was set.
            string[] shown = Regex.Split(game.Run(Start.FirstProfile.Concat(new[] { "click Title/Options", "slide Options/Music 0.4", "click Options/Next",
                "hover Title/Play", "show Main", "click Title/Play", "show Main", "wait 60", "show Main", "wait 60", "show Main", "wait 60", "show Main",
                "click Game Scene/Buttons/Exit", "show Main" }).ToArray()), "(?=scene )");
            Assert.StartsWith("scene FirstScene | music Title playing 0.40 | effect ButtonHighlight 0.50", shown[1]);
            Assert.StartsWith("scene Game | music Gameplay_1 playing 0.40 | effect ColorChose", shown[2]);
            Assert.StartsWith("scene Game | music Gameplay_2 playing 0.40", shown[3]);
            Assert.StartsWith("scene Game | music Gameplay_3 playing 0.40", shown[4]);
            Assert.StartsWith("scene Game | music Gameplay_1 playing 0.40", shown[5]);
            Assert.StartsWith("scene Levels | music Title playing 0.40", shown[6]);
        }
    }
}

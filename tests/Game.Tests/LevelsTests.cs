/*
 * Checks the levels screen and the ways into a picture through the text dump of each show, split
 * at every "scene " header. Categories builds a data folder with thirteen pictures in Big and two
 * in Small; each is a single row as many cells wide as its number. Profile writes a saved profile
 * with given states, so the screen can be checked against them.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>Play and the levels screen, through the start.</summary>
    public class LevelsTests
    {
        const string Scene = "Levels Scene";

        [Fact]
        public void TheFirstPlayFillsTheProfileAndOpensTheFirstPictureWithTheTutorialThenPlayOpensTheLevels()
        {
            using var game = new Start();
            // The first Play of a new profile goes straight into the first picture with its
            // tutorial at Step 1. After Exit and Back, Play leads to the levels screen instead.
            string[] shown = Regex.Split(game.Run(Start.FirstProfile.Concat(new[] { "click Title/Play", "show",
                "click Game Scene/Buttons/Exit", "click Levels Scene/Back", "click Title/Play", "show" }).ToArray()), "(?=scene )");
            Assert.StartsWith("scene Game", shown[1]);
            Assert.Matches("Tutorial\n\\s+0 Page 0\n\\s+0 Step 1", shown[1]);
            Assert.Contains("Front image none #DC2832FF", shown[1]);
            Assert.Contains("\"initiated\":true", game.SaveFile);
            Assert.Contains("\"tutorial\":true", game.SaveFile);
            Assert.Equal(4, Regex.Matches(game.SaveFile, "\"state\"").Count);
            Assert.StartsWith("scene Levels", shown[2]);
        }

        [Fact]
        public void WithNoProfileTheLevelsScreenStillShowsTheCategories()
        {
            using var game = new Start();
            // No profile is made: load Levels opens the screen directly. It must still list the
            // categories Things and Title, with the first highlighted, and log no exception.
            string shown = game.Run("wait 8", "load Levels", $"show {Scene}");
            Assert.Matches("0 Category button image none #FFCC33FF\\s+0 Label text \"Things\"\\s+1 Category button image none #FFFFFFFF\\s+0 Label text \"Title\"", shown);
            Assert.StartsWith("scene Levels", shown);
            Assert.DoesNotContain("Exception", game.Errors);
        }

        static Start Categories()
        {
            var game = new Start(ownData: true);
            Directory.Delete(Path.Combine(game.Resources, "Art"), true);
            // Big/i is one row of i cells, so Big holds 13 pictures, one more than a page of
            // twelve.
            for (int i = 1; i <= 13; i++) game.Picture($"Art/Big/{i}.png", new string('a', i));
            for (int i = 1; i <= 2; i++) game.Picture($"Art/Small/{i}.png", new string('b', i));
            return game;
        }

        [Fact]
        public void TheLevelsScreenShowsCategoriesAndPagesOfTwelvePicturesWithTheirState()
        {
            using var game = Categories();
            // Big/2 is Restart and Big/3 InProgress, with saved progress images five and six cells
            // wide. Levels 2 and 3 then show [5x1] and [6x1] from those saved images rather than
            // the art, while Level 4 shows its own [4x1].
            game.Profile(new[] { "Big/1 Done", "Big/2 Restart", "Big/3 InProgress", "Big/4 NotStarted" }
                .Concat(Enumerable.Range(5, 9).Select(i => $"Big/{i} NotAvailable")).Concat(new[] { "Small/1 NotStarted", "Small/2 NotAvailable" }).ToArray());
            Start.Png(Path.Combine(game.Saves, "Arts", "Ann", "Big", "2.png"), "aaaaa");
            Start.Png(Path.Combine(game.Saves, "Arts", "Ann", "Big", "3.png"), "aaaaaa");
            // Next twice stays on the second page, which holds only Level 13. Previous twice goes
            // back, and Pages/#1 picks page two directly. In Small, Level 2 is NotAvailable, so
            // clicking it leaves the levels screen in place, and Back returns to the title.
            string[] shown = Regex.Split(game.Run("wait 8", "click Title/Play", $"show {Scene}", $"click {Scene}/Next", $"click {Scene}/Next", $"show {Scene}",
                $"click {Scene}/Previous", $"click {Scene}/Previous", $"show {Scene}/Pages", $"click {Scene}/Pages/#1", $"show {Scene}/Pages",
                $"click {Scene}/Categories/#1", $"show {Scene}", $"click {Scene}/Levels/Level 2", "show Levels Scene/Pages", $"click {Scene}/Back", "show Title/Play"), "(?=scene )");
            Assert.Matches("0 Category button image none #FFCC33FF\\s+0 Label text \"Big\"\\s+1 Category button image none #FFFFFFFF\\s+0 Label text \"Small\"", shown[1]);
            // Done and Restart both show the Done mark, and NotAvailable shows a disabled button
            // with the lock icon.
            Assert.Matches("Level 1 button\\s+0 Done image[^\n]*\\s+1 Picture sprite \\[1x1\\]\\s+" +
                "1 Level 2 button\\s+0 Done image[^\n]*\\s+1 Picture sprite \\[5x1\\]\\s+" +
                "2 Level 3 button\\s+1 Picture sprite \\[6x1\\]\\s+3 Level 4 button\\s+1 Picture sprite \\[4x1\\]\\s+" +
                "4 Level 5 button disabled\\s+1 Picture sprite Level Lock Icon", shown[1]);
            Assert.Equal(12, Regex.Matches(shown[1], "Level \\d+ button").Count);
            Assert.Matches("Page\\(Clone\\) toggle on\\s+1 Page\\(Clone\\) toggle off", shown[1]);
            Assert.Single(Regex.Matches(shown[2], "Level \\d+ button"));
            Assert.Matches("Page\\(Clone\\) toggle off\\s+1 Page\\(Clone\\) toggle on", shown[2]);
            Assert.Matches("Page\\(Clone\\) toggle on\\s+1 Page\\(Clone\\) toggle off", shown[3]);
            Assert.Matches("Page\\(Clone\\) toggle off\\s+1 Page\\(Clone\\) toggle on", shown[4]);
            Assert.Matches("0 Level 1 button\\s+1 Picture sprite \\[1x1\\]\\s+1 Level 2 button disabled\\s+1 Picture sprite Level Lock Icon\\[4x4\\]\\s+2 Pages\\s+5 Back", shown[5]);
            Assert.StartsWith("scene Levels", shown[6]);
            Assert.StartsWith("scene FirstScene", shown[7]);
        }

        [Fact]
        public void ChoosingAnUnlockedPictureOpensIt()
        {
            using var game = Categories();
            game.Profile("Big/1 Done", "Big/2 NotStarted", "Small/1 NotStarted", "Small/2 NotAvailable");
            // Big/2 is NotStarted after a Done Big/1, so it opens with its two cells.
            string shown = game.Run("wait 8", "click Title/Play", $"click {Scene}/Levels/Level 2", "show Game Scene/Board");
            Assert.Contains("scene Game |", shown);
            Assert.Equal(2, Regex.Matches(shown, "Cell\\(Clone\\)").Count);
        }

        [Fact]
        public void PicturesAddedLaterJoinTheProfileUnlockedOnlyAfterADonePicture()
        {
            using var game = Categories();
            // Big/2-13 and Small/3-4 are missing from this profile and are added on opening.
            // Small/3 follows the Done Small/2 and is open. Small/4 follows a picture not yet done
            // and stays NotAvailable, as do the Big pictures behind the unfinished Big/1.
            game.Profile("Big/1 NotStarted", "Small/1 NotStarted", "Small/2 Done");
            game.Picture("Art/Small/3.png", "bbb");
            game.Picture("Art/Small/4.png", "bbbb");
            string shown = game.Run("wait 8", "click Title/Play", $"click {Scene}/Categories/#1", $"show {Scene}/Levels");
            Assert.Matches("2 Level 3 button\\s+1 Picture sprite \\[3x1\\]\\s+3 Level 4 button disabled", shown);
            Assert.Contains("\"name\":\"4\",\"state\":\"NotAvailable\"", game.SaveFile);
            Assert.Contains("\"name\":\"13\",\"state\":\"NotAvailable\"", game.SaveFile);
        }
    }
}

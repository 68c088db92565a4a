/*
 * Drives the game through Start's scripted commands and checks the text dump of the game screen.
 * Pictures builds a data folder whose only pictures are two 10 x 10 ones in category A. Play
 * prefixes the commands that make the first profile, open the first picture and close its
 * tutorial. Shown splits the output at each "scene " header, so index n is the n-th show, and Cell
 * and Cells turn cell indexes into a dump line and into grid paths. Later Run calls on the same
 * Start begin at the title and see what earlier runs saved.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game screen, through the start, on pictures of the test's own.</summary>
    public class GameTests
    {
        const string Grid = "Game Scene/Board/Grid";
        const string Palette = "Game Scene/Palette";

        /// <summary>Category A: two 10 x 10 pictures; cells #0-4, #10-14 .. #40-44 are number 1 (b),
        /// #5-9 .. #45-49 number 2 (a), #50-89 number 3 (c).</summary>
        static Start Pictures()
        {
            var game = new Start(ownData: true);
            // Deleting the Art folder leaves A/1 and A/2 as the only pictures, so the first Play
            // lands on A/1.
            Directory.Delete(Path.Combine(game.Resources, "Art"), true);
            // Five rows of aaaaabbbbb, four of cccccccccc and one row of dots make 100 positions,
            // but the tests count 90 cells: the dot row yields none, and the cells run #0 to #89
            // row by row, ten to a row.
            var rows = Enumerable.Repeat("aaaaabbbbb", 5).Concat(Enumerable.Repeat("cccccccccc", 4)).Append("..........").ToArray();
            game.Picture("Art/A/1.png", rows);
            game.Picture("Art/A/2.png", rows);
            return game;
        }

        /// <summary>
        /// FirstProfile comes first because the first Play of a new profile opens the first picture
        /// with its tutorial; closing the tutorial leaves A/1 ready for the given commands.
        /// </summary>
        static string[] Play(params string[] commands) =>
            Start.FirstProfile.Concat(new[] { "click Title/Play", "click Game Scene/Tutorial/Close" }).Concat(commands).ToArray();

        /// <summary>
        /// The lookahead keeps "scene " at the start of each piece. Any text before the first
        /// header goes to index 0, and that piece is empty when the output starts with a header, so
        /// shown[1] is the first show.
        /// </summary>
        static string[] Shown(string output) => Regex.Split(output, "(?=scene )");

        /// <summary>
        /// Finds the dump line of one cell. For example, index 5 matches "5 Cell(Clone) ..." but
        /// not "15 Cell(Clone)", since only whitespace may sit between the newline and the index,
        /// and the required space after it rules out "50". No match gives an empty string, which
        /// fails any EndsWith check.
        /// </summary>
        static string Cell(string shown, int index) => Regex.Match(shown, $"\n\\s+{index} Cell\\(Clone\\)[^\n]*").Value.Trim();

        /// <summary>
        /// Cells(1, 2) gives "Game Scene/Board/Grid/#1 Game Scene/Board/Grid/#2", the argument list
        /// a drag takes.
        /// </summary>
        static string Cells(params int[] indexes) => string.Join(" ", indexes.Select(i => $"{Grid}/#{i}"));

        /// <summary>
        /// B and A are the colour strings Start.Hex gives for the letters b and a, as expected on a
        /// painted cell and on a palette front. Wrong is the colour expected on a cell painted with
        /// the wrong number.
        /// </summary>
        static readonly string B = Start.Hex('b'), A = Start.Hex('a'), Wrong = "#FF00FFFF";

        [Fact]
        public void ThePictureBecomesNumberedCellsWithTheFirstColourChosen()
        {
            using var game = Pictures();
            // Index 1 is the output of the single show.
            string shown = Shown(game.Run(Play("show Game Scene")))[1];
            Assert.Equal(90, Regex.Matches(shown, "Cell\\(Clone\\)").Count);
            Assert.Contains("0 Grid scale 10.00", shown);
            // Cell 0 belongs to number 1, the chosen colour, and shows #808080FF; cells of the
            // other numbers, #5 and #50, show #FFFFFFFF.
            Assert.EndsWith("image 1[4x4] #808080FF", Cell(shown, 0));
            Assert.EndsWith("image 2[4x4] #FFFFFFFF", Cell(shown, 5));
            Assert.EndsWith("image 3[4x4] #FFFFFFFF", Cell(shown, 50));
            // Each palette button carries its front colour and number, and Chosen sits only under
            // Color 1.
            Assert.Matches($"0 Color 1 button\\s+0 Front image none {B}\\s+1 Chosen[^\n]*\\s+3 Number text \"1\"\\s+1 Color 2 button\\s+0 Front image none {A}\\s+3 Number", shown);
            // Three letters give three numbers, so there is no Color 4.
            Assert.DoesNotContain("Color 4", shown);
        }

        [Fact]
        public void PaintingFillsCellsOfTheChosenNumberMarksWrongOnesAndMovesOnWhenAColourIsDone()
        {
            using var game = Pictures();
            // The click on #0 and the first drag paint #0-2 with number 1 but mark #5 and #6
            // wrong, and clicking #5 again keeps it wrong. The second drag paints the other 22
            // cells of number 1, 25 in all, which finishes colour 1. Undo then takes back only
            // #44.
            string[] shown = Shown(game.Run(Play($"click {Grid}/#0", $"drag {Cells(1, 2, 5, 6)}", $"click {Grid}/#5", "show Game Scene",
                $"drag {Cells(3, 4, 10, 11, 12, 13, 14, 20, 21, 22, 23, 24, 30, 31, 32, 33, 34, 40, 41, 42, 43, 44)}", "show Game Scene",
                "click Game Scene/Buttons/Undo", "show Game Scene")));
            Assert.EndsWith($"image none {B}", Cell(shown[1], 0));
            Assert.EndsWith($"image none {B}", Cell(shown[1], 2));
            Assert.EndsWith($"image 2[4x4] {Wrong}", Cell(shown[1], 5));
            Assert.EndsWith($"image 2[4x4] {Wrong}", Cell(shown[1], 6));
            // #3 has not been touched yet, so it still shows the unpainted mark of the chosen
            // number.
            Assert.EndsWith("image 1[4x4] #808080FF", Cell(shown[1], 3));

            Assert.EndsWith($"image none {B}", Cell(shown[2], 44));
            // With colour 1 done, its button is disabled with a Done mark and Chosen moves on to
            // Color 2.
            Assert.Matches("0 Color 1 button disabled\\s+0 Front[^\n]*\\s+2 Done[^\n]*\\s+1 Color 2 button\\s+0 Front[^\n]*\\s+1 Chosen", shown[2]);
            Assert.EndsWith($"image 2[4x4] {Wrong}", Cell(shown[2], 5));
            // #7 is a number 2 cell and now shows #808080FF, as the chosen number's unpainted
            // cells do.
            Assert.EndsWith("image 2[4x4] #808080FF", Cell(shown[2], 7));
            // The first effect in this dump must be ColorDone.
            Assert.Equal("effect ColorDone", Regex.Match(shown[2], "effect \\w+").Value);

            // After Undo, #44 is unpainted again but shows #FFFFFFFF. #2 stays painted, and Color
            // 1 is enabled again.
            Assert.EndsWith("image 1[4x4] #FFFFFFFF", Cell(shown[3], 44));
            Assert.EndsWith($"image none {B}", Cell(shown[3], 2));
            Assert.Matches("0 Color 1 button\\s+0 Front[^\n]*\\s+3 Number text \"1\"", shown[3]);
        }

        [Fact]
        public void FinishingAColourChoosesTheNextAndWrapsToTheFirst()
        {
            using var game = Pictures();
            // Row r gives r*10+5 to r*10+9, so twos is #5-9, #15-19 .. #45-49: the 25 cells of
            // number 2.
            var twos = Enumerable.Range(0, 5).SelectMany(row => Enumerable.Range(row * 10 + 5, 5)).ToArray();
            string[] shown = Shown(game.Run(Play($"click {Palette}/Color 2", $"drag {Cells(twos)}", $"show {Palette}",
                $"drag {Cells(Enumerable.Range(50, 40).ToArray())}", $"show {Palette}")));
            // Finishing colour 2 moves Chosen forward to Color 3.
            Assert.Matches("1 Color 2 button disabled[^C]*2 Color 3 button\\s+0 Front[^\n]*\\s+1 Chosen", shown[1]);
            // Finishing colour 3, the last one, wraps Chosen back to Color 1, which is still
            // unfinished.
            Assert.Matches("0 Color 1 button\\s+0 Front[^\n]*\\s+1 Chosen", shown[2]);
        }

        [Fact]
        public void ZoomWheelPanAndRecoverMoveThePictureWithinBounds()
        {
            using var game = Pictures();
            string[] shown = Shown(game.Run(Play("click Game Scene/Buttons/Zoom In", $"show {Grid}", "click Game Scene/Buttons/Zoom Out", "click Game Scene/Buttons/Zoom Out",
                $"show {Grid}", "click Game Scene/Buttons/Zoom In", "click Game Scene/Buttons/Zoom Out", "click Game Scene/Buttons/Zoom Out", "click Game Scene/Buttons/Zoom Out",
                "click Game Scene/Buttons/Zoom Out", $"show {Grid}", "scroll 0.5", $"show {Grid}", "scroll 9", $"show {Grid}", "scroll -3", $"show {Grid}",
                "pan 100 50", $"show {Grid}", "pan 5000 -3000", $"show {Grid}", "click Game Scene/Buttons/Recover", $"show {Grid}")));
            string Grid0(int i) => shown[i].Split('\n')[1];
            // Expected trace: Zoom In at the starting 10.00 stays at 10.00, and two Zoom Outs give
            // 2.50. Zoom In followed by four Zoom Outs gives a bare "0 Grid" line, with no scale
            // or position printed. Then scroll 0.5 gives 1.50, scroll 9 keeps 1.50, and scroll -3
            // brings back the bare line.
            Assert.Equal("0 Grid scale 10.00", Grid0(1));
            Assert.Equal("0 Grid scale 2.50", Grid0(2));
            Assert.Equal("0 Grid", Grid0(3));
            Assert.Equal("0 Grid scale 1.50", Grid0(4));
            Assert.Equal("0 Grid scale 1.50", Grid0(5));
            Assert.Equal("0 Grid", Grid0(6));
            // A pan of 100,50 moves the grid by exactly that much, while a pan of 5000,-3000 stops
            // at 960,-540.
            Assert.Equal("0 Grid at 100.00,50.00", Grid0(7));
            Assert.Equal("0 Grid at 960.00,-540.00", Grid0(8));
            // Recover returns to 10.00 at -120,0, the same place a newly opened picture takes in
            // the score test below.
            Assert.Equal("0 Grid scale 10.00 at -120.00,0.00", Grid0(9));
        }

        [Fact]
        public void ProgressIsWrittenEveryTenCellsAndOnExitAndComesBackOnReopening()
        {
            using var game = Pictures();
            // The progress of A/1 for the profile Ann is kept at Saves/Arts/Ann/A/1.png.
            string progress = Path.Combine(game.Saves, "Arts", "Ann", "A", "1.png");
            // The drag and the click paint ten cells of number 1, and no progress file is expected
            // after this run.
            game.Run(Play($"drag {Cells(0, 1, 2, 3, 4, 10, 11, 12, 13)}", $"click {Grid}/#14"));
            Assert.False(File.Exists(progress));
            // The second run reopens A/1 through the levels screen and paints #0-4, #10-14 and
            // then #20, after which the file exists.
            string[] shown = Shown(game.Run("wait 8", "click Title/Play", "click Levels Scene/Levels/Level 1", "click Game Scene/Tutorial/Close",
                $"drag {Cells(0, 1, 2, 3, 4, 10, 11, 12, 13, 14)}", $"click {Grid}/#20"));
            Assert.True(File.Exists(progress));
            // The third run only marks #5 wrong, leaves through Exit and reopens A/1.
            shown = Shown(game.Run("wait 8", "click Title/Play", "click Levels Scene/Levels/Level 1", "click Game Scene/Tutorial/Close", $"click {Grid}/#5",
                "click Game Scene/Buttons/Exit", "click Levels Scene/Levels/Level 1", "show Game Scene"));
            // #0 and #14 come back painted and #5 comes back wrong. #20, the eleventh cell of the
            // second run, which ended without Exit, is expected back unpainted.
            Assert.EndsWith($"image none {B}", Cell(shown[1], 0));
            Assert.EndsWith($"image none {B}", Cell(shown[1], 14));
            Assert.EndsWith($"image 2[4x4] {Wrong}", Cell(shown[1], 5));
            Assert.EndsWith("image 1[4x4] #808080FF", Cell(shown[1], 20));
            Assert.Contains("\"name\":\"1\",\"state\":\"InProgress\"", game.SaveFile);
        }

        [Fact]
        public void TheLastCellOpensTheScorePanelUnlocksTheNextAndReplayAndNextGoOn()
        {
            using var game = Pictures();
            // An empty Cheats.txt beside the game lets Keypad0 finish the open picture;
            // KeypadZeroPaintsNothingWithoutCheatsTxt checks the case without the file.
            File.WriteAllText(Path.Combine(game.Beside, "Cheats.txt"), "");
            string[] shown = Shown(game.Run(Play("wait 65", "key Keypad0", "show Game Scene/Score Window")));
            // About 65 seconds pass before Keypad0, so Time and Best both read 01:05 or 01:06.
            Assert.Matches("Time text \"01:0[56]\"\\s+4 Best text \"01:0[56]\"", shown[1]);
            // Finishing A/1 marks it Done and unlocks A/2 as NotStarted.
            Assert.Matches("\"name\":\"1\",\"state\":\"Done\"}.*\"name\":\"2\",\"state\":\"NotStarted\"", game.SaveFile);
            Assert.Matches("\"bestTime\":6\\d\\.", game.SaveFile);

            // The second run finishes A/1 after 2 seconds, which becomes the new best. Replay
            // reopens A/1 without the score window. After Keypad0 and Undo, Next opens A/2 at
            // 10.00 at -120,0. Finishing A/2, the last picture of A, and pressing Next leads to
            // the levels screen with both pictures Done.
            shown = Shown(game.Run("wait 8", "click Title/Play", "click Levels Scene/Levels/Level 1", $"show {Palette}", "wait 2", "key Keypad0",
                "show Game Scene/Score Window", "click Game Scene/Score Window/Score Panel/Replay", "show Game Scene", "key Keypad0", "click Game Scene/Buttons/Undo",
                "click Game Scene/Score Window/Score Panel/Next", "show Game Scene", "key Keypad0", "click Game Scene/Score Window/Score Panel/Next", "show"));
            Assert.Matches("Time text \"00:02\"\\s+4 Best text \"00:02\"", shown[2]);
            Assert.DoesNotContain("Score Window", shown[3]);
            Assert.Equal(90, Regex.Matches(shown[3], "Cell\\(Clone\\)").Count);
            Assert.Contains("0 Grid scale 10.00 at -120.00,0.00", shown[4]);
            Assert.Equal(90, Regex.Matches(shown[4], "Cell\\(Clone\\)").Count);
            Assert.StartsWith("scene Levels", shown[5]);
            Assert.Matches("0 Level 1 button\\s+0 Done[^\n]*\\s+1 Picture[^\n]*\\s+1 Level 2 button\\s+0 Done", shown[5]);
        }

        [Fact]
        public void KeypadZeroPaintsNothingWithoutCheatsTxt()
        {
            using var game = Pictures();
            // The output holds a single show, so it is searched whole.
            string shown = game.Run(Play("key Keypad0", "show Game Scene"));
            Assert.DoesNotContain("Score Window", shown);
            Assert.EndsWith("image 1[4x4] #808080FF", Cell(shown, 0));
        }

        [Fact]
        public void TheBackgroundColourIsChosenInThePickerAndKeptWithThePicture()
        {
            using var game = Pictures();
            File.WriteAllText(Path.Combine(game.Beside, "Cheats.txt"), "");
            // Background opens the picker (shown[1]) and closes it again (shown[2]), with R set to
            // 0.2 in between. After Exit and reopening A/1, the picker shows 0.20 again
            // (shown[3]). After finishing A/1 and going Next to A/2, it shows the starting colour
            // and 0.67 (shown[4]).
            string[] shown = Shown(game.Run(Play("click Game Scene/Buttons/Background", "show Game Scene/Color Picker", "slide Game Scene/Color Picker/R 0.2",
                "click Game Scene/Buttons/Background", "show Game Scene", "click Game Scene/Buttons/Exit", "click Levels Scene/Levels/Level 1",
                "click Game Scene/Buttons/Background", "show Game Scene/Color Picker",
                "key Keypad0", "click Game Scene/Score Window/Score Panel/Next", "show Game Scene/Color Picker")));
            Assert.Matches("Color Picker colour #ACE4FDFF\\s+0 R slider 0.67", shown[1]);
            Assert.DoesNotContain("Color Picker", shown[2]);
            Assert.Matches("Color Picker colour #33E4FDFF\\s+0 R slider 0.20", shown[3]);
            Assert.Matches("Color Picker colour #ACE4FDFF\\s+0 R slider 0.67", shown[4]);
            Assert.Contains("\"r\":0.2}", game.SaveFile);
        }

        [Fact]
        public void TheTutorialHoldsThePictureStillUntilItEnds()
        {
            using var game = Pictures();
            // No Close is given here. The scroll and pan made during the tutorial leave the grid
            // at 10.00 with no position, and Next on Step 1 and then on Step 2 ends the tutorial.
            // Only after that does scroll -1 take the grid to 9.00.
            string[] shown = Shown(game.Run(Start.FirstProfile.Concat(new[] { "click Title/Play", "scroll 1", "pan 100 0", "show Game Scene",
                "click Game Scene/Tutorial/Page 0/Step 1/Next", "show Game Scene/Tutorial", "click Game Scene/Tutorial/Page 0/Step 2/Next", "show Game Scene",
                "scroll -1", $"show {Grid}" }).ToArray()));
            Assert.Contains("0 Grid scale 10.00\n", shown[1]);
            Assert.Matches("6 Tutorial\\s+0 Page 0\\s+0 Step 1", shown[1]);
            Assert.Matches("0 Page 0\\s+1 Step 2", shown[2]);
            Assert.DoesNotContain("Page 0", shown[3]);
            // Split('\n', 2)[1] drops the scene header, so the grid line comes first.
            Assert.StartsWith("0 Grid scale 9.00\n", shown[4].Split('\n', 2)[1]);

            // On the second run the tutorial of A/1 opens again at Step 1, and Skip ends it with
            // the same effect on the wheel.
            shown = Shown(game.Run("wait 8", "click Title/Play", "click Levels Scene/Levels/Level 1", "show Game Scene/Tutorial", "click Game Scene/Tutorial/Skip",
                "show Game Scene", "scroll -1", $"show {Grid}"));
            Assert.Contains("Step 1", shown[1]);
            Assert.DoesNotContain("Page 0", shown[2]);
            Assert.StartsWith("0 Grid scale 9.00\n", shown[3].Split('\n', 2)[1]);

            // On the third run the tutorial is closed, and a pan then moves the grid to 100,0.
            shown = Shown(game.Run("wait 8", "click Title/Play", "click Levels Scene/Levels/Level 1", "click Game Scene/Tutorial/Close", "show Game Scene",
                "pan 100 0", $"show {Grid}"));
            Assert.DoesNotContain("Tutorial", shown[1]);
            Assert.StartsWith("0 Grid scale 10.00 at 100.00,0.00", shown[2].Split('\n', 2)[1]);
        }

        [Fact]
        public void TheOptionsOnTheGameScreenWorkAsOnTheTitle()
        {
            using var game = Pictures();
            // Options opened from the game screen: setting Music to 0.1 and switching Custom
            // Cursor off show in the header at once.
            string[] shown = Shown(game.Run(Play("click Game Scene/Buttons/Options Button", "slide Game Scene/Options/Music 0.1",
                "click Game Scene/Options/Custom Cursor", "show Game Scene/Options", "click Game Scene/Options/Next", "show Game Scene")));
            Assert.StartsWith("scene Game | music Gameplay_1 playing 0.10 | effect ButtonOrTogglePush 0.50 | cursor system", shown[1]);
            Assert.Matches("Full Screen toggle on\\s+1 Custom Cursor toggle off\\s+2 Music slider 0.10", shown[1]);
            // Removing "Options Button" first lets the check see that only the options window
            // itself has gone.
            Assert.DoesNotContain("Options", shown[2].Replace("Options Button", ""));
            Assert.Contains("\"customCursor\":false", game.SaveFile);
        }

        [Fact]
        public void ThePaletteShowsSixColoursAPage()
        {
            using var game = Pictures();
            // B/1 adds ten rows of defghijk: eight numbers, one per column, over 80 cells.
            game.Picture("Art/B/1.png", Enumerable.Repeat("defghijk", 10).ToArray());
            // Column c of the 8-wide picture holds cells c, c+8 .. c+72, so dragging columns 0 to
            // 5 finishes the first six numbers.
            var firstSixColours = Enumerable.Range(0, 6).Select(column => $"drag {Cells(Enumerable.Range(0, 10).Select(row => row * 8 + column).ToArray())}");
            // Exit, then Categories/#1 opens B. The first page shows colours 1-6. Down shows 7 and
            // 8 with Up, a second Down changes nothing, and Up returns to the first page.
            string[] shown = Shown(game.Run(Play(new[] { "click Game Scene/Buttons/Exit", "click Levels Scene/Categories/#1", "click Levels Scene/Levels/Level 1",
                $"show {Palette}", $"click {Palette}/Down", $"show {Palette}", $"click {Palette}/Down", $"show {Palette}", $"click {Palette}/Up", $"show {Palette}" }
                .Concat(firstSixColours).Concat(new[] { "click Game Scene/Buttons/Exit", "click Levels Scene/Levels/Level 1", $"show {Palette}", $"click {Palette}/Up", $"show {Palette}" }).ToArray())));
            Assert.Equal(6, Regex.Matches(shown[1], "Color \\d button").Count);
            Assert.Matches("0 Color 1 button\\s+0 Front[^\n]*\\s+1 Chosen", shown[1]);
            Assert.Matches("0 Color 1 button\\s+0 Front[^\n]*\\s+3 Number text \"7\"\\s+1 Color 2 button\\s+0 Front[^\n]*\\s+3 Number text \"8\"\\s+6 Up", shown[2]);
            Assert.Equal(shown[2], shown[3]);
            Assert.Equal(shown[1], shown[4]);
            // Reopened with the first six colours done, it starts on the second page and pages up from there.
            Assert.Matches("0 Color 1 button\\s+0 Front[^\n]*\\s+1 Chosen[^\n]*\\s+3 Number text \"7\"", shown[5]);
            // Paging up from the second page shows the first six buttons, all disabled as done.
            Assert.Equal(6, Regex.Matches(shown[6], "Color \\d button disabled").Count);
        }

        [Fact]
        public void TheTestSceneLaysOutTheLionAndTheWheelScalesIt()
        {
            using var game = new Start(ownData: true);
            // With the data folder as copied, the Test scene lays out 64 cells, and scroll 0.5
            // takes the grid to 1.50.
            string[] shown = Shown(game.Run("load Test", "show Grid", "scroll 0.5", "show Grid"));
            Assert.Equal(64, Regex.Matches(shown[1], "Cell\\(Clone\\)").Count);
            Assert.StartsWith("0 Grid scale 1.50", shown[2].Split('\n')[1]);

            // A 4 x 2 Lion of eight letters gives eight cells laid out row by row: cell i sits at
            // x = i mod 4 - 2, y = 1 - i div 4, so #3 is at 1,1 and #4 is at -2,0.
            game.Picture("Images/Lion.png", "abcd", "efgh");
            shown = Shown(game.Run("load Test", "show Grid"));
            Assert.Matches("0 Cell\\(Clone\\) at -2.00,1.00[^\n]*\\s+1 Cell\\(Clone\\) at -1.00,1.00[^\n]*\\s+2 Cell\\(Clone\\) at 0.00,1.00[^\n]*\\s+3 Cell\\(Clone\\) at 1.00,1.00[^\n]*\\s+4 Cell\\(Clone\\) at -2.00,0.00", shown[1]);
            Assert.Equal(8, Regex.Matches(shown[1], "Cell\\(Clone\\)").Count);
        }
    }
}

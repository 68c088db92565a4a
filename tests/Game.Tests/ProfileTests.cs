/*
 * Checks the first profile dialog and the profiles window through the dump of each show, and their
 * effect on the save file. Names must be non-empty and unique, at most five profiles fit, and each
 * profile keeps its own options and art progress.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>The first profile dialog and the profiles window, through the start.</summary>
    public class ProfileTests
    {
        const string Window = "Profiles/Profiles Window";

        [Fact]
        public void TheFirstProfileDialogTakesOnlyANonEmptyNameAndCannotBeClosed()
        {
            using var game = new Start();
            // The first type enters an empty name. Close stays disabled, so the dialog survives
            // the click, and Add enables only once Ann is typed.
            string[] shown = Regex.Split(game.Run("wait 8", "type First Profile/Input ", "click First Profile/Close", "show First Profile",
                "type First Profile/Input Ann", "show First Profile", "click First Profile/Add", "show"), "(?=scene )");
            Assert.Contains("Add image disable[4x4] #FFFFFFFF button disabled", shown[1]);
            Assert.Contains("Close image disable[4x4] #FFFFFFFF button disabled", shown[1]);
            Assert.Contains("Add image normal[4x4] #FFFFFFFF button", shown[2]);
            Assert.DoesNotContain("First Profile", shown[3]);
            // The new profile becomes the current one, at index 0.
            Assert.Contains("\"currentProfile\":0,\"profiles\":[{", game.SaveFile);
            Assert.Contains("\"name\":\"Ann\"", game.SaveFile);
        }

        [Fact]
        public void TheProfilesWindowAddsSwitchesAndDeletesProfiles()
        {
            using var game = new Start();
            // Two Runs are joined before splitting, so shown[1-4] come from the first and
            // shown[5-6] from the second. Adding Ann again is refused as taken, Bob is added and
            // selected, Music 0.2 is set on Bob, and Grid/#0 switches back to Ann at 0.50. The
            // second Run deletes Ann, leaving Bob at 0.20 with Delete disabled, and OK closes the
            // window.
            string[] shown = Regex.Split(game.Run(Start.FirstProfile.Concat(new[] {
                "click Title/Play", "click Game Scene/Buttons/Exit", "click Levels Scene/Back", "wait 0.5",
                "click Title/Profiles", $"show {Window}", $"click {Window}/Add", $"type {Window}/Add Profile/Input Ann", $"show {Window}/Add Profile",
                $"type {Window}/Add Profile/Input Bob", $"click {Window}/Add Profile/Add", $"show {Window}",
                "click Title/Options", "slide Options/Music 0.2", "click Options/Next",
                $"click {Window}/Grid/#0", $"show {Window}" }).ToArray())
                + game.Run("wait 8", "click Title/Profiles", $"click {Window}/Delete", $"show {Window}", $"click {Window}/OK", "show Profiles"), "(?=scene )");
            Assert.Matches("Grid\n +0 Profile\\(Clone\\) toggle on\n +0 Label text \"Ann\"\n +1 Add[^\n]*\n +2 Delete image disable", shown[1]);
            Assert.Contains("Add image disable[4x4] #FFFFFFFF button disabled", shown[2]);
            Assert.Contains("Error text \"This name is taken\"", shown[2]);
            Assert.Matches("toggle off\\s+0 Label text \"Ann\"\\s+1 Profile\\(Clone\\) toggle on\\s+0 Label text \"Bob\"", shown[3]);
            Assert.Contains("\"musicVolume\":0.2,\"name\":\"Bob\"", game.SaveFile);
            Assert.StartsWith("scene FirstScene | music Title playing 0.50", shown[4]);
            Assert.Matches("toggle on\\s+0 Label text \"Ann\"\\s+1 Profile\\(Clone\\) toggle off", shown[4]);
            Assert.StartsWith("scene FirstScene | music Title playing 0.20", shown[5]);
            Assert.Matches("0 Profile\\(Clone\\) toggle on\\s+0 Label text \"Bob\"\\s+1 Add", shown[5]);
            Assert.Contains("Delete image disable[4x4] #FFFFFFFF button disabled", shown[5]);
            // Deleting a profile also removes its progress folder.
            Assert.False(Directory.Exists(Path.Combine(game.Saves, "Arts", "Ann")));
            Assert.DoesNotContain("Profiles Window", shown[6]);
            Assert.DoesNotContain("\"name\":\"Ann\"", game.SaveFile);
        }

        [Fact]
        public void TheProfilesWindowStopsAddingAtFive()
        {
            using var game = new Start();
            var commands = Start.FirstProfile.Concat(new[] { "click Title/Profiles" }).ToList();
            // FirstProfile makes the first profile and four more are added, five in all.
            foreach (var name in new[] { "B", "C", "D", "E" })
                commands.AddRange(new[] { $"click {Window}/Add", $"type {Window}/Add Profile/Input {name}", $"click {Window}/Add Profile/Add" });
            commands.Add($"show {Window}");
            string shown = game.Run(commands.ToArray());
            Assert.Equal(5, Regex.Matches(shown, "Profile\\(Clone\\)").Count);
            // With five profiles, Add is disabled.
            Assert.Contains("1 Add image disable[4x4] #FFFFFFFF button disabled", shown);
        }
    }
}

/*
 * Runs the Player on the shipped data, waits and dumps once, then checks the title music, the
 * first-profile dialog with its default name, a disabled Close button and more than 100
 * Tile(Clone) lines.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheStartReachesTheTitleWithTheFirstProfileDialogOpen()
        {
            using var game = new Start();
            string shown = game.Run("wait 8", "show");
            Assert.StartsWith("scene FirstScene | music Title playing", shown);
            Assert.Contains("3 First Profile\n  0 Input input \"Player\"", shown);
            Assert.Contains("Close image disable[4x4] #FFFFFFFF button disabled", shown);
            Assert.True(shown.Split('\n').Count(l => l.Contains("Tile(Clone)")) > 100);
        }
    }
}

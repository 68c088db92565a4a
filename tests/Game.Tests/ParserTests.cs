/*
 * Calls Loader.Parser directly on a data folder of the test's own, pointed to by GAME_DATA_PATH.
 * The tests check how Parser lists categories and pictures, and how it builds and updates a
 * Profile's arts, their states and their NextArt links. xUnit makes a fresh instance for each
 * test, so the constructor and Dispose set and clear the variable around every test.
 */
using System;
using System.IO;
using System.Linq;
using Game;
using Loader;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// GAME_DATA_PATH is process-wide, so this collection must not run alongside other test
    /// collections.
    /// </summary>
    [CollectionDefinition("in process", DisableParallelization = true)]
    public class InProcess { }

    /// <summary>Loader.Parser on a data folder of the test's own, in this process.</summary>
    [Collection("in process")]
    public sealed class ParserTests : IDisposable
    {
        readonly Start data = new Start(ownData: true);

        public ParserTests()
        {
            // Only the pictures each test adds remain.
            Directory.Delete(Path.Combine(data.Resources, "Art"), true);
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", data.Data);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
            data.Dispose();
        }

        void Pictures(string category, params string[] names)
        {
            // Each picture is 2 x 2.
            foreach (var name in names) data.Picture($"Art/{category}/{name}.png", "ab", "ba");
        }

        [Fact]
        public void GetLevelsListsPicturesInNaturalOrder()
        {
            Pictures("Animals", "10", "2", "1");
            // Natural order puts 10 after 2, where a plain string sort would put it after 1.
            Assert.Equal(new[] { "1", "2", "10" }, Parser.GetLevels("Art/Animals"));
        }

        [Fact]
        public void GetLevelsOfAMissingFolderIsNull()
        {
            Assert.Null(Parser.GetLevels("Art/Nothing"));
        }

        [Fact]
        public void GetCategoriesSortsTheFolderNames()
        {
            Pictures("b", "1");
            Pictures("C", "1");
            Pictures("a", "1");
            // Ordinal order puts the capital C before a and b.
            Assert.Equal(new[] { "C", "a", "b" }, Parser.GetCategories());
        }

        [Fact]
        public void SetProfileUnlocksTheFirstOfEachCategoryAndChainsEachCategory()
        {
            Pictures("A", "1", "2");
            Pictures("B", "1");
            var profile = new Profile();
            Parser.SetProfile(profile);
            Assert.True(profile.Initiated);
            // Each category's first picture is NotStarted and the rest are NotAvailable. NextArt
            // links pictures only inside a category, so A2 and B1 end their chains.
            Assert.Equal(new[] { "A1 NotStarted", "A2 NotAvailable", "B1 NotStarted" }, profile.Arts.Select(a => a.Category + a.Name + " " + a.State));
            Assert.Same(profile.Arts[1], profile.Arts[0].NextArt);
            Assert.Null(profile.Arts[1].NextArt);
            Assert.Null(profile.Arts[2].NextArt);
        }

        [Fact]
        public void CheckAndUpdateAddsNewPicturesAndUnlocksThemOnlyAfterADonePicture()
        {
            Pictures("A", "1", "2");
            Pictures("B", "1");
            var profile = new Profile();
            Parser.SetProfile(profile);
            profile.Arts[0].State = ArtState.Done;
            Pictures("A", "3");
            Pictures("B", "2");
            Pictures("C", "1");
            // New pictures are appended after the existing ones: A3 goes behind A2, B2 behind B1,
            // and C1, the first of a new category, is NotStarted. A3 and B2 follow pictures that
            // are not done, so they are NotAvailable.
            Parser.CheckAndUpdate(profile);
            Assert.Equal(new[] { "A1 Done", "A2 NotAvailable", "B1 NotStarted", "A3 NotAvailable", "B2 NotAvailable", "C1 NotStarted" },
                profile.Arts.Select(a => a.Category + a.Name + " " + a.State));
            Assert.Same(profile.Arts[3], profile.Arts[1].NextArt);
            Assert.Same(profile.Arts[4], profile.Arts[2].NextArt);

            // With A3 set to Restart, the new A4 at index 6 is NotStarted. A5, behind the
            // unfinished A4, is NotAvailable.
            profile.Arts[3].State = ArtState.Restart;
            Pictures("A", "4");
            Parser.CheckAndUpdate(profile);
            Assert.Equal("4 NotStarted", profile.Arts[6].Name + " " + profile.Arts[6].State);
            Pictures("A", "5");
            Parser.CheckAndUpdate(profile);
            Assert.Equal("5 NotAvailable", profile.Arts[7].Name + " " + profile.Arts[7].State);

            // After a restart the links of pictures saved apart from their category are gone;
            // CheckAndUpdate chains each category in its folder's order again.
            foreach (var art in profile.Arts) art.NextArt = null;
            // A0 sorts first, so the rebuilt chain starts with it.
            Pictures("A", "0");
            Parser.CheckAndUpdate(profile);
            var chain = new System.Collections.Generic.List<string>();
            for (var art = profile.ReturnArt("0", "A"); art != null; art = art.NextArt) chain.Add(art.Name);
            Assert.Equal(new[] { "0", "1", "2", "3", "4", "5" }, chain);
        }
    }
}

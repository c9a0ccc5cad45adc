/*
 * Tests GXT end to end against files written by GXTFile: reading both encodings, progress and
 * cancellation during Open, lookups, saving edits, adding and renaming tables, changing encoding
 * and recognising the game. Most tests reopen what they saved, so they check the library's writer
 * against its own reader rather than against fixed bytes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace XGXTCrocodile.Tests
{
    public class GXTTests
    {
        /// <summary>
        /// Opens with no worker, so nothing is reported; the tests expect the game passed to become
        /// CurrentGame, while Game.Unknown is expected to be worked out from the file.
        /// </summary>
        private static GXT Open(string path, Game game = Game.GTA_SA)
        {
            GXT gxt = new GXT();
            gxt.Open(path, null, game);
            return gxt;
        }

        private static string[] Texts(GXT gxt)
        {
            // Flattens the texts in table order and then item order, so one array can be compared
            // against a whole file.
            return Enumerable.Range(0, gxt.Tables.Count).SelectMany(i => gxt.Tables[i].Items).Select(item => item.Value).ToArray();
        }

        /// <summary>
        /// The expected versions match the version words that GXTFile.Make writes for each
        /// encoding.
        /// </summary>
        [Theory]
        [InlineData(false, 524292, EncodingType.Code_Page_437, "Ñandú ü")]
        [InlineData(true, 1048580, EncodingType.UTF_16, "Привет €")]
        public void OpenReadsEveryTextOfEveryTable(bool wide, int version, EncodingType encoding, string third)
        {
            GXT gxt = Open(GXTFile.Sample(wide), Game.GTA_IV);

            Assert.True(gxt.HasGXT);
            Assert.Equal(Game.GTA_IV, gxt.CurrentGame);
            Assert.Equal(version, gxt.Version);
            Assert.Equal(encoding, gxt.CurrentEncoding);
            Assert.Equal(new[] { "MAIN", "SECOND" }, new[] { gxt.Tables[0].Name, gxt.Tables[1].Name });
            Assert.Equal(new[] { "Café crème", "Hello", third, "Hello again" }, Texts(gxt));
            Assert.Equal(new uint[] { 1, 2, 3, 4 }, gxt.Tables.SelectMany(t => t.Items).Select(item => item.CRC32Name));
        }

        [Fact]
        public void OpenReportsProgress()
        {
            List<ProgressChangedEventArgs> reports = new List<ProgressChangedEventArgs>();
            BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true };
            worker.ProgressChanged += (sender, e) => reports.Add(e);

            new GXT().Open(GXTFile.Sample(false), worker);

            // Expects a report at 50 percent and a message report whose percentage is -1 and whose
            // text is not empty.
            Assert.Contains(reports, e => e.ProgressPercentage == 50);
            Assert.Contains(reports, e => e.ProgressPercentage == -1 && ((string)e.UserState).Length > 0);
        }

        [Theory]
        [InlineData(0)]
        [InlineData(50)]
        public void CancelledOpenLeavesNoTables(int cancelAt)
        {
            BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            // Cancels at the first report at or above cancelAt, so 0 cancels on the very first
            // report and 50 cancels halfway through; both cases expect Open to keep nothing.
            worker.ProgressChanged += (sender, e) => { if (e.ProgressPercentage >= cancelAt) worker.CancelAsync(); };
            GXT gxt = new GXT();

            gxt.Open(GXTFile.Sample(false), worker, Game.GTA_SA);

            Assert.Empty(gxt.Tables);
            Assert.False(gxt.HasGXT);
            Assert.Equal(0, gxt.Version);
        }

        [Fact]
        public void FindsItemsAndTables()
        {
            GXT gxt = Open(GXTFile.Sample(false));

            Assert.Equal("Hello", gxt.FindItem(2u).Value);
            Assert.Null(gxt.FindItem(99u));
            Assert.Null(gxt.FindItem("NONE"));
            Assert.Equal(1u, gxt.FindByText("Caf", 0).CRC32Name);
            // A start index of 1 skips "Café crème", the first item, but the search for "again"
            // from index 1 still reaches "Hello again".
            Assert.Null(gxt.FindByText("Caf", 1));
            Assert.Equal(4u, gxt.FindByText("again", 1).CRC32Name);
            // The lookup is expected to ignore case, since "second" finds SECOND.
            Assert.Same(gxt.Tables[1], gxt.FindTable("second"));
            Assert.Null(gxt.FindTable("third"));
        }

        [Fact]
        public void SaveKeepsEditedTexts()
        {
            string path = GXTFile.Sample(false);
            GXT gxt = Open(path);
            // The new text is longer than the old one, so the offsets of the texts that follow
            // must move when the file is saved.
            gxt.FindItem(2u).Value = "Changed, and longer than before";
            gxt.Save();
            string copy = path + ".copy";
            gxt.SaveAs(copy);

            string[] expected = { "Café crème", "Changed, and longer than before", "Ñandú ü", "Hello again" };
            Assert.Equal(expected, Texts(Open(path)));
            Assert.Equal(expected, Texts(Open(copy)));
        }

        [Fact]
        public void SaveAsWritesNothingForAnUnknownGame()
        {
            string path = GXTFile.Sample(false);
            GXT gxt = Open(path, Game.Unknown);
            // The test expects that SaveAs creates no file at all when the game is not known.
            gxt.SaveAs(path + ".copy");

            Assert.Equal(Game.Unknown, gxt.CurrentGame);
            Assert.False(File.Exists(path + ".copy"));
        }

        [Fact]
        public void TablesAreAddedRenamedAndDeleted()
        {
            string path = GXTFile.Sample(false);
            GXT gxt = Open(path);

            GXTTableOutput added = gxt.AddTable("extra");
            Assert.False(added.IsException);
            // Names are upper-cased, so "Extra" clashes with "EXTRA"; the clash is reported as an
            // exception and returns the table that already exists.
            GXTTableOutput existing = gxt.AddTable("Extra");
            Assert.True(existing.IsException);
            Assert.Same(added.Table, existing.Table);
            // A rename that clashes with MAIN fails and leaves the name as EXTRA.
            Assert.True(gxt.RenameTable(added.Table, "main").IsException);
            Assert.Equal("EXTRA", added.Table.Name);
            Assert.False(gxt.RenameTable(added.Table, "other").IsException);
            Assert.False(gxt.DeleteTable(gxt.Tables[0]).IsException);
            gxt.Save();

            GXT reopened = Open(path);
            // With MAIN deleted and the added table kept last, the saved order is SECOND and then
            // OTHER.
            Assert.Equal(new[] { "SECOND", "OTHER" }, reopened.Tables.Select(t => t.Name));
            Assert.Equal(new[] { "Ñandú ü", "Hello again" }, Texts(reopened));
        }

        [Fact]
        public void EncodingChangeKeepsTexts()
        {
            string path = GXTFile.Sample(false);
            GXT gxt = Open(path);

            // The texts of the sample fit both encodings, so converting to UTF-16 and back is
            // expected to keep every text and to switch the version word each time.
            gxt.CurrentEncoding = EncodingType.UTF_16;
            gxt.Save();
            GXT wide = Open(path);
            Assert.Equal(1048580, wide.Version);
            Assert.Equal(EncodingType.UTF_16, wide.CurrentEncoding);

            wide.CurrentEncoding = EncodingType.Code_Page_437;
            wide.Save();
            GXT narrow = Open(path);
            Assert.Equal(524292, narrow.Version);
            Assert.Equal(Texts(gxt), Texts(wide));
            Assert.Equal(Texts(gxt), Texts(narrow));
        }

        [Fact]
        public void GameIsRecognisedFromTableNames()
        {
            foreach (Game game in new[] { Game.GTA_SA, Game.GTA_IV })
            {
                // Reads the private GTA_SA_TABLES and GTA_IV_TABLES arrays of Vault by reflection
                // and uses their first two names after MAIN; the plain sample, with only MAIN and
                // SECOND, is expected to stay Unknown.
                string[] names = (string[])typeof(Vault).GetField(game + "_TABLES", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                string path = GXTFile.Make(false, ("MAIN", new[] { (1u, "a") }), (names[0], new[] { (2u, "b") }), (names[1], new[] { (3u, "c") }));
                Assert.Equal(game, Open(path, Game.Unknown).CurrentGame);
            }
            Assert.Equal(Game.Unknown, Open(GXTFile.Sample(false), Game.Unknown).CurrentGame);
        }
    }
}

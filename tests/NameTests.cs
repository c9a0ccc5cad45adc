/*
 * Tests the names that map CRC32 keys to readable item names: the names a GXT file carries after
 * its tables, the game's static list, and the name-list file layout. Names added to
 * PrivateDetailCollection are saved with the file, and reopening the file is expected to read them
 * back and apply them.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace XGXTCrocodile.Tests
{
    public class NameTests
    {
        /// <summary>
        /// Builds a TableDetail from (CRC, name) pairs; with no pairs, the table has no names.
        /// </summary>
        private static TableDetail Detail(string table, params (uint Crc, string Name)[] items)
        {
            TableDetail detail = new TableDetail(table);
            foreach (var item in items) detail.Items.Add(new TableDetailItem(item.Crc, item.Name));
            return detail;
        }

        [Fact]
        public void FileNamesAreSavedAndReadBack()
        {
            string path = GXTFile.Sample(false);
            GXT gxt = new GXT();
            gxt.Open(path, null, Game.GTA_SA);
            // A file from GXTFile has no name block, so the collection is empty and every item
            // name is "".
            Assert.Empty(gxt.PrivateDetailCollection);
            Assert.All(gxt.Tables.SelectMany(t => t.Items), item => Assert.Equal("", item.Name));

            gxt.PrivateDetailCollection.Add(Detail("SECOND", (4u, "AGAIN")));
            gxt.Save();
            GXT reopened = new GXT();
            reopened.Open(path, null, Game.GTA_SA);

            Assert.True(reopened.HasNames);
            Assert.Equal(4u, reopened.FindItem("AGAIN").CRC32Name);
            // Only CRC 4 was given a name, so item 3 stays unnamed.
            Assert.Equal("", reopened.FindItem(3u).Name);
        }

        [Fact]
        public void MatchCRCValuesPrefersTheFileOwnNames()
        {
            GXT gxt = new GXT { MatchCRC = false };
            gxt.Open(GXTFile.Sample(false), null, Game.GTA_SA);
            Assert.False(gxt.HasNames);
            // With MatchCRC off, opening is expected to name nothing.
            Assert.Equal("", gxt.FindItem(1u).Name);

            gxt.GlobalStaticDetailCollection = new TableDetailCollection { Detail("MAIN", (1u, "GLOBAL1"), (2u, "GLOBAL2")) };
            gxt.PrivateDetailCollection.Add(Detail("MAIN", (1u, "OWN1")));
            gxt.MatchCRC = true;
            // Expects the file's own name to win for CRC 1 (OWN1 over GLOBAL1), the global list to
            // fill CRC 2, and the items of SECOND to stay unnamed because neither list has SECOND.
            gxt.MatchCRCValues(null);

            Assert.True(gxt.HasNames);
            Assert.Equal(new[] { "OWN1", "GLOBAL2", "", "" }, gxt.Tables.SelectMany(t => t.Items).Select(item => item.Name));
        }

        [Fact]
        public void DetailCollectionOpensWhatWriteWrote()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".tdc");
            using (BinaryWriter bw = new BinaryWriter(File.Create(path)))
            {
                // Write stores the table count, then for each table its length-prefixed name, its
                // item count and the CRC and name pairs.
                new TableDetailCollection { Detail("MAIN", (1u, "ONE"), (2u, "TWO")), Detail("SECOND") }.Write(bw);
            }

            TableDetailCollection details = new TableDetailCollection();
            details.Open(path);
            Assert.Equal(new[] { "MAIN", "SECOND" }, details.Select(d => d.Name));
            Assert.Equal(new[] { "ONE", "TWO" }, details.Find("MAIN").Items.Select(i => i.Name));
            Assert.Equal(new uint[] { 1, 2 }, details.Find("MAIN").Items.Select(i => i.CRC32));
            Assert.Empty(details.Find("SECOND").Items);

            // Open returns before Read clears anything when the file is missing, so the two tables
            // already loaded stay.
            details.Open(path + ".missing");
            Assert.Equal(2, details.Count);
            TableDetailCollection none = new TableDetailCollection();
            none.Open(path + ".missing");
            Assert.Empty(none);
        }

        [Theory]
        [InlineData(Game.GTA_SA)]
        [InlineData(Game.GTA_IV)]
        public void OpensWithNoStaticListFile(Game game)
        {
            GXT gxt = new GXT();
            gxt.Open(GXTFile.Sample(true), null, game);

            Assert.True(gxt.HasGXT);
            // Expects a missing static list file to leave the global collection empty rather than
            // null, for either game.
            Assert.Empty(gxt.GlobalStaticDetailCollection);
            Assert.Equal("Hello", gxt.FindItem(2u).Value);
        }
    }
}

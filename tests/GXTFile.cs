/*
 * Builds GXT files in the temp folder from table names and (CRC, text) pairs, so tests can check
 * the library's reader against bytes it did not write. Each table's TKEY/TDAT block is first built
 * in memory, because the header's TABL entries need each block's offset, and that offset depends
 * on the sizes of the blocks before it.
 */
using System;
using System.IO;
using System.Text;

namespace XGXTCrocodile.Tests
{
    /// <summary>
    /// Writes GXT files byte by byte in the layout of the format, without the library's own writer.
    /// </summary>
    internal static class GXTFile
    {
        public static string Make(bool wide, params (string Name, (uint Crc, string Text)[] Items)[] tables)
        {
            Encoding encoding = wide ? Encoding.Unicode : Encoding.GetEncoding(437);
            byte[][] blocks = new byte[tables.Length][];
            for (int t = 0; t < tables.Length; t++)
            {
                MemoryStream data = new MemoryStream();
                MemoryStream block = new MemoryStream();
                BinaryWriter bw = new BinaryWriter(block);
                // Every table but the first begins with its 8-byte name, which GXTTable.ReadData
                // skips when isFirst is false.
                if (t > 0) bw.Write(Name(tables[t].Name));
                bw.Write(Encoding.ASCII.GetBytes("TKEY"));
                // The key block's size in bytes is 8 per item, a 4-byte text offset and a 4-byte
                // CRC, so two items give 16.
                bw.Write(tables[t].Items.Length * 8);
                foreach (var item in tables[t].Items)
                {
                    // The text offset is the amount of data written so far; in UTF-16, "Hello"
                    // plus its terminator takes 12 bytes, so the next text starts at 12.
                    bw.Write((int)data.Length);
                    bw.Write(item.Crc);
                    // The terminator is encoded as well, giving one zero byte in code page 437 and
                    // two in UTF-16.
                    byte[] text = encoding.GetBytes(item.Text + "\0");
                    data.Write(text, 0, text.Length);
                }
                bw.Write(Encoding.ASCII.GetBytes("TDAT"));
                bw.Write((int)data.Length);
                bw.Write(data.ToArray());
                blocks[t] = block.ToArray();
            }

            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".gxt");
            using (BinaryWriter bw = new BinaryWriter(File.Create(path)))
            {
                // The version word is 0x80004 (524292) for one-byte texts and 0x100004 (1048580)
                // for UTF-16, the values the tests expect in gxt.Version.
                bw.Write(wide ? 0x100004 : 0x80004);
                bw.Write(Encoding.ASCII.GetBytes("TABL"));
                bw.Write(tables.Length * 12);
                // The first block follows the version, the "TABL" tag, its size and 12 bytes per
                // entry, so two tables give 12 + 24 = 36.
                int offset = 12 + tables.Length * 12;
                for (int t = 0; t < tables.Length; t++)
                {
                    bw.Write(Name(tables[t].Name));
                    bw.Write(offset);
                    offset += blocks[t].Length;
                }
                foreach (byte[] block in blocks) bw.Write(block);
            }
            return path;
        }

        /// <summary>
        /// A file of two tables, MAIN and SECOND, with texts past ASCII.
        /// </summary>
        public static string Sample(bool wide)
        {
            // The third text differs by encoding because only UTF-16 can hold Cyrillic and the
            // euro sign.
            return Make(wide,
                ("MAIN", new[] { (1u, "Café crème"), (2u, "Hello") }),
                ("SECOND", new[] { (3u, wide ? "Привет €" : "Ñandú ü"), (4u, "Hello again") }));
        }

        private static byte[] Name(string name)
        {
            // Pads the name with NULs to the 8-byte field, which GXTTable.ReadName cuts at the
            // first NUL.
            return Encoding.ASCII.GetBytes(name.PadRight(8, '\0'));
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;

namespace XGXTCrocodile
{
    /// <summary>
    /// A list of item names for tables: a game's static list, or the name block that a GXT file carries after its tables.
    /// </summary>
    [Serializable]
    public class TableDetailCollection : List<TableDetail>
    {
        /// <summary>
        /// Loads the names from a file in the layout that Write writes; where there is no file, the collection stays empty.
        /// </summary>
        /// <param name="path">The path of the file.</param>
        public void Open(string path)
        {
            if (!File.Exists(path)) return;
            using (BinaryReader br = new BinaryReader(File.OpenRead(path)))
            {
                Read(br);
            }
        }

        /// <summary>
        /// Reads the name block in place of what the collection held; a stream at its end gives an empty collection.
        /// </summary>
        /// <param name="br">The reader, at the start of the name block.</param>
        public void Read(BinaryReader br)
        {
            Clear();
            if (br.BaseStream.Position >= br.BaseStream.Length) return;
            int tableCount = br.ReadInt32();
            for (int i = 0; i < tableCount; i++)
            {
                TableDetail table = new TableDetail(br.ReadString());
                int itemCount = br.ReadInt32();
                for (int j = 0; j < itemCount; j++)
                {
                    table.Items.Add(new TableDetailItem(br.ReadUInt32(), br.ReadString()));
                }
                Add(table);
            }
        }

        /// <summary>
        /// Writes the name block.
        /// </summary>
        /// <param name="bw">The writer, after the last table.</param>
        public void Write(BinaryWriter bw)
        {
            bw.Write(Count);
            for (int i = 0; i < Count; i++)
            {
                bw.Write(this[i].Name);
                bw.Write(this[i].Items.Count);
                for (int j = 0; j < this[i].Items.Count; j++)
                {
                    bw.Write(this[i].Items[j].CRC32);
                    bw.Write(this[i].Items[j].Name);
                }
            }
        }

        /// <summary>
        /// Finds the names of a table.
        /// </summary>
        /// <param name="name">The name of the table.</param>
        /// <returns>The table's names or null if there are none.</returns>
        public TableDetail Find(string name)
        {
            return Find(table => table.Name == name);
        }
    }
}

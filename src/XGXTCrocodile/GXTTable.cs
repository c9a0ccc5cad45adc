using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace XGXTCrocodile
{
    [Serializable]
    public class GXTTable
    {
        public const int NAME_SIZE = 8;

        private string _name = "";
        private int _offset;
        private List<GXTItem> _items = new List<GXTItem>();
        public GXT Parent = null;

        internal GXTTable(BinaryReader br, GXT parent)
        {
            _name = ReadName(br);
            _offset = br.ReadInt32();
            Parent = parent;
        }

        public GXTTable(GXT parent)
        {
            Parent = parent;
        }

        /// <summary>
        /// The name of the table, kept upper case. NOTE: 8 character max.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value.ToUpper(); }
        }

        /// <summary>
        /// The items of the table, in file order.
        /// </summary>
        public List<GXTItem> Items
        {
            get { return _items; }
        }

        private static string ReadName(BinaryReader br)
        {
            string name = Encoding.ASCII.GetString(br.ReadBytes(NAME_SIZE));
            int end = name.IndexOf('\0');
            return end < 0 ? name : name.Substring(0, end);
        }

        private void WriteName(BinaryWriter bw)
        {
            bw.Write(Encoding.ASCII.GetBytes(_name.PadRight(NAME_SIZE, '\0')), 0, NAME_SIZE);
        }

        private static int CharSize(EncodingType encodingType)
        {
            return encodingType == EncodingType.Code_Page_437 ? 1 : 2;
        }

        /// <summary>
        /// Reads the table's TKEY and TDAT blocks, leaving the stream at the end of its TDAT block.
        /// </summary>
        /// <param name="br">The reader of the GXT file.</param>
        /// <param name="isFirst">Whether this is the first table, whose data does not begin with its name.</param>
        /// <param name="encodingType">The encoding of the texts.</param>
        internal void ReadData(BinaryReader br, bool isFirst, EncodingType encodingType)
        {
            br.BaseStream.Position = _offset;
            if (!isFirst) br.BaseStream.Position += NAME_SIZE;

            br.BaseStream.Position += 4;//Skip the "TKEY" block name
            int keyCount = br.ReadInt32() / GXTItem.SIZE;
            _items = new List<GXTItem>(keyCount);
            for (int i = 0; i < keyCount; i++)
            {
                _items.Add(new GXTItem(br, this));
            }

            br.BaseStream.Position += 4;//Skip the "TDAT" block name
            byte[] data = br.ReadBytes(br.ReadInt32());
            Encoding encoding = Vault.GetEncoding(encodingType);
            int charSize = CharSize(encodingType);
            for (int i = 0; i < _items.Count; i++)
            {
                int end = _items[i].Offset;
                while (end + charSize <= data.Length && (data[end] != 0 || data[end + charSize - 1] != 0)) end += charSize;
                _items[i].Value = encoding.GetString(data, _items[i].Offset, end - _items[i].Offset);
            }
        }

        /// <summary>
        /// Writes the table's TKEY and TDAT blocks, noting where they begin for the header.
        /// </summary>
        /// <param name="bw">The writer of the GXT file.</param>
        /// <param name="isFirst">Whether this is the first table, whose data does not begin with its name.</param>
        /// <param name="encodingType">The encoding of the texts.</param>
        internal void WriteData(BinaryWriter bw, bool isFirst, EncodingType encodingType)
        {
            _offset = (int)bw.BaseStream.Position;
            if (!isFirst) WriteName(bw);

            Encoding encoding = Vault.GetEncoding(encodingType);
            byte[] terminator = new byte[CharSize(encodingType)];
            MemoryStream data = new MemoryStream();
            for (int i = 0; i < _items.Count; i++)
            {
                _items[i].Offset = (int)data.Length;
                byte[] text = encoding.GetBytes(_items[i].Value);
                data.Write(text, 0, text.Length);
                data.Write(terminator, 0, terminator.Length);
            }

            bw.Write(1497713492);//"TKEY"
            bw.Write(_items.Count * GXTItem.SIZE);
            for (int i = 0; i < _items.Count; i++)
            {
                _items[i].Write(bw);
            }

            bw.Write(1413563476);//"TDAT"
            bw.Write((int)data.Length);
            bw.Write(data.ToArray());
        }

        /// <summary>
        /// Writes the table's entry of the TABL block.
        /// </summary>
        /// <param name="bw">The writer of the GXT file.</param>
        internal void WriteHeader(BinaryWriter bw)
        {
            WriteName(bw);
            bw.Write(_offset);
        }

        /// <summary>
        /// Finds an item by its CRC32 name.
        /// </summary>
        /// <param name="crc32">The CRC32 value by which to search.</param>
        /// <returns>The item found or null if it does not exist.</returns>
        public GXTItem Find(UInt32 crc32)
        {
            return _items.Find(item => item.CRC32Name == crc32);
        }

        /// <summary>
        /// Finds an item by its name.
        /// </summary>
        /// <param name="name">The name by which to search.</param>
        /// <returns>The item found or null if it does not exist.</returns>
        public GXTItem Find(string name)
        {
            return _items.Find(item => item.Name == name);
        }

        /// <summary>
        /// Finds the first item whose text holds a string, from an item index on.
        /// </summary>
        /// <param name="text">The string by which to search.</param>
        /// <param name="startIndex">The index of the item from which to begin the search.</param>
        /// <returns>The item found or null if there is none.</returns>
        public GXTItem FindByText(string text, int startIndex)
        {
            for (int i = startIndex; i < _items.Count; i++)
            {
                if (_items[i].Value.Contains(text)) return _items[i];
            }
            return null;
        }

        /// <summary>
        /// Names the items from the game's static name list and from the file's own name block.
        /// </summary>
        /// <returns>How many items were named.</returns>
        internal int SetItemsNames()
        {
            TableDetail globalTable = Parent.GlobalStaticDetailCollection != null ? Parent.GlobalStaticDetailCollection.Find(_name) : null;
            TableDetail privateTable = Parent.PrivateDetailCollection.Find(_name);
            int named = 0;
            for (int i = 0; i < _items.Count; i++)
            {
                if (_items[i].SetName(globalTable, privateTable)) named++;
            }
            return named;
        }
    }

    public class GXTTableOutput
    {
        public bool IsException;
        public string Message;
        public GXTTable Table;

        public GXTTableOutput(string message, GXTTable table, bool isException)
        {
            Message = message;
            Table = table;
            IsException = isException;
        }
    }
}

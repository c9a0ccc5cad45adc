/*
 * Holds one text-table entry: an 8-byte record of a data offset and a CRC32 key, plus the text
 * value and a readable name resolved later. The reading constructor takes the two fields in the
 * order Write emits them, so a record round-trips. GXTItemOutput pairs an item with a message, an
 * operation kind and an error flag.
 */
using System;
using System.IO;

namespace XGXTCrocodile
{
    [Serializable]
    public class GXTItem
    {
        /// <summary>
        /// Record length in bytes: a four-byte offset followed by a four-byte CRC32 key.
        /// </summary>
        public const int SIZE = 8;

        private UInt32 _crc32Name;
        private int _offset;
        private string _value = "";
        private string _name = "";
        public GXTTable Parent = null;

        internal GXTItem(BinaryReader br, GXTTable parent)
        {
            _offset = br.ReadInt32();
            _crc32Name = br.ReadUInt32();
            Parent = parent;
        }

        public GXTItem(GXTTable parent)
        {
            Parent = parent;
        }

        public UInt32 CRC32Name
        {
            get { return _crc32Name; }
            internal set { _crc32Name = value; }
        }
        public int Offset
        {
            get { return _offset; }
            internal set { _offset = value; }
        }
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }
        public string Name
        {
            get { return _name; }
            internal set { _name = value; }
        }

        internal void Write(BinaryWriter bw)
        {
            bw.Write(_offset);
            bw.Write(_crc32Name);
        }

        /// <summary>
        /// Either table may be null and is then skipped. The private table is searched first, so
        /// its name wins when both tables hold the same CRC32. On the first match the name is set
        /// and true is returned. With no match the name keeps its previous value and false is
        /// returned.
        /// </summary>
        internal bool SetName(TableDetail globalTable, TableDetail privateTable)
        {
            if (privateTable != null)
            {
                for (int i = 0; i < privateTable.Items.Count; i++)
                {
                    if (privateTable.Items[i].CRC32 == _crc32Name)
                    {
                        _name = privateTable.Items[i].Name;
                        return true;
                    }
                }
            }

            if (globalTable != null)
            {
                for (int i = 0; i < globalTable.Items.Count; i++)
                {
                    if (globalTable.Items[i].CRC32 == _crc32Name)
                    {
                        _name = globalTable.Items[i].Name;
                        return true;
                    }
                }
            }

            return false;
        }
    }

    public class GXTItemOutput
    {
        public bool IsException;
        public string Message;
        public GXTItem Item;
        public Operations Operation;

        public GXTItemOutput(string message, GXTItem item, Operations operation, bool isException)
        {
            Message = message;
            Item = item;
            IsException = isException;
            Operation = operation;
        }

        public enum Operations
        {
            None,
            Add,
            Update,
            Delete
        }
    }
}

using System;
using System.Collections.Generic;

namespace XGXTCrocodile
{
    /// <summary>
    /// The names of the items of one table.
    /// </summary>
    [Serializable]
    public class TableDetail
    {
        private string _name;
        private List<TableDetailItem> _items = new List<TableDetailItem>();

        public TableDetail(string name)
        {
            _name = name;
        }

        /// <summary>
        /// The name of the table.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// The names of the table's items.
        /// </summary>
        public List<TableDetailItem> Items
        {
            get { return _items; }
        }
    }

    /// <summary>
    /// The name of an item and its CRC32 value.
    /// </summary>
    [Serializable]
    public class TableDetailItem
    {
        private UInt32 _crc32;
        private string _name;

        public TableDetailItem(UInt32 crc32, string name)
        {
            _crc32 = crc32;
            _name = name;
        }

        public UInt32 CRC32
        {
            get { return _crc32; }
        }

        public string Name
        {
            get { return _name; }
        }
    }
}

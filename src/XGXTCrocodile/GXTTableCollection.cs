/*
 * A list of tables that can also count the items held across all of them.
 */
using System;
using System.Collections.Generic;

namespace XGXTCrocodile
{
    [Serializable]
    public class GXTTableCollection : List<GXTTable>
    {
        public GXTTableCollection()
        {
        }

        public GXTTableCollection(int capacity) : base(capacity)
        {
        }

        /// <summary>
        /// Gets the number of items in all the tables.
        /// </summary>
        public long TotalItems
        {
            get
            {
                // Summed as a long so the total is not limited to an int; with no tables the
                // result is 0.
                long total = 0L;
                for (int i = 0; i < Count; i++)
                {
                    total += this[i].Items.Count;
                }
                return total;
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Diagnostics;

namespace XGXTCrocodile
{
    [Serializable]
    public class GXT
    {
        private int _version;
        private string _filePath;
        private Game _currentGame;
        private EncodingType _encodingType;

        private bool _matchCRC = true;
        private bool _hasNames = false;
        private bool _hasGXT = false;

        private GXTTableCollection _tables = new GXTTableCollection();

        //Search info
        public SearchInfo SearchInfo = null;
        
        //Details
        public TableDetailCollection GlobalStaticDetailCollection = null;
        public TableDetailCollection PrivateDetailCollection = new TableDetailCollection();


        public GXT()
        {
        }

        #region Getters and Setters
        /// <summary>
        /// Indicates the GXT files version number.
        /// </summary>
        public int Version
        {
            get { return _version; }
            set { _version = value; }
        }

        /// <summary>
        /// Refers to the associated files path.
        /// </summary>
        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        /// <summary>
        /// Indicates whether the CRC32 values shown are to be matched.
        /// </summary>
        public bool MatchCRC
        {
            get { return _matchCRC; }
            set { _matchCRC = value; }
        }

        /// <summary>
        /// Indicates whether the GXTFile has its CRC32 values named
        /// </summary>
        public bool HasNames
        {
            get { return _hasNames; }
        }

        /// <summary>
        /// Indicate whether there is a vaild GXT loaded.
        /// </summary>
        public bool HasGXT
        {
            get { return _hasGXT; }
        }

        /// <summary>
        /// Indicates whether the current GXT file can be saved.
        /// </summary>
        public bool CanSave
        {
            get { return CurrentGame != Game.Unknown && _hasGXT; }
        }

        #region Collection getters
        /// <summary>
        /// Gets the size which must be designated for the GXT tables block.
        /// </summary>
        public int TablesBlockSize
        {
            get { return _tables != null ? _tables.Count * 12 : -1; }
        }

        /// <summary>
        /// Gets the loaded GXT's table collection.
        /// </summary>
        public GXTTableCollection Tables
        {
            get { return _tables; }
        }
        #endregion

        #region Game
        /// <summary>
        /// Indicates the games that the current GXT file is used in.
        /// </summary>
        public Game CurrentGame
        {
            get { return _currentGame; }
        }
        #endregion
        #endregion

        #region General
        #region Find methods
        /// <summary>
        /// Finds a GXT item by its CRC32 name.
        /// </summary>
        /// <param name="crc32">The CRC32 value by which to search.</param>
        /// <returns>The item found or null if it does not exist.</returns>
        public GXTItem FindItem(UInt32 crc32)
        {
            GXTItem item = null;
            for (int i = 0; i < _tables.Count; i++)
            {
                item = _tables[i].Find(crc32);
                if (item != null)
                {
                    break;
                }
            }
            return item;
        }

        public GXTItem FindItem(string name)
        {
            GXTItem item = null;
            for (int i = 0; i < _tables.Count; i++)
            {
                item = _tables[i].Find(name);
                if (item != null)
                {
                    break;
                }
            }
            return item;
        }

        /// <summary>
        /// Finds a GXT text by string from the beginning of a certain point in the GXT file.
        /// </summary>
        /// <param name="text">The string by which to search.</param>
        /// <param name="startIndex">The offset of the GXT file from which to begin the search.</param>
        /// <returns></returns>
        public GXTItem FindByText(string text, int startIndex)
        {
            GXTItem item = null;
            for (int i = 0; i < _tables.Count; i++)
            {
                item = _tables[i].FindByText(text, startIndex);
                if (item != null)
                {
                    break;
                }
            }
            return item;
        }

        /// <summary>
        /// Finds a GXT table by its name.
        /// </summary>
        /// <param name="name">The name of the table to locate.</param>
        /// <returns>The table located or null if it does not exist.</returns>
        public GXTTable FindTable(string name)
        {
            name = name.ToUpper();
            for (int i = 0; i < _tables.Count; i++)
            {
                if (_tables[i].Name == name) return _tables[i];
            }
            return null;
        }
        #endregion

        public EncodingType CurrentEncoding
        {
            get { return _encodingType; }
            set 
            {
                if (value == _encodingType) return;
                _version = Vault.GetVersion(value);
                _encodingType = value; 
            }
        }

        /// <summary>
        /// Opens the GXT file specified.
        /// </summary>
        /// <param name="filePath">The path of the file to open.</param>
        public void Open(string filePath)
        {
            Open(filePath, null, Game.Unknown);
        }

        /// <summary>
        /// Opens the GXT file specified and uses the provided reporting object to determine file loading progress.
        /// </summary>
        /// <param name="filePath">The path of the file to open.</param>
        /// <param name="progressReporter">The instance to use to report progress to a calling thread..</param>
        public void Open(string filePath, BackgroundWorker progressReporter)
        {
            Open(filePath, progressReporter, Game.Unknown);
        }

        /// <summary>
        /// Opens the GXT file provided and uses the provided reporting object to determine file loading progress. You can also specify
        /// which game the GXT file is associated with. This is optional.
        /// </summary>
        /// <param name="filePath">The path of the file to open.</param>
        /// <param name="progressReporter">The instance to use to report progress to a calling thread.</param>
        /// <param name="game">The game the file is associated with.</param>
        public void Open(string filePath, BackgroundWorker progressReporter, Game game)
        {
            if (_tables != null) _tables.Clear();
            
            _hasNames = false;
            _hasGXT = false;
            _filePath = filePath;
            BinaryReader br = null;
            try
            {
                File.SetAttributes(_filePath, FileAttributes.Normal);
                br = new BinaryReader(File.OpenRead(filePath));

                //Get the version number & encoding type
                _version = br.ReadInt32();
                _encodingType = Vault.GetEncodingType(_version);
                br.BaseStream.Position += 4;//Skip the "TABL" block name

                //Load the table blocks
                int blockSize = br.ReadInt32();
                int tableCount = blockSize / 12;
                _tables = new GXTTableCollection(tableCount);
                
                Stopwatch sw = new Stopwatch();
                sw.Start();
                
                //Read the tables (if reporting to a thread, do so on the progressChanged method)
                if (progressReporter != null) progressReporter.ReportProgress(-1, StringCipher.Decode("LQAtAC0ALQAtAC0ALQAtAC0ALQAtAC0ALQAtAC0ALQAtAE8AcABlAG4AaQBuAGcALQAtAC0ALQAtAC0ALQAtAC0ALQAtAC0ALQAtAC0ALQAtAA0ACgBSAGUAYQBkAGkAbgBnACAAdABhAGIAbABlAHMALgAuAC4A"));
                for (int i = 0; i < tableCount; i++)
                {
                    _tables.Add(new GXTTable(br, this));
                    if (progressReporter != null)
                    {
                        if (progressReporter.CancellationPending)
                        {
                            _tables.Clear();
                            _version = 0;
                            _hasGXT = false;
                            progressReporter.ReportProgress(-2, "");
                            return;
                        }
                        progressReporter.ReportProgress(Vault.GetPercentage(i, tableCount));
                    }
                }
                if (progressReporter != null) progressReporter.ReportProgress(-1, "");

                //Recognise the game (if necessary)
                if (game == Game.Unknown)
                {
                    if (progressReporter != null) progressReporter.ReportProgress(-1, StringCipher.Decode(""));
                    _currentGame = Vault.RecogniseGame(_tables);
                    if (progressReporter != null) progressReporter.ReportProgress(-1, StringCipher.Decode("")
                        + _currentGame.ToString().Replace('_', ' '));
                }
                else _currentGame = game;
                GlobalStaticDetailCollection = Vault.GetDetailsCollection(_currentGame);

                //Import the GXT tables
                for (int i = 0; i < _tables.Count; i++)
                {
                    _tables[i].ReadData(br, i == 0, _encodingType);

                    if (progressReporter != null)
                    {
                        if (progressReporter.CancellationPending)
                        {
                            _tables.Clear();
                            _version = 0;
                            _currentGame = Game.Unknown;
                            _hasGXT = false;
                            PrivateDetailCollection.Clear();
                            progressReporter.ReportProgress(-2, "");
                            return;
                        }
                        progressReporter.ReportProgress(Vault.GetPercentage(tableCount + i, tableCount * 2));
                    }
                }

                //Import the tables detail associated with this GXT file
                PrivateDetailCollection.Read(br);
                sw.Stop();
                if (progressReporter != null) progressReporter.ReportProgress(-1, String.Format(StringCipher.Decode
                    ("VABpAG0AZQAgAFQAYQBrAGUAbgAgADoAIAB7ADAAfQANAAoALQAtAC0ALQAtAC0ALQAtAC0ALQAtAC0ALQAtAC0ALQAtAEYAaQBuAGkAcwBoAGUAZAAtAC0ALQAtAC0ALQAtAC0ALQAtAC0ALQAtAC0ALQAtAC0ADQAKAA0ACgA="),
                    sw.Elapsed));

                //Local search
                MatchCRCValues(progressReporter);

                //Mark the GXT as loaded
                _hasGXT = true;
            }
            finally { if (br != null) br.Close(); }
        }

        /// <summary>
        /// Attempts to match the items CRC32 value with their corresponging string name.
        /// </summary>
        /// <param name="progressReporter">The instance to use to report progress to a calling thread.</param>
        public void MatchCRCValues(BackgroundWorker progressReporter)
        {
            if (!_matchCRC || _hasNames) return;
            Stopwatch sw = new Stopwatch();
            sw.Start();
            if (progressReporter != null) progressReporter.ReportProgress(-1, StringCipher.Decode
                ("LQAtAC0ALQAtAC0ALQAtAC0ALQAtAC0ALQAtAE0AYQB0AGMAaABpAG4AZwAgAEMAUgBDACAAdgBhAGwAdQBlAHMALQAtAC0ALQAtAC0ALQAtAC0ALQAtAC0ALQAtAC0ALQAtAA=="));
            long numNamed = 0L;
            long numTotal = _tables.TotalItems;
            for (int i = 0; i < _tables.Count; i++)
            {
                numNamed += _tables[i].SetItemsNames();
                if (progressReporter != null)
                {
                    if (progressReporter.CancellationPending)
                    {
                        progressReporter.ReportProgress(-2, "");
                        return;
                    }
                    progressReporter.ReportProgress(Vault.GetPercentage(i, _tables.Count));
                }
            }
            sw.Stop();
            if (progressReporter != null) progressReporter.ReportProgress(-1, String.Format(StringCipher.Decode
                ("TQBhAHQAYwBoAGUAZAAgADoAIAB7ADAAfQAgAG8AdQB0ACAAbwBmACAAewAxAH0ADQAKAFQAaQBtAGUAIABUAGEAawBlAG4AIAA6ACAAewAyAH0ADQAKAC0ALQAtAC0ALQAtAC0ALQAtAC0ALQAtAC0ALQAtAC0ALQBNAGEAdABjAGgAaQBuAGcAIABDAFIAQwAgAHYAYQBsAHUAZQBzACAAZgBpAG4AaQBzAGgAZQBkAC0ALQAtAC0ALQAtAC0ALQAtAC0ALQAtAC0ALQAtAC0ALQANAAoADQAKAA=="), numNamed, numTotal,
                sw.Elapsed));
            _hasNames = true;
        }

        /// <summary>
        /// Saves the current GXT file.
        /// </summary>
        public void Save()
        {
            SaveAs(_filePath);
        }

        /// <summary>
        /// Saves the current GXT file to the location specified.
        /// </summary>
        /// <param name="filePath">The path with which to save the current GXT file.</param>
        public void SaveAs(string filePath)
        {
            if (!CanSave) return;
            BinaryWriter bw = null;
            try
            {
                
                string tempPath = filePath + StringCipher.Decode("LgB0AG0AcAA=");
                bw = new BinaryWriter(new FileStream(tempPath, FileMode.Create, FileAccess.Write));
                bw.Write(_version);
                bw.Write(1279410516);//"TABL"
                bw.Write(TablesBlockSize);

                //Save the header
                long headerPosition = bw.BaseStream.Position;
                bw.BaseStream.Position += TablesBlockSize;//Skip the header anyway

                //Write the data of each of the tables
                for (int i = 0; i < _tables.Count; i++)
                {
                    _tables[i].WriteData(bw, i == 0, _encodingType);
                }

                //Write the extra details
                PrivateDetailCollection.Write(bw);

                //Write the header
                bw.BaseStream.Position = headerPosition;
                for (int i = 0; i < _tables.Count; i++)
                {
                    _tables[i].WriteHeader(bw);
                }

                //Save to disk
                bw.Close();
                FileInfo fi = new FileInfo(filePath);
                if (fi.Exists) fi.Delete();
                File.Move(tempPath, filePath);

            }
            finally { if (bw != null) bw.Close(); }
        }

        /// <summary>
        /// Adds a table to the file, if it does not already exist.
        /// </summary>
        /// <param name="name">The name of the table. NOTE: 8 character max.</param>
        public GXTTableOutput AddTable(string name)
        {
            return AddTable(name, true);
        }

        /// <summary>
        /// Adds a table to the file. If validation is turned on, an existing table of the same name is returned instead;
        /// if it is turned off, the table is always added.
        /// </summary>
        /// <param name="name">The name of the table. NOTE: 8 character max.</param>
        /// <param name="validate">Whether to check that the table already exists.</param>
        public GXTTableOutput AddTable(string name, bool validate)
        {
            if (validate)
            {
                GXTTable t = FindTable(name);
                if (t != null) return new GXTTableOutput("", t, true);
            }

            GXTTable table = new GXTTable(this);
            table.Name = name;
            _tables.Add(table);

            return new GXTTableOutput(String.Format(StringCipher.Decode("JwB7ADAAfQAnACwAIAB0AGEAYgBsAGUAIABhAGQAZABlAGQA"), name),
                table, false);
        }

        /// <summary>
        /// Renames a designated GXT table.
        /// </summary>
        /// <param name="table">The table to rename.</param>
        /// <param name="newName">The name to desgnate to the table.</param>
        public XOutput RenameTable(GXTTable table, string newName)
        {
            if (FindTable(newName) != null) return new XOutput("", newName, true);
            string oldName = table.Name;
            table.Name = newName;
            return new XOutput(String.Format(StringCipher.Decode("VABhAGIAbABlACAAJwB7ADAAfQAnACAAcgBlAG4AYQBtAGUAZAAgAHQAbwAgACcAewAxAH0AJwA="), oldName, newName),
                "", false);
        }

        /// <summary>
        /// Deletes a designated GXT table.
        /// </summary>
        /// <param name="table">The table to remove.</param>
        public XOutput DeleteTable(GXTTable table)
        {
            _tables.Remove(table);
            return new XOutput(String.Format(StringCipher.Decode("JwB7ADAAfQAnACwAIAB0AGEAYgBsAGUAIABkAGUAbABlAHQAZQBkAA=="), table.Name),
                "", false);
        }
        #endregion
    }
}

/*
 * Opens the GXT file named by the first argument, printing each non-empty text progress message as
 * it arrives, then prints the game, the encoding and every item of every table as name = text.
 */
using System;
using System.ComponentModel;
using XGXTCrocodile;

namespace Example
{
    /// <summary>
    /// Opens the GXT file named on the command line and prints its tables and texts.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true };
            worker.ProgressChanged += (sender, e) =>
            {
                string message = e.UserState as string;
                if (!String.IsNullOrEmpty(message)) Console.WriteLine(message);
            };

            GXT gxt = new GXT();
            gxt.Open(args[0], worker);

            Console.WriteLine("Game: {0}, encoding: {1}", gxt.CurrentGame, gxt.CurrentEncoding);
            for (int i = 0; i < gxt.Tables.Count; i++)
            {
                Console.WriteLine("Table {0}", gxt.Tables[i].Name);
                foreach (GXTItem item in gxt.Tables[i].Items)
                {
                    // Items with no readable name are shown by their CRC32 as eight hex digits, so
                    // a CRC of 1 prints as 00000001.
                    string name = item.Name != "" ? item.Name : item.CRC32Name.ToString("X8");
                    Console.WriteLine("  {0} = {1}", name, item.Value);
                }
            }
        }
    }
}

using System.Collections.Generic;
using System.Text;
using System.IO;

namespace XGXTCrocodile
{
    /// <summary>
    /// Class which holds useful information useful for other places
    /// </summary>
    public class Vault
    {
        private static TableDetailCollection GTA_SA = null;
        private static TableDetailCollection GTA_IV = null;

        private static string[] GTA_SA_TABLES = new string[] {
             StringCipher.Decode("QQBNAEIAVQBMAEEARQA="),
             StringCipher.Decode("QgBDAEUAUwBBAFIANAA="),
             StringCipher.Decode("QgBDAEUAUwBBAFIAMgA="),
             StringCipher.Decode("QgBDAE8AVQA="),
             StringCipher.Decode("UwBXAEUARQBUADEA"),
             StringCipher.Decode("UwBXAEUARQBUADIA"),
             StringCipher.Decode("WgBFAFIATwAxAA=="),
             StringCipher.Decode("WgBFAFIATwAzAA=="),
             StringCipher.Decode("VwBVAFoASQAyAA=="),
             StringCipher.Decode("VwBVAFoASQA0AA=="),
        };

        private static string[] GTA_IV_TABLES = new string[] {

             StringCipher.Decode("QQBVAFQATwBFAFIAVAA="),
             StringCipher.Decode("QQBYAEkAUwBUAFUAVAA="),
             StringCipher.Decode("QgAxAEEAVQBEAA=="),
             StringCipher.Decode("QgBCAFIASQBEAEUA"),
             StringCipher.Decode("RwBDAEMAQwAxAEEAVQA="),
             StringCipher.Decode("RwBNADQAQQBVAEQA"),
             StringCipher.Decode("UABVAEwATwBWAEUAUgA="),
             StringCipher.Decode("VwBFAEEAWgBMADEAMAA="),
             StringCipher.Decode("UABVAEIATABCADMAMgA="),
             StringCipher.Decode("UgBPAE0AQQBOADYA"),

        };

        /// <summary>
        /// Gets the details collection depending on which game it wants.
        /// </summary>
        /// <param name="game">The game; GTA_SA or GTA_IV</param>
        /// <returns>The details collection</returns>
        public static TableDetailCollection GetDetailsCollection(Game game)
        {
            if(game == Game.GTA_SA)
            {
                if (GTA_SA == null)
                {
                    GTA_SA = new TableDetailCollection();
                    GTA_SA.Open(Path.Combine(System.Windows.Forms.Application.StartupPath, StringCipher.Decode("cwB0AGEAdABpAGMAXABnAHQAYQBfAHMAYQAuAHQAZABjAA==")));
                }
                return GTA_SA;
            }
            if (game == Game.GTA_IV)
            {
                if (GTA_IV == null)
                {
                    GTA_IV = new TableDetailCollection();
                    GTA_IV.Open(Path.Combine(System.Windows.Forms.Application.StartupPath, StringCipher.Decode("")));
                }
                return GTA_IV;
            }
            return null;
        }

        /// <summary>
        /// Get the version depending on the encoding type.
        /// </summary>
        /// <param name="encodingType">The encoding type</param>
        /// <returns>The version of the file</returns>
        public static int GetVersion(EncodingType encodingType)
        {
            switch (encodingType)
            {
                case EncodingType.Code_Page_437: return 524292;
                default: return 1048580; 
            }
        }

        /// <summary>
        /// Gets the encoding type depending on the version.
        /// </summary>
        /// <param name="version">The version</param>
        /// <returns>The encoding type</returns>
        public static EncodingType GetEncodingType(int version)
        {
            switch (version)
            {
                case 524292: return EncodingType.Code_Page_437;
                case 1048580: return EncodingType.UTF_16;
                default: return EncodingType.UTF_16;
            }
        }

        /// <summary>
        /// Gets a percentage.
        /// </summary>
        /// <param name="value">The value</param>
        /// <param name="maxValue">The max value</param>
        /// <returns>The percentage out of 100</returns>
        public static int GetPercentage(long value, long maxValue)
        {
            return (int)((value * 100) / maxValue);
        }

        /// <summary>
        /// Trys to detect which game it belongs too.
        /// If it can't it would return Game.Unknown
        /// </summary>
        /// <param name="tables">The tables to try recognise</param>
        /// <returns>The game</returns>
        public static Game RecogniseGame(List<GXTTable> tables)
        {
            int gta_sa_count = 0;
            int gta_iv_count = 0;
            for (int i = 0; i < tables.Count; i++)
            {
                for (int j = 0; j < GTA_SA_TABLES.Length; j++)
                {
                    if (GTA_SA_TABLES[j] == tables[i].Name)
                    {
                        gta_sa_count++;
                        break;
                    }
                    if (GTA_IV_TABLES[j] == tables[i].Name)
                    {
                        gta_iv_count++;
                        break;
                    }
                }
            }
            if (gta_sa_count > gta_iv_count) return Game.GTA_SA;
            if (gta_iv_count > gta_sa_count) return Game.GTA_IV;
            return Game.Unknown;
        }

        /// <summary>
        /// Gets the encoding depending on the type.
        /// </summary>
        /// <param name="type">The encoding type</param>
        /// <returns>The encoding</returns>
        public static Encoding GetEncoding(EncodingType type)
        {
            if (type == EncodingType.Code_Page_437) return Encoding.GetEncoding(437);
            return Encoding.GetEncoding(StringCipher.Decode("dQB0AGYALQAxADYAbABlAA=="));
        }
    }
}

// Stand-in for Simple Localization (Assets.SimpleLocalization): reads the CSV tables under the output
// folder's Resources/<path>/*.csv (header "Key,<language>,..."), keeps the language and localizes keys.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Assets.SimpleLocalization
{
    public static class LocalizationManager
    {
        /// <summary>Raised when Language is set.</summary>
        public static event Action LocalizationChanged = () => { };

        private static readonly Dictionary<string, Dictionary<string, string>> s_dictionary = new Dictionary<string, Dictionary<string, string>>();
        private static string s_language = "English";

        public static string Language
        {
            get { return s_language; }
            set
            {
                s_language = value;
                LocalizationChanged();
            }
        }

        /// <summary>
        /// Loads every CSV file under Resources/path; later files add to (and override) earlier keys.
        /// </summary>
        public static void Read(string path = "Localization")
        {
            s_dictionary.Clear();
            // Tables are read as plain .csv files from a Resources folder beside the running
            // program. Simple Localization instead loads them as TextAssets through Unity's
            // Resources.LoadAll, so tables inside the project's Assets/Resources are not found
            // here.
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (!Directory.Exists(folder))
            {
                UnityEngine.Debug.LogWarning("[Localization] no folder " + folder);
                return;
            }
            var files = Directory.GetFiles(folder, "*.csv");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (var file in files)
            {
                ReadTable(File.ReadAllText(file));
            }
        }

        /// <summary>
        /// The key's text in the current language; the key itself when there is none.
        /// </summary>
        public static string Localize(string localizationKey)
        {
            Dictionary<string, string> texts;
            string text;
            if (localizationKey != null && s_dictionary.TryGetValue(s_language ?? string.Empty, out texts)
                && texts.TryGetValue(localizationKey, out text))
            {
                return text;
            }
            return localizationKey;
        }

        private static void ReadTable(string csv)
        {
            var rows = ParseCsv(csv);
            if (rows.Count == 0)
            {
                return;
            }
            var header = rows[0];
            for (int column = 1; column < header.Count; column++)
            {
                string language = header[column].Trim();
                if (language.Length > 0 && !s_dictionary.ContainsKey(language))
                {
                    s_dictionary[language] = new Dictionary<string, string>();
                }
            }
            for (int r = 1; r < rows.Count; r++)
            {
                var row = rows[r];
                string key = row[0].Trim();
                if (key.Length == 0)
                {
                    continue;
                }
                for (int column = 1; column < header.Count && column < row.Count; column++)
                {
                    string language = header[column].Trim();
                    if (language.Length > 0)
                    {
                        s_dictionary[language][key] = row[column];
                    }
                }
            }
        }

        /// <summary>
        /// Rows of cells; a quoted cell may hold commas, line breaks and doubled quotes.
        /// </summary>
        private static List<List<string>> ParseCsv(string csv)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var cell = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < csv.Length; i++)
            {
                char c = csv[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < csv.Length && csv[i + 1] == '"')
                    {
                        cell.Append('"');
                        i++;
                    }
                    else if (c == '"')
                    {
                        quoted = false;
                    }
                    else
                    {
                        cell.Append(c);
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == ',')
                {
                    row.Add(cell.ToString());
                    cell.Clear();
                }
                else if (c == '\n' || c == '\r')
                {
                    if (c == '\r' && i + 1 < csv.Length && csv[i + 1] == '\n')
                    {
                        i++;
                    }
                    row.Add(cell.ToString());
                    cell.Clear();
                    AddRow(rows, row);
                    row = new List<string>();
                }
                else
                {
                    cell.Append(c);
                }
            }
            row.Add(cell.ToString());
            AddRow(rows, row);
            return rows;
        }

        private static void AddRow(List<List<string>> rows, List<string> row)
        {
            if (row.Count > 1 || row[0].Length > 0)
            {
                rows.Add(row);
            }
        }
    }
}

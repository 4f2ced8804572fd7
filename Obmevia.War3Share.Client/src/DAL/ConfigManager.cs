/*
 * Keeps string settings in memory and stores them as a UTF-8 text file of key=value lines. The
 * constructor only records the path. Load merges the file into the dictionary, SetConfig changes
 * entries, and Save rewrites the whole file from the dictionary, so changes are lost unless Save
 * is called. The typed getters all go through GetString. They return the caller's default when the
 * key is missing or empty, or when parsing throws one of the exceptions they catch.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SQLite;
using System.Data;
using System.IO;

namespace Obmevia.War3Share.Client.DAL
{
    class ConfigManager
    {
        /// <summary>
        /// Holds every setting as raw text; each getter call parses the text again, and loading
        /// does no parsing.
        /// </summary>
        private Dictionary<string, string> values;
        private string configFile;

        public ConfigManager(string configFile)
        {
            // A null or empty path is rejected here, before any file access.
            Contract.Assert("!string.IsNullOrEmpty(configFile)"
                , !string.IsNullOrEmpty(configFile));

            this.configFile = configFile;
            this.values = new Dictionary<string, string>();
        }

        public void Load()
        {
            // A missing file leaves the dictionary unchanged, so the getters return their defaults
            // for keys that were never set.
            if (File.Exists(this.configFile)) {
                using (StreamReader reader = new StreamReader(this.configFile, Encoding.UTF8)) {
                    string line;
                    while ((line = reader.ReadLine()) != null) {
                        if (!string.IsNullOrEmpty(line)) {
                            int equalPos = line.IndexOf('=');
                            // Requiring the '=' after position 0 skips lines with no '=' and lines
                            // with an empty key. Splitting at the first '=' lets values contain
                            // '=': "a=b=c" gives key "a" and value "b=c".
                            if (equalPos > 0) {
                                string key = line.Substring(0, equalPos);
                                string value = line.Substring(equalPos + 1);

                                // The first line for a key wins. Entries already in the
                                // dictionary, for example from SetConfig before Load, are not
                                // overwritten.
                                if (!this.values.ContainsKey(key)) {
                                    this.values.Add(key, value);
                                }
                            }
                        }
                    }
                }
            }
        }

        public void Save()
        {
            // Passing false for append truncates the file, so afterwards it holds exactly the
            // dictionary's current entries.
            using (StreamWriter writer = new StreamWriter(this.configFile, false, Encoding.UTF8))
            {
                foreach (string key in this.values.Keys)
                {
                    writer.WriteLine("{0}={1}", key, this.values[key]);
                }
            }
        }

        public void SetConfig(string key, string value)
        {
            if (this.values.ContainsKey(key)) {
                this.values[key] = value;
            } else {
                this.values.Add(key, value);
            }
        }

        /// <summary>
        /// Returns null rather than throwing when the key is absent; the typed getters rely on this
        /// to pick their default.
        /// </summary>
        public string GetString(string key) {
            if (this.values.ContainsKey(key)) {
                return this.values[key];
            }
            return null;
        }

        public bool GetBool(string key, bool defaultValue)
        {
            string value = this.GetString(key);
            if (string.IsNullOrEmpty(value)) {
                return defaultValue;
            }

            try
            {
                // Convert.ToBoolean accepts only "True" or "False", ignoring case. Text like "1"
                // or "yes" throws FormatException and yields the default.
                return Convert.ToBoolean(value);
            }
            catch (FormatException) {
                return defaultValue;
            }
        }

        public DateTime GetDateTime(string key, DateTime defaultValue)
        {
            string value = this.GetString(key);
            if (string.IsNullOrEmpty(value))
            {
                return defaultValue;
            }

            try
            {
                // Parsing follows the current culture, so a date written under one culture may not
                // read back under another.
                return Convert.ToDateTime(value);
            }
            catch (FormatException)
            {
                return defaultValue;
            }
        }

        public T GetEnum<T>(string key, T defaultValue) where T:struct {
            string value = this.GetString(key);
            if (string.IsNullOrEmpty(value)) {
                return defaultValue;
            }

            try {
                // Enum.Parse is case-sensitive and also accepts numeric strings, so "2" maps to
                // the value 2 even if no member has it. An unknown name throws ArgumentException
                // and gives the default.
                return (T)Enum.Parse(typeof(T), value);
            } catch (ArgumentException) {
                return defaultValue;
            }
        }

        public int GetInt(string key, int defaultValue) {
            string value = this.GetString(key);
            if (string.IsNullOrEmpty(value))
            {
                return defaultValue;
            }

            try
            {
                // Both bad text and out-of-range numbers fall back: "3000000000" overflows int and
                // returns the default.
                return int.Parse(value);
            }
            catch (FormatException) {
                return defaultValue;
            }
            catch (OverflowException) {
                return defaultValue;
            }
        }

        public long GetLong(string key, long defaultValue)
        {
            string value = this.GetString(key);
            if (string.IsNullOrEmpty(value))
            {
                return defaultValue;
            }

            try
            {
                return long.Parse(value);
            }
            catch (ArgumentException)
            {
                return defaultValue;
            }
            catch (FormatException)
            {
                return defaultValue;
            }
            catch (OverflowException)
            {
                return defaultValue;
            }
        }

        internal double GetDouble(string key, double defaultValue)
        {
            string value = this.GetString(key);
            if (string.IsNullOrEmpty(value))
            {
                return defaultValue;
            }

            try
            {
                // double.Parse uses the current culture's decimal separator.
                return double.Parse(value);
            }
            catch (ArgumentException)
            {
                return defaultValue;
            }
            catch (FormatException)
            {
                return defaultValue;
            }
            catch (OverflowException)
            {
                return defaultValue;
            }
        }
    }
}

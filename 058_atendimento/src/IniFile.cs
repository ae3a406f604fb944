/*
 * Keeps an INI-style file in memory as one flat table that maps a section/key pair to a string
 * value. The constructor loads the table and Save writes it back. Section and key names are
 * upper-cased on every lookup and write, so access ignores case and the saved file holds
 * upper-case names. The constructor upper-cases each whole line, so values read from disk come
 * back upper-case, while values passed to SetValue keep their case. Save rebuilds the text from
 * the table, grouped by section, so the source file's line order is not kept.
 */
using System;
using System.Collections;
using System.IO;
using a;

namespace atendimento
{
    public class IniFile
    {

        /// <summary>
        /// Returns null both when the pair is absent, because the Hashtable indexer yields null for
        /// a missing key, and when the key was stored without a value; callers can't tell these two
        /// cases apart.
        /// </summary>
        public string GetValue(string section, string key)
        {
            SectionKey entryKey;
            entryKey.Section = section.ToUpper();
            entryKey.Key = key.ToUpper();
            return (string)_entries[entryKey];
        }

        /// <summary>
        /// Scans every entry in the table, so the cost grows with the whole file rather than the
        /// section; an unknown section gives an empty array.
        /// </summary>
        public string[] GetKeys(string section)
        {
            ArrayList keys = new ArrayList();

            foreach (SectionKey entryKey in _entries.Keys)
            {
                if (entryKey.Section == section.ToUpper())
                    keys.Add(entryKey.Key);
            }

            return (string[])keys.ToArray(typeof(string));
        }

        /// <summary>
        /// Removing first turns the Add into a replace; Hashtable.Add throws on a key that is
        /// already present.
        /// </summary>
        public void SetValue(string section, string key, string value)
        {
            SectionKey entryKey;
            entryKey.Section = section.ToUpper();
            entryKey.Key = key.ToUpper();
            if (_entries.ContainsKey(entryKey))
                _entries.Remove(entryKey);
            _entries.Add(entryKey, value);
        }

        /// <summary>
        /// Stores null, which Save writes as the bare key with no separator and no value.
        /// </summary>
        public void SetKeyWithoutValue(string section, string key)
        {
            SetValue(section, key, null);
        }

        /// <summary>
        /// A pair that is not present is ignored rather than reported.
        /// </summary>
        public void RemoveKey(string section, string key)
        {
            SectionKey entryKey;
            entryKey.Section = section.ToUpper();
            entryKey.Key = key.ToUpper();
            if (_entries.ContainsKey(entryKey))
            {
                _entries.Remove(entryKey);
            }
        }

        /// <summary>
        /// Works in two passes: the first collects the distinct section names, and the second
        /// writes each section header followed by that section's entries.
        /// </summary>
        public void Save(string path)
        {
            ArrayList sections = new ArrayList();
            string value = hj.굔귎();
            string content = hj.굔귎();


            foreach (SectionKey entryKey in _entries.Keys)
            {
                if (!sections.Contains(entryKey.Section))
                    sections.Add(entryKey.Section);
            }

            foreach (string section in sections)
            {

                content = content + hj.굙궚() + section + hj.귅귈();

                foreach (SectionKey entryKey in _entries.Keys)
                {
                    if (entryKey.Section == section)
                    {
                        value = (string)_entries[entryKey];

                        // A null value leaves only the key on the line; any other value is
                        // prefixed with the separator string.
                        if(value != null)
                            value = hj.궸굛() + value;

                        content = content + entryKey.Key + value + hj.굡궕();
                    }
                }
                content += hj.굡궕();
            }

            try
            {
                // This StreamWriter constructor creates the file or overwrites an existing one.
                StreamWriter writer = new StreamWriter(path);
                writer.Write(content);
                writer.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Writes back to the path given to the constructor.
        /// </summary>
        public void Save()
        {
            Save(_path);
        }

        private string _path;
        private Hashtable _entries = new Hashtable();

        /// <summary>
        /// As a struct, SectionKey gets value equality and hashing from ValueType, so two keys with
        /// the same section and key text find the same Hashtable entry.
        /// </summary>
        struct SectionKey
        {
            public string Section;
            public string Key;
        }

        /// <summary>
        /// Throws FileNotFoundException when the path does not exist; otherwise it reads the file
        /// line by line, and the finally block closes the reader even on failure.
        /// </summary>
        public IniFile(string path)
        {
            TextReader reader = null;

            string line = null;
            string section = null;
            string[] parts = null;

            _path = path;

            if (File.Exists(path))
            {
                try
                {
                    reader = new StreamReader(path);

                    line = reader.ReadLine();

                    while (line != null)
                    {
                        // Upper-casing the whole line also upper-cases the value part.
                        line = line.Trim().ToUpper();
                        if (line != hj.굔귎())
                        {
                            // A header line loses its first and last character, so a 6-character
                            // line yields its 4 middle characters as the section name.
                            if (line.StartsWith(hj.굙궚()) && line.EndsWith(hj.굙굕()))
                            {
                                section = line.Substring(1, line.Length - 2);
                            }
                            else
                            {
                                // A split count of 2 keeps later '=' characters in the value, so
                                // "A=B=C" gives key "A" and value "B=C"; text around '=' is not
                                // trimmed, so "A = B" gives key "A " and value " B".
                                parts = line.Split(new char[] { '=' }, 2);

                                SectionKey entryKey;
                                string value = null;

                                // Lines that come before any header are filed under a fallback
                                // section name.
                                if (section == null)
                                    section = hj.귅귏();

                                entryKey.Section = section;
                                entryKey.Key = parts[0];
                                if (parts.Length > 1)
                                    value = parts[1];

                                // Add throws when the file repeats a section/key pair, and that
                                // aborts the whole load.
                                _entries.Add(entryKey, value);
                            }
                        }
                        line = reader.ReadLine();
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally { if (reader != null) reader.Close(); }
            }
            else { throw new FileNotFoundException(hj.귅궆() + path); }

        }
    }
}

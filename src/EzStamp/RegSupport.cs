/*
 * Reads and writes settings either in a Windows registry key or in an INI-style text file, as
 * chosen by RegistryType. In registry mode, the name-based methods act on one RegistryKey under
 * the chosen hive, which OpenKey (writable) or CheckKey (read-only) must open first. In File mode,
 * RootKey is the file path. ReadFile loads every line into a list of KeyPair entries, the
 * section-and-key methods read and edit that list, and WriteFile writes it back with blank and
 * comment lines kept in place. The registry read and write methods and the section-and-key writers
 * return early, or return the default, when called in the other mode.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Microsoft.Win32;
using System.Drawing;

namespace EzStamp
{
    // this is a class to encapsulate registry
    // and ini file operations for the parts
    // of the stamp program that use them
    // all a bit of bodge for the floats and
    // the update of the ini file, as overall
    // ini file support not required, just
    // that is needed to run the stamp program
    class RegSupport
    {
    /// <summary>
    /// Selects the hive under which RootKey is opened, or File to treat RootKey as a file path.
    /// </summary>
    public enum RegType
        {
            HKCR,
            HKCU,
            HKLM,
            HKUS,
            HKCC,
            File
        }

    /// <summary>
    /// One line of the file. Blank and comment lines have comment set, an empty key, and the line
    /// text as value (empty for a blank line). section is the section in effect where the line
    /// stood. Since this is a struct, a copy read from keyPairs must be stored back after editing.
    /// </summary>
    public struct KeyPair
    {
        public bool comment;
        public string section;
        public string key;
        public string value;
    }

    /// <summary>
    /// Lines in file order. Section headers are not stored; WriteFile rebuilds them from each
    /// entry's section.
    /// </summary>
    List<KeyPair> keyPairs;
    string encKey;
    string regKey;    
    /// <summary>
    /// The key opened by OpenKey or CheckKey. It is null until then, and the registry reads and
    /// writes need it set.
    /// </summary>
    RegistryKey theKey;
    RegType regType;

    /// <summary>
    /// Starts in HKCU mode with no key open; nothing is read until OpenKey, CheckKey or ReadFile.
    /// </summary>
    public RegSupport(string eKey, string rKey)
        {
            keyPairs    = new List<KeyPair>();
            regType     = RegType.HKCU;
            theKey     = null;
            encKey     = eKey;
            regKey     = rKey;
        }

        /// <summary>
        /// Changing the mode neither closes an open key nor clears loaded entries.
        /// </summary>
        public RegType RegistryType
        {
            get { return regType; }
            set { regType = value; }
        }

        public string EncryptionKey
        {
            get { return encKey; }
            set { encKey = value; }
        }

        /// <summary>
        /// A registry path under the hive in registry mode, or a file path in File mode.
        /// </summary>
        public string RootKey
        {
            get { return regKey; }
            set { regKey = value; }
        }

        /// <summary>
        /// Deletes subKey and everything under it, relative to the open key. This needs write
        /// access, so the key must come from OpenKey; a key left open by CheckKey is read-only.
        /// </summary>
        public void DeleteKey(string subKey)
        {
            theKey.DeleteSubKeyTree(subKey);
        }

        /// <summary>
        /// Removes only the first entry matching both names, ignoring case. An empty key also
        /// matches blank and comment lines. The file itself changes only when WriteFile runs.
        /// </summary>
        public void DeleteKey(string section, string key)
        {
            for (int i = 0; i < keyPairs.Count; i++)
            {
                KeyPair kp = keyPairs[i];
                if (String.Compare(kp.key, key, true) == 0
                    && String.Compare(kp.section, section, true) == 0)
                {
                    keyPairs.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Closes any open key, then opens RootKey under the chosen hive for writing, creating it
        /// if it is absent.
        /// </summary>
        public void OpenKey()
        {
            if (regType == RegType.File)
                return;
            if (theKey != null)
            {
                theKey.Close();
                theKey = null;
            }
            switch (regType)
            {
                case RegType.HKCC: theKey = Registry.CurrentConfig.CreateSubKey(regKey); break;
                case RegType.HKCR: theKey = Registry.ClassesRoot.CreateSubKey(regKey); break;
                case RegType.HKCU: theKey = Registry.CurrentUser.CreateSubKey(regKey); break;
                case RegType.HKLM: theKey = Registry.LocalMachine.CreateSubKey(regKey); break;
                case RegType.HKUS: theKey = Registry.Users.CreateSubKey(regKey); break;
            }
        }

        /// <summary>
        /// Reports whether RootKey exists, without creating it. Any previously open key is closed
        /// first, so theKey is null after a false return. OpenSubKey opens read-only, so a key left
        /// open here serves the Read methods but not the Write methods.
        /// </summary>
        public bool CheckKey(bool leaveOpen)
        {
            if (regType == RegType.File)
                return false;
            if (theKey != null)
            {
                theKey.Close();
                theKey = null;
            }
            switch (regType)
            {
                case RegType.HKCC: theKey = Registry.CurrentConfig.OpenSubKey(regKey); break;
                case RegType.HKCR: theKey = Registry.ClassesRoot.OpenSubKey(regKey); break;
                case RegType.HKCU: theKey = Registry.CurrentUser.OpenSubKey(regKey); break;
                case RegType.HKLM: theKey = Registry.LocalMachine.OpenSubKey(regKey); break;
                case RegType.HKUS: theKey = Registry.Users.OpenSubKey(regKey); break;
            }
            if (theKey == null)
                return false;
            if(!leaveOpen)
            {
                theKey.Close();
                theKey = null;
            }
            return true;
        }

        /// <summary>
        /// In File mode this discards the loaded entries, so WriteFile must run first to keep any
        /// changes.
        /// </summary>
        public void CloseKey()
        {
            if (regType == RegType.File)
            {
                keyPairs.Clear();
                return;                
            }
            if (theKey != null)
            {
                theKey.Close();
                theKey = null; 
            }
        }

        /// <summary>
        /// Replaces the entry list with the file's lines, read as Windows-1252. A missing file
        /// counts as success with an empty list. Any exception clears the list and returns false.
        /// </summary>
        public bool ReadFile()
        {
            if (regType != RegType.File)
                return false;
            keyPairs.Clear();
            if (!File.Exists(regKey))
            {
                return true;
            }
            StreamReader inp = null;
            bool rv = true;
            string section = string.Empty;
            string line, sval;
            // cmd is the index the next entry will take, so it equals keyPairs.Count after each
            // line.
            int idx, cmd = 0;

            try
            {
                inp = new StreamReader(regKey, Encoding.GetEncoding(1252));
                while(inp.Peek() >= 0)
                {
                    KeyPair kp;
                    // Lines are trimmed first, so indentation is lost and a line of only spaces
                    // becomes a blank-line entry.
                    line = inp.ReadLine().Trim();
                    if (line.Length == 0)
                    {
                        keyPairs.Add(new KeyPair());
                        kp = keyPairs[cmd];
                        kp.comment = true;
                        kp.value = string.Empty;
                        kp.key = string.Empty;
                        kp.section = section;
                        keyPairs[cmd++] = kp;
                    }
                    else if (line[0] == ';' || line[0] == '/')
                    {
                        keyPairs.Add(new KeyPair());
                        kp = keyPairs[cmd];
                        kp.comment = true;
                        kp.value = line;
                        kp.key = string.Empty;
                        kp.section = section;
                        keyPairs[cmd++] = kp;
                    }
                    else if (line[0] == '[')
                    {
                        // The header text is whatever lies between the first and last characters,
                        // trimmed. A line of just [ makes Substring throw, which fails the whole
                        // read.
                        section = line.Substring(1, line.Length - 2).Trim();
                    }
                    else
                    {
                        keyPairs.Add(new KeyPair());
                        kp = keyPairs[cmd];
                        kp.section = section;
                        kp.comment = false;
                        // The key ends at the first =, so a = b=c gives key a and value b=c, both
                        // trimmed.
                        for (idx = 0; idx < line.Length 
                            && line[idx] != '='; idx++) ;
                        // A line with no = is dropped: the placeholder added for it is removed and
                        // cmd does not advance.
                        if (idx != line.Length)
                        {
                            sval = line.Substring(0, idx).Trim();
                            kp.key = sval;
                            sval = line.Substring(idx + 1).Trim();
                            kp.value = sval;
                            keyPairs[cmd++] = kp;
                        }
                        else
                            keyPairs.RemoveAt(cmd);
                    }
                }
            }
            catch
            {
                rv = false;
                keyPairs.Clear();
            }
            // The reader is closed after both success and failure.
            if (inp != null)
            {
                inp.Close();
                inp.Dispose();
                inp = null;
            }
            return rv;
        }

        /// <summary>
        /// Deletes the file and rewrites it from the list, writing a header whenever the section
        /// changes and each keyed entry as key = value. ReadFile's trimming reads that back to the
        /// same key and value. Entries a.x, a blank line in a, and b.z produce [a], x = ..., an
        /// empty line, [b], z = .... Returns false if deletion or writing fails.
        /// </summary>
        public bool WriteFile()
        {
            if (regType != RegType.File)
                return false;
            StreamWriter outp = null;
            bool rv     = true;
            // Starting at "[]" makes the first keyed entry write its header. Keys read before any
            // header have section "", so they are written under "[]", which reads back as section
            // "". A comment writes its section's header too, unless it came before any header.
            string section = "[]";
            try
            {
                if (!Common.SafeDelete(regKey))
                    throw new Exception("Deletion Failed.");
                outp = new StreamWriter(regKey, false, Encoding.GetEncoding(1252));
                for (int k = 0; k < keyPairs.Count; k++)
                {
                    KeyPair kp = keyPairs[k];
                    if (!kp.section.Equals(section) && (!kp.comment || kp.section.Length > 0))
                    {
                        outp.WriteLine("[" + kp.section + "]");
                        section = kp.section;
                    }
                    if (kp.comment)
                        outp.WriteLine(kp.value);
                    else
                    {
                        // The spaces around = are removed again by ReadFile's trimming.
                        outp.WriteLine(string.Format("{0} = {1}", kp.key, kp.value));
                    }
                }
            }
            catch
            {
                rv = false;
            }
            if (outp != null)
            {
                outp.Close();
                outp.Dispose();
                outp = null;
            }
            return rv;
        }

        /// <summary>
        /// Stores a registry string value under name in the open key.
        /// </summary>
        public void WriteString(string name, string value)
        {
            if (regType == RegType.File)
                return;
            theKey.SetValue(name, value, RegistryValueKind.String);
        }

        /// <summary>
        /// If the key exists (ignoring case), only its value changes. If the section is absent, a
        /// blank line is appended (unless the list is empty), then the entry. If the section exists
        /// but the key does not, the entry goes after the section's last keyed entry, or after its
        /// last comment if it has no keyed entry. For example, with a.x, a.y, blank, b.z, adding
        /// a.w puts it at index 2, before the blank.
        /// </summary>
        public void WriteString(string section, string key, string value)
        {
            if (regType != RegType.File)
                return;

            // founds means the section has an entry, and foundk means the key was found and
            // updated. keyed means the section has a keyed entry rather than only comments. keyed
            // is complete only when the key is absent, since only then does the loop run to the
            // end.
            bool founds = false;
            bool foundk = false;
            bool keyed = false;

            for (int i = 0; i < keyPairs.Count; i++)
            {
                KeyPair kp = keyPairs[i];
                if (String.Compare(kp.section, section, true) == 0)
                {
                    founds = true;
                    keyed |= !kp.comment;
                    if (String.Compare(kp.key, key, true) == 0)
                    {
                        foundk = true;
                        kp.value = value;
                        keyPairs[i] = kp;
                        break;
                    }
                }
            }
            if (!founds && !foundk)
            {
                // i tracks where the new entry lands, and moves past the blank line when one is
                // added.
                int i = keyPairs.Count;
                if (keyPairs.Count > 0)
                {
                    keyPairs.Add(new KeyPair());
                    KeyPair kp = keyPairs[i];
                    // The blank line ends the previous section, as ReadFile would read it back.
                    kp.section = keyPairs[i - 1].section;
                    kp.comment = true;
                    kp.value = string.Empty;
                    keyPairs[i++] = kp;
                }
                keyPairs.Add(new KeyPair());
                KeyPair kp2 = keyPairs[i];
                kp2.comment = false;
                kp2.section = section;
                kp2.key = key;
                kp2.value = value;
                keyPairs[i] = kp2;
            }
            else if (!foundk)
            {
                // Scanning backwards finds the section's last keyed entry, or its last line of any
                // kind when it has only comments. The new entry goes right after that line, and is
                // appended when that line is last in the list.
                for (int i = keyPairs.Count - 1; i >= 0; i--)
                {
                    KeyPair kp = keyPairs[i];
                    if (String.Compare(kp.section, section, true) == 0
                        && (!kp.comment || !keyed))
                    {
                        if (i == keyPairs.Count - 1)
                        {
                            keyPairs.Add(new KeyPair());
                            i++;
                            kp = keyPairs[i];
                            kp.comment = false;
                            kp.section = section;
                            kp.key = key;
                            kp.value = value;
                            keyPairs[i] = kp;
                        }
                        else
                        {
                            i++;
                            keyPairs.Insert(i, new KeyPair());
                            kp = keyPairs[i];
                            kp.comment = false;
                            kp.section = section;
                            kp.key = key;
                            kp.value = value;
                            keyPairs[i] = kp;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Both calls use the same name, so the string Yes or No replaces the DWord, and
        /// ReadBool(name, def) reads that string.
        /// </summary>
        public void WriteBool(string name, bool value)
        {
            if (regType == RegType.File)
                return;
            theKey.SetValue(name, value, RegistryValueKind.DWord);
            string sval        = "No"; 
            if (value)
                sval = "Yes"; 
            theKey.SetValue(name, sval, RegistryValueKind.String);            
        }

        /// <summary>
        /// Stored as a DWord; ReadInteger(name, def) casts it back to int.
        /// </summary>
        public void WriteInteger(string name, int value)
        {
            if (regType == RegType.File)
                return;
            theKey.SetValue(name, value, RegistryValueKind.DWord);
        }

        /// <summary>
        /// The File-mode typed writers store the value's ToString text through WriteString, so the
        /// matching Read method must parse it back. The int, long, short and byte overloads all
        /// share plain decimal text.
        /// </summary>
        public void WriteInteger(string section, string key, int value)
        {
            if (regType != RegType.File)
                return;
            WriteString(section, key, value.ToString());
        }

        public void WriteInteger(string section, string key, long value)
        {
            if (regType != RegType.File)
                return;
            WriteString(section, key, value.ToString());
        }

        /// <summary>
        /// bool text is True or False, which bool.Parse in ReadBool reads back ignoring case.
        /// </summary>
        public void WriteBool(string section, string key, bool value)
        {
            if (regType != RegType.File)
                return;
            WriteString(section, key, value.ToString());
        }

        /// <summary>
        /// ToString uses the current culture, as does ReadFloat's double.Parse, so the text
        /// round-trips only under the same culture.
        /// </summary>
        public void WriteFloat(string section, string key, double value)
        {
            if (regType != RegType.File)
                return;
            WriteString(section, key, value.ToString());
        }

        /// <summary>
        /// Only year, month and day are kept, as eight digits, so the time of day is lost; ReadDate
        /// expects the same pattern.
        /// </summary>
        public void WriteDate(string section, string key, DateTime value)
        {
            if (regType != RegType.File)
                return;
            WriteString(section, key, value.ToString("yyyyMMdd"));
        }

        public void WriteInteger(string section, string key, short value)
        {
            if (regType != RegType.File)
                return;
            WriteString(section, key, value.ToString());
        }

        public void WriteInteger(string section, string key, byte value)
        {
            if (regType != RegType.File)
                return;
            WriteString(section, key, value.ToString());
        }

        /// <summary>
        /// Named colours are stored as KC: plus the name, such as KC:Red; others as RGB:r,g,b, such
        /// as RGB:10,20,30. Alpha is not stored, so ReadColor gives back an opaque colour.
        /// </summary>
        public void WriteColor(string section, string key, Color value)
        {
            if (regType != RegType.File)
                return;
            if (value.IsKnownColor)
                WriteString(section, key, "KC:" + value.Name);
            else
            {
                int r, g, b;
                r = value.R;
                g = value.G;
                b = value.B;
                WriteString(section, key, String.Format("RGB:{0},{1},{2}",
                    r, g, b));
            }
        }

        public void WriteFloat(string name, double value)
        {
            if (regType == RegType.File)
                return;
            theKey.SetValue(name, Convert.ToString(value), RegistryValueKind.String);
        }

        /// <summary>
        /// The section-and-key readers don't check the mode. They search whatever ReadFile or
        /// WriteString put in the list, and return def when nothing matches.
        /// </summary>
        public string ReadString(string section, string key, string def)
        {
            int idx = FindSectionKey(section, key);
            if (idx < 0)
                return def;
            return keyPairs[idx].value;
        }

        /// <summary>
        /// Text that bool.Parse rejects throws instead of returning def; ReadFloat and the
        /// ReadInteger overloads behave the same way with their parsers.
        /// </summary>
        public bool ReadBool(string section, string key, bool def)
        {
            int idx = FindSectionKey(section, key);
            if (idx < 0)
                return def;
            return bool.Parse(keyPairs[idx].value);
        }

        public double ReadFloat(string section, string key, double def)
        {
            int idx = FindSectionKey(section, key);
            if (idx < 0)
                return def;
            return double.Parse(keyPairs[idx].value);
        }

        public int ReadInteger(string section, string key, int def)
        {
            int idx = FindSectionKey(section, key);
            if (idx < 0)
                return def;
            return int.Parse(keyPairs[idx].value);
        }

        public long ReadInteger(string section, string key, long def)
        {
            int idx = FindSectionKey(section, key);
            if (idx < 0)
                return def;
            return long.Parse(keyPairs[idx].value);
        }

        /// <summary>
        /// short.Parse throws on text outside -32768 to 32767, such as 40000, rather than returning
        /// def.
        /// </summary>
        public short ReadInteger(string section, string key, short def)
        {
            int idx = FindSectionKey(section, key);
            if (idx < 0)
                return def;
            return short.Parse(keyPairs[idx].value);
        }

        /// <summary>
        /// byte.Parse accepts only 0 to 255, so text such as 256 or -1 throws.
        /// </summary>
        public byte ReadInteger(string section, string key, byte def)
        {
            int idx = FindSectionKey(section, key);
            if (idx < 0)
                return def;
            return byte.Parse(keyPairs[idx].value);
        }

        /// <summary>
        /// Unlike the other readers, text not in yyyyMMdd form returns def instead of throwing.
        /// </summary>
        public DateTime ReadDate(string section, string key, DateTime def)
        {
            int idx = FindSectionKey(section, key);
            if (idx < 0)
                return def;
            DateTime dt;
            if (!DateTime.TryParseExact(keyPairs[idx].value, "yyyyMMdd",
                null, System.Globalization.DateTimeStyles.None, out dt))
                return def;
            return dt;
        }

        /// <summary>
        /// KC: text goes to Color.FromName. RGB: text is split on commas and each part parsed as
        /// int, so a missing part or a non-number throws. Text with neither prefix returns def.
        /// </summary>
        public Color ReadColor(string section, string key, Color def)
        {
            int idx = FindSectionKey(section, key);
            if (idx < 0)
                return def;
            KeyPair kp = keyPairs[idx]; 
            string svalue;
            if (kp.value.StartsWith("KC:"))
            {
                svalue = kp.value.Substring(3);
                return Color.FromName(svalue);
            }
            if (kp.value.StartsWith("RGB:"))
            {
                svalue = kp.value.Substring(4);
                string[] sa = svalue.Split(',');
                return Color.FromArgb(int.Parse(sa[0]), int.Parse(sa[1]), int.Parse(sa[2]));
            }
            return def;
        }

        /// <summary>
        /// In File mode this returns an empty string; otherwise it returns the registry value, or
        /// an empty string when the value is absent.
        /// </summary>
        public String ReadString(String name)
        {
            if (regType == RegType.File)
                return String.Empty;
            return ReadString(name, string.Empty);
        }

        /// <summary>
        /// A null from GetValue means the name is absent. A present value is cast to string, so a
        /// non-string value such as a DWord throws InvalidCastException.
        /// </summary>
        public String ReadString(String name, String def)
        {
            if (regType == RegType.File)
                return def;
            string val;
            if (theKey.GetValue(name) == null)
                val = def;
            else
                val = (string)theKey.GetValue(name);
            return val;
        }

        public int ReadInteger(String name)
        {
            if(regType == RegType.File)
                return 0;
            return ReadInteger(name, 0);
        }

        /// <summary>
        /// A DWord comes back as a boxed int; other value kinds fail the cast.
        /// </summary>
        public int ReadInteger(String name, int def)
        {
            if (regType == RegType.File)
                return def;
            int val;
            if (theKey.GetValue(name) == null)
                val = def;
            else
                val = (int)theKey.GetValue(name);
            return val;
        }

        public bool ReadBool(String name)
        {
            if (regType == RegType.File)
                return false;
            return ReadBool(name, false);
        }

        /// <summary>
        /// Only the text Yes, in any case, reads as true; any other text, including True, reads as
        /// false. A DWord value fails the string cast.
        /// </summary>
        public bool ReadBool(String name, bool def)
        {
            if (regType == RegType.File)
                return def;
            bool val;
            if (theKey.GetValue(name) == null)
            {
                val = def;
            }
            else
            {
                string s = (string)theKey.GetValue(name);
                val = s.ToUpper().Equals("YES");
            }
            return val;
        }

        /// <summary>
        /// True when name exists in the open key, whatever its kind.
        /// </summary>
        public bool ValueExists(string name)
        {
            if (regType == RegType.File)
                return false;
            return theKey.GetValue(name) != null;
        }

        public double ReadDouble(String name)
        {
            if (regType == RegType.File)
                return 0.0;
            return ReadDouble(name, 0.0);
        }

        public double ReadDouble(String name, double def)
        {
            if (regType == RegType.File)
                return def;
            double val;
            if (theKey.GetValue(name) == null)
                val = def;
            else
            {
                val = Convert.ToDouble(theKey.GetValue(name));
            }
            return val;
        }

        /// <summary>
        /// Returns the index of the first entry whose section and key both match ignoring case, or
        /// -1. Comment lines have empty keys, so an empty key can match one.
        /// </summary>
        private int FindSectionKey(string section, string key)
        {
            for (int i = 0; i < keyPairs.Count; i++)
            {
                KeyPair kp = keyPairs[i];
                if (String.Compare(kp.section, section, true) == 0
                    && String.Compare(kp.key, key, true) == 0)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}

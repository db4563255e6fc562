using System;
using System.Collections.Generic;
using System.IO;

namespace EzStamp
{
    /// <summary>
    /// Static helpers shared by the setup classes: file and folder operations that report
    /// failure as false instead of throwing, path and version comparisons, and the data keys.
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// The empty date. It is not default(DateTime), so an unset date can be told apart.
        /// </summary>
        public static DateTime NoDate()
        {
            return new DateTime(1900, 1, 1);
        }

        /// <summary>
        /// The key every data file is encrypted with; fixed, the same on every machine.
        /// </summary>
        public static string PNBSum()
        {
            return KeySum("PNB", 0x2F1D);
        }

        /// <summary>
        /// The vector every data file is encrypted with; fixed, the same on every machine.
        /// </summary>
        public static string PNCSum()
        {
            return KeySum("PNC", 0x6B35);
        }

        private static string KeySum(string seed, int sum)
        {
            for (int i = 0; i < seed.Length; i++)
                sum = (sum * 31 + seed[i]) & 0xFFFF;
            return seed + sum.ToString("X4");
        }

        /// <summary>
        /// Maps a 0 to 10 scale onto 0 to 255, clamped. For example 5 gives 127.
        /// </summary>
        public static int Ten255(int value)
        {
            value = Math.Max(0, Math.Min(10, value));
            return value * 255 / 10;
        }

        public static bool CreateDirectory(string path)
        {
            string err;
            return CreateDirectory(path, out err);
        }

        /// <summary>
        /// Creates the folder and any missing parents. An existing folder is a success.
        /// </summary>
        public static bool CreateDirectory(string path, out string err)
        {
            err = string.Empty;
            try
            {
                Directory.CreateDirectory(path);
                return true;
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Deletes a file, clearing read-only first. True when the file is gone, including when it
        /// never existed.
        /// </summary>
        public static bool SafeDelete(string file)
        {
            try
            {
                if (File.Exists(file))
                {
                    File.SetAttributes(file, FileAttributes.Normal);
                    File.Delete(file);
                }
                return !File.Exists(file);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Moves a file, replacing any file already at the target.
        /// </summary>
        public static bool SafeMove(string source, string target)
        {
            try
            {
                if (!File.Exists(source) || !SafeDelete(target))
                    return false;
                File.Move(source, target);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Copies a file. An existing target is replaced only with overWrite; clearReadOnly
        /// leaves the copy writable, as a file copied from a CD is not.
        /// </summary>
        public static bool SafeCopy(string source, string target, bool overWrite, bool clearReadOnly)
        {
            try
            {
                if (File.Exists(target))
                {
                    if (!overWrite || !SafeDelete(target))
                        return false;
                }
                File.Copy(source, target);
                if (clearReadOnly)
                    File.SetAttributes(target, File.GetAttributes(target) & ~FileAttributes.ReadOnly);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes the files of a folder, and with subFolders its folders and all they hold. The
        /// folder itself stays. A missing folder is a success.
        /// </summary>
        public static bool ClearDir(string path, bool subFolders)
        {
            bool ok = true;
            try
            {
                if (!Directory.Exists(path))
                    return true;
                foreach (string file in Directory.GetFiles(path))
                    ok &= SafeDelete(file);
                if (subFolders)
                {
                    foreach (string dir in Directory.GetDirectories(path))
                    {
                        ok &= ClearDir(dir, true);
                        ok &= SafeRmDir(dir);
                    }
                }
            }
            catch
            {
                ok = false;
            }
            return ok;
        }

        /// <summary>
        /// Removes a folder only when it is empty. True when the folder is gone.
        /// </summary>
        public static bool SafeRmDir(string path)
        {
            try
            {
                if (Directory.Exists(path))
                    Directory.Delete(path, false);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The file's size in bytes, or -1 when it can't be read.
        /// </summary>
        public static long GetFileSize64(string file)
        {
            try
            {
                return new FileInfo(file).Length;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Compares two paths without regard to case or trailing separators, so "C:\" equals
        /// "C:" and "C:\EzStamp\" equals "c:\ezstamp".
        /// </summary>
        public static bool PathsEqual(string path1, string path2)
        {
            char[] seps = { '\\', '/' };
            return string.Compare(path1.TrimEnd(seps), path2.TrimEnd(seps), StringComparison.OrdinalIgnoreCase) == 0;
        }

        public static string GetVerString(int major, int minor, int build, int priv)
        {
            return major + "." + minor + "." + build + "." + priv;
        }

        /// <summary>
        /// Compares version a with version b part by part: positive when a is later, negative when
        /// it is earlier, 0 when equal.
        /// </summary>
        public static int CompareVersion(int aMajor, int bMajor, int aMinor, int bMinor, int aBuild, int bBuild, int aPrivate, int bPrivate)
        {
            if (aMajor != bMajor)
                return aMajor.CompareTo(bMajor);
            if (aMinor != bMinor)
                return aMinor.CompareTo(bMinor);
            if (aBuild != bBuild)
                return aBuild.CompareTo(bBuild);
            return aPrivate.CompareTo(bPrivate);
        }

        /// <summary>
        /// The index of value in list without regard to case, or -1.
        /// </summary>
        public static int ListIndexOf(List<string> list, string value)
        {
            return list.FindIndex(s => string.Compare(s, value, StringComparison.OrdinalIgnoreCase) == 0);
        }

        /// <summary>
        /// Reads Patch.dat in the order PatchFile declares its fields; each list is read whole in
        /// turn, its length given by the matching Total member. False when the file can't be read.
        /// </summary>
        public static bool ReadPatchFile(ref Structures.PatchFile patch, string fileName, string eKey, string eVec)
        {
            DataStore ds = new DataStore(fileName, DataStore.StorageType.PatchFile);
            try
            {
                ds.SetVec(eKey, eVec, false);
                if (!ds.OpenPatch())
                    return false;
                patch.UpdateVersion = ds.ReadInteger();
                patch.Trial = ds.ReadBool();
                patch.Free = ds.ReadBool();
                patch.MajorApp = ds.ReadShort();
                patch.MajorMaster = ds.ReadShort();
                patch.MajorCountry = ds.ReadShort();
                patch.MajorRequired = ds.ReadShort();
                patch.MinorApp = ds.ReadShort();
                patch.MinorMaster = ds.ReadShort();
                patch.MinorCountry = ds.ReadShort();
                patch.MinorRequired = ds.ReadShort();
                patch.BuildVersion = ds.ReadInteger();
                patch.Name = ds.ReadEString();
                patch.ID = ds.ReadInteger();
                patch.Seed = ds.ReadEString();
                patch.TotalCountry = ds.ReadInteger();
                patch.HasImages = ds.ReadBool();
                patch.Description = ds.ReadEString();
                patch.Notes = ds.ReadEString();
                patch.Password = ds.ReadEString();
                patch.PatchDate = ds.ReadDateTime();
                patch.TotalDataStores = ds.ReadInteger();
                patch.TotalBuilds = ds.ReadInteger();
                patch.TotalFiles = ds.ReadInteger();
                patch.TotalTypes = ds.ReadInteger();
                patch.StoreTypes = new List<DataStore.StorageType>();
                patch.StoreVersions = new List<int>();
                patch.BuildInfo = new List<Structures.EXEBuildInfo>();
                patch.UpdateTypes = new List<Constants.UpdateType>();
                patch.UpdateDates = new List<string>();
                patch.BlobNames = new List<string>();
                patch.BlobSizes = new List<long>();
                patch.BlobCRC = new List<uint>();
                for (int i = 0; i < patch.TotalDataStores; i++)
                    patch.StoreTypes.Add((DataStore.StorageType)ds.ReadInteger());
                for (int i = 0; i < patch.TotalDataStores; i++)
                    patch.StoreVersions.Add(ds.ReadInteger());
                for (int i = 0; i < patch.TotalBuilds; i++)
                {
                    Structures.EXEBuildInfo info = new Structures.EXEBuildInfo();
                    info.MajorApp = ds.ReadShort();
                    info.MajorMaster = ds.ReadShort();
                    info.MajorCountry = ds.ReadShort();
                    info.MinorApp = ds.ReadShort();
                    info.MinorMaster = ds.ReadShort();
                    info.MinorCountry = ds.ReadShort();
                    info.BuildVersion = ds.ReadInteger();
                    info.MajorPart = ds.ReadShort();
                    info.MinorPart = ds.ReadShort();
                    info.BuildPart = ds.ReadShort();
                    info.PrivatePart = ds.ReadShort();
                    patch.BuildInfo.Add(info);
                }
                for (int i = 0; i < patch.TotalTypes; i++)
                    patch.UpdateTypes.Add((Constants.UpdateType)ds.ReadInteger());
                for (int i = 0; i < patch.TotalTypes; i++)
                    patch.UpdateDates.Add(ds.ReadEString());
                for (int i = 0; i < patch.TotalFiles; i++)
                    patch.BlobNames.Add(ds.ReadEString());
                // A PatchFile64 store holds 64-bit blob sizes, a PatchFile store 32-bit ones.
                for (int i = 0; i < patch.TotalFiles; i++)
                    patch.BlobSizes.Add(ds.FileType == DataStore.StorageType.PatchFile64 ? ds.ReadLong() : ds.ReadInteger());
                for (int i = 0; i < patch.TotalFiles; i++)
                    patch.BlobCRC.Add(ds.ReadUint());
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                ds.Close();
            }
        }

        /// <summary>
        /// The "\\server\share" root of a UNC path, or the path itself when it has no share part.
        /// </summary>
        public static string GetUNCRoot(string path)
        {
            int server = path.IndexOf('\\', 2);
            if (server < 0)
                return path;
            int share = path.IndexOf('\\', server + 1);
            return share < 0 ? path : path.Substring(0, share);
        }

        public static string RemoveFileExt(string name)
        {
            int dot = name.LastIndexOf('.');
            return dot < 0 ? name : name.Substring(0, dot);
        }

        /// <summary>
        /// The extension in upper case without its dot, or an empty string.
        /// </summary>
        public static string GetFileExt(string name)
        {
            int dot = name.LastIndexOf('.');
            return dot < 0 ? string.Empty : name.Substring(dot + 1).ToUpper();
        }

        /// <summary>
        /// True when the text is not empty and holds only the digits 0 to 9.
        /// </summary>
        public static bool AllDigits(string text)
        {
            if (text.Length == 0)
                return false;
            foreach (char c in text)
            {
                if (c < '0' || c > '9')
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Turns an MS-DOS date and time into a DateTime; NoDate when they hold no valid date.
        /// </summary>
        public static DateTime Dos2DateTime(ushort date, ushort time)
        {
            try
            {
                return new DateTime(1980 + (date >> 9), (date >> 5) & 0x0F, date & 0x1F,
                    time >> 11, (time >> 5) & 0x3F, (time & 0x1F) * 2);
            }
            catch
            {
                return NoDate();
            }
        }
    }
}

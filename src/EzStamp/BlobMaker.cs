/*
 * Packs files into one image file held by a DataStore and extracts them again. An image starts
 * with a header: folder count, file count, directory position (a long in 64-bit images, an int
 * otherwise), an encryption flag and a tag string. File bytes follow, then a directory of folder
 * names and per-file entries. To build an image, call Create, then AddFile for each file, then
 * Update, which writes the directory at the current position and fills in the header, then Close.
 * To read an image, Open loads the directory into memory and ReadFile copies entries out by index.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;
using EzSP;

namespace EzStamp
{
    public class BlobMaker
    {
        /// <summary>
        /// Chunk size of 262144 bytes, used for copying file data in and out and for the FileStream
        /// buffers. A 600 KiB file moves as chunks of 256, 256 and 88 KiB.
        /// </summary>
        const int BLOCKSIZE = 256 * 1024;
        /// <summary>
        /// Path of the image file; Close(true) deletes this path.
        /// </summary>
        string fileName;
        /// <summary>
        /// files, dates, folderIndex, offSets and sizes are parallel lists: entry i of each
        /// describes the same stored file. Every add or clear must therefore touch all five
        /// together.
        /// </summary>
        List<string> files;
        List<DateTime> dates;
        /// <summary>
        /// Index into folders for each file, or -1 when the file has no folder.
        /// </summary>
        List<int> folderIndex;
        /// <summary>
        /// Distinct folder names in first-use order; several files can share one index.
        /// </summary>
        List<string> folders;
        List<long> offSets;
        List<long> sizes;
        DataStore store;
        string errorMessage;
        /// <summary>
        /// After Create, this is the position of the header's count fields, which Update comes back
        /// to overwrite. After Open, it is the directory position read from the header.
        /// </summary>
        long posDirect;
        string eKey, eVec;
        bool encFile;
        string tag;
        /// <summary>
        /// Last folder ReadFile created or used, so repeated extractions into one folder skip the
        /// existence check. Create and Open reset it.
        /// </summary>
        string currentTarget;
        /// <summary>
        /// Chooses Blob64 or Blob storage, and whether offsets, sizes and the directory position
        /// are stored as longs or ints.
        /// </summary>
        bool is64Bit;

        /// <summary>
        /// Only sets up state; the image is not touched until Create or Open. eKey and eVec reach
        /// the store through SetVec at that point. The store starts as Blob64 with CRC checking
        /// off.
        /// </summary>
        public BlobMaker(string fileName, string tag, string eKey, string eVec)
        {
            currentTarget = string.Empty;
            this.tag   = tag;
            this.eKey = eKey;
            this.eVec = eVec;
            errorMessage = string.Empty;
            this.fileName = fileName;
            is64Bit = true;
            files      = new List<string>();
            folderIndex = new List<int>();
            folders    = new List<string>();
            offSets    = new List<long>();
            sizes      = new List<long>();
            dates      = new List<DateTime>();
            store      = new DataStore(fileName, DataStore.StorageType.Blob64);
            store.EnableCRC = false;
        }

        /// <summary>
        /// Create and Open both overwrite this value. A change made between AddFile and Update
        /// decides how Update writes offsets and sizes.
        /// </summary>
        public bool Is64Bit
        {
            get { return is64Bit; }
            set { is64Bit = value; }
        }

        /// <summary>
        /// After Open, posDirect is the directory position, so posDirect - offSets[0] is the span
        /// from the first file's data to the directory. The result is the image size less that
        /// span. With no files, offSets[0] throws and 0 is returned.
        /// </summary>
        public long Overhead
        {
            get 
            {
                try { return store.Size - (posDirect - offSets[0]); }
                catch { return 0; }
            }
        }

        public string Tag
        {
            get { return tag; }
        }

        public string ErrorMessage 
        { 
            get { return errorMessage; } 
        }

        public int Files
        {
            get { return files.Count; }
        }

        public int Folders
        {
            get { return folders.Count; }
        }

        /// <summary>
        /// An out-of-range index gives Common.NoDate() instead of throwing, just as the other
        /// getters give an empty string, 0 or -1.
        /// </summary>
        public DateTime GetDate(int idx)
        {
            if (idx >= 0 && idx < files.Count)
                return dates[idx];
            return Common.NoDate();
        }

        /// <summary>
        /// Returns only the entry's folder name, not the file name. It returns an empty string when
        /// the entry has no folder or idx is out of range.
        /// </summary>
        public string GetPath(int idx)
        {
            if (idx >= 0 && idx < files.Count)
            {
                idx = folderIndex[idx];
                if (idx < 0) return string.Empty;
                return folders[idx];
            }
            return string.Empty;
        }

        public string GetFolder(int idx)
        {
            if (idx >= 0 && idx < folders.Count)
                return folders[idx];
            return string.Empty;
        }

        public string GetFile(int idx)
        {
            if (idx >= 0 && idx < files.Count)
                return files[idx];
            return string.Empty;
        }

        public long GetOffset(int idx)
        {
            if (idx >= 0 && idx < files.Count)
                return offSets[idx];
            return 0;
        }

        /// <summary>
        /// -1 marks an invalid index, which can't be confused with a zero-length file's size of 0.
        /// </summary>
        public long GetSize(int idx)
        {
            if (idx >= 0 && idx < files.Count)
                return sizes[idx];
            return -1;
        }

        /// <summary>
        /// Same lookup and results as GetPath.
        /// </summary>
        public string GetPathName(int idx)
        {
            if (idx >= 0 && idx < files.Count)
            {
                idx = folderIndex[idx];
                if (idx < 0) return string.Empty;
                return folders[idx];
            }
            return string.Empty;
        }

        /// <summary>
        /// For target C:\out, folder docs and file a.txt this gives C:\out\docs\a.txt. Without a
        /// folder it gives C:\out\a.txt, and an out-of-range index gives an empty string.
        /// </summary>
        public string GetFullName(int idx, string target)
        {
            // ix keeps the file index, because idx is reused to hold the folder index.
            int ix = idx;
            if (idx >= 0 && idx < files.Count)
            {
                idx = folderIndex[idx];
                if (idx < 0) return Path.Combine(target, files[ix]); 
                return Path.Combine(target, folders[idx])
                    + Path.DirectorySeparatorChar + files[ix];
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads the size of a file on disk, not of a stored entry. A negative result from
        /// Common.GetFileSize64 becomes an exception.
        /// </summary>
        public long GetSize(string source, string dummy)
        {
            long sz = Common.GetFileSize64(source);
            if (sz < 0)
                throw new Exception("Unable to get file size for: " + source); 
            return sz;
        }

        /// <summary>
        /// Appends the whole of source at the store's current position and records its entry; it
        /// needs a store opened by Create. On any failure it returns false with ErrorMessage set
        /// and records no entry.
        /// </summary>
        public bool AddFile(string source, string folder)
        {
            errorMessage = string.Empty;
            FileStream inp = null;
            byte[] buffer = new byte[BLOCKSIZE];

            try
            {
                if (!store.Opened)
                    throw new Exception("Image file is not open.");
                if (!File.Exists(source))
                    throw new Exception("File " + source + " not found.");
                FileInfo fi = new FileInfo(source);
                // The last write time is kept so ReadFile can restore it on the extracted copy.
                DateTime dt = fi.LastWriteTime;
                // The entry's offset is wherever the store stands now, which after Create or a
                // previous AddFile is just past the last written data.
                long offset = store.Position;
                inp = new FileStream(source, FileMode.Open, 
                    FileAccess.Read, FileShare.Read, BLOCKSIZE);
                // size counts the bytes actually read, not the length FileInfo reports.
                long size = 0;
                int count = inp.Read(buffer, 0, BLOCKSIZE);
                EzEncrypt ez = new EzEncrypt();
                while (count != 0)
                {
                    size += count;
                    // Only in images created with encryption on does each block pass through
                    // EDBuf, with true here and false in ReadFile, over exactly count bytes before
                    // being written.
                    if (encFile)
                        ez.EDBuf(buffer, count, true);
                    store.WriteJustBytes(buffer, count);
                    count = inp.Read(buffer, 0, BLOCKSIZE);
                }
                inp.Close();
                inp.Dispose();
                inp = null;
                // Only the bare file name is stored; the folder comes from the caller, not from
                // source's directory.
                files.Add(Path.GetFileName(source));
                dates.Add(dt);
                // An empty folder maps to -1. Otherwise an exact, case-sensitive List.IndexOf
                // match reuses the existing index. Adding folders a, b, a gives indexes 0, 1, 0
                // and folders [a, b].
                if (folder.Length == 0)
                    folderIndex.Add(-1);
                else
                {
                    int ix = folders.IndexOf(folder); 
                    if (ix <0)
                    {
                        folderIndex.Add(folders.Count);
                        folders.Add(folder);
                    }
                    else
                        folderIndex.Add(ix); 
                }
                offSets.Add(offset);
                sizes.Add(size);
                return true;
            }
            catch (Exception ex)
            {
                // Bytes already written before the failure stay in the store, but no list entry
                // points to them.
                if (inp != null)
                {
                    inp.Close();
                    inp.Dispose();
                    inp = null;
                }
                errorMessage = "Write Image Error: " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Extracts into targetPath, keeping the entry's stored folder.
        /// </summary>
        public bool ReadFile(int idx, string targetPath, bool overWrite)
        {
            return ReadFile(idx, targetPath, overWrite, false);
        }

        /// <summary>
        /// Copies entry idx out of the open image into targetPath, recreating its folder unless
        /// noSubFolder is set, and restores its last write time. On any failure it returns false
        /// with ErrorMessage set.
        /// </summary>
        public bool ReadFile(int idx, string targetPath, 
            bool overWrite, bool noSubFolder)
        {
            errorMessage = string.Empty;
            FileStream outp = null;
            byte[] buffer = new byte[BLOCKSIZE];

            try
            {
                if (idx < 0 || idx >= files.Count)
                    throw new Exception("Invalid file index.");
                if (!store.Opened)
                    throw new Exception("Image file is not open.");

                string folder = string.Empty;
                // noSubFolder ignores the stored folder, so the file lands directly in targetPath.
                if (!noSubFolder)
                { 
                    int fx = folderIndex[idx]; 
                    if (fx >= 0) folder = folders[fx];
                }
                string file = files[idx];
                long size = sizes[idx];
                long offset = offSets[idx];
                DateTime dt = dates[idx]; 
                string fname;
                if (folder.Length > 0)
                {
                    fname = Path.Combine(targetPath, folder);
                    // A folder such as ..\x resolves outside targetPath and is refused before any
                    // directory is created.
                    if (!IsWithin(targetPath, fname))
                        throw new Exception("Folder " + folder + " lies outside the target folder.");
                    // Creation is skipped when the folder equals currentTarget (ignoring case) or
                    // already exists. Common.CreateDirectory runs only when both checks fail, and
                    // its false result aborts the call.
                    if (string.Compare(currentTarget, fname, true) != 0
                         && !Directory.Exists(fname)
                         && !Common.CreateDirectory(fname))
                       throw new Exception("Unable to create folder " + fname);
                    currentTarget = fname;
                    fname = Path.Combine(fname, file);
                }
                else
                    fname = Path.Combine(targetPath, file);
                // The file path must also lie inside targetPath and must not resolve to targetPath
                // itself, as a name of . or an empty name would.
                if (!IsWithin(targetPath, fname) 
                    || string.Compare(Path.GetFullPath(fname).TrimEnd(Path.DirectorySeparatorChar),
                        Path.GetFullPath(string.IsNullOrEmpty(targetPath) ? "." : targetPath)
                            .TrimEnd(Path.DirectorySeparatorChar), true) == 0)
                    throw new Exception("File " + file + " lies outside the target folder.");
                // An existing file fails the call unless overWrite is set; in that case it is
                // deleted first so that CreateNew can succeed.
                if (File.Exists(fname))
                {
                    if (!overWrite)
                        throw new Exception("File " + fname + " exists.");
                    if (!Common.SafeDelete(fname))
                       throw new Exception("Existing target file can't be replaced."); 
                }
                outp = new FileStream(fname, FileMode.CreateNew, 
                    FileAccess.Write, FileShare.None, BLOCKSIZE);
                // Seek to the entry's data. The loop then reads exactly size bytes in chunks of at
                // most BLOCKSIZE, with the last chunk shorter.
                store.Position = offset;
                int count;
      
                EzEncrypt ez = new EzEncrypt();
                while (size != 0)
                {
                    if (size >= BLOCKSIZE)
                        count = BLOCKSIZE;
                    else
                        count = (int)size;
                    store.ReadBytes(buffer, count);
                    if (encFile)
                        ez.EDBuf(buffer, count, false);
                    outp.Write(buffer, 0, count);
                    size -= count;
                }
                // The stream is closed before the timestamp is set, so no later write by the
                // stream can change it.
                outp.Close();
                outp.Dispose();
                outp = null;
                File.SetLastWriteTime(fname, dt);
                return true;
            }
            catch (Exception ex)
            {
                if (outp != null)
                {
                    outp.Close();
                    outp.Dispose();
                    outp = null;
                }
                errorMessage = "Read Image Error: " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Compares full paths ignoring case, with trailing separators removed; an empty baseDir
        /// means the current directory. The added separator keeps sibling folders out: with root
        /// C:\out, C:\out\a passes but C:\output\a fails even though it starts with C:\out.
        /// </summary>
        private static bool IsWithin(string baseDir, string path)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir)
                .TrimEnd(Path.DirectorySeparatorChar);
            string full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar);
            if (string.Compare(full, root, StringComparison.OrdinalIgnoreCase) == 0)
                return true;
            return full.StartsWith(root + Path.DirectorySeparatorChar, 
                StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Creates a new image, clears any entries held in memory, and writes a header with zero
        /// counts and a zero directory position for Update to fill in. It fails if the store is
        /// already open, and closes the store on an exception.
        /// </summary>
        public bool Create(bool encFile, bool is64Bit)
        {
            try
            {
                this.is64Bit = is64Bit;
                if (is64Bit)
                    store.FileType = DataStore.StorageType.Blob64;
                else
                    store.FileType = DataStore.StorageType.Blob;
                currentTarget = string.Empty;
                this.encFile = encFile;
                if (store.Opened)
                {
                    errorMessage = "File is already open.";
                    return false;
                }
                // The key and vector reach the store before it is created; Open makes the same
                // call with false.
                store.SetVec(eKey, eVec, true);
                if (!store.Create(true))
                {
                    errorMessage = store.ErrorMessage;
                    return false;
                }
                files.Clear();
                folders.Clear();
                offSets.Clear();
                sizes.Clear();
                dates.Clear();
                folderIndex.Clear();
                // posDirect records where the two counts and the directory position go, so Update
                // can return and overwrite these placeholders.
                posDirect = store.Position;
                store.WriteInteger(0);
                store.WriteInteger(0);
                if (is64Bit)
                    store.WriteLong(0);
                else
                    store.WriteInteger(0);
                // The encryption flag and tag follow the placeholders. Open reads them in the same
                // order and rejects an image whose tag differs.
                store.WriteBool(this.encFile);                
                store.WriteEString(tag);
                return true;
            }
            catch (Exception ex)
            {
                store.Close();
                errorMessage = "Image Create Error: " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Loads an existing image's header and directory into the lists, leaving file data in the
        /// store until ReadFile. The storage type found on disk sets is64Bit, overriding the
        /// property.
        /// </summary>
        public bool Open()
        {
            currentTarget = string.Empty;
            if (store.Opened)
            {
                errorMessage = "File is already open.";
                return false;
            }
            store.SetVec(eKey, eVec, false);
            if (!store.OpenBlob(false))
            {
                errorMessage = store.ErrorMessage;
                return false;
            }
            is64Bit = store.FileType == DataStore.StorageType.Blob64;
            files.Clear();
            folders.Clear();
            offSets.Clear();
            sizes.Clear();
            dates.Clear();
            folderIndex.Clear();
            try
            {
                int folderCount = store.ReadInteger();
                int fileCount = store.ReadInteger();
                // The directory position is a long only in Blob64 images, matching what Create and
                // Update wrote.
                if (is64Bit)
                    posDirect = store.ReadLong();
                else
                    posDirect = store.ReadInteger();
                encFile = store.ReadBool();
                string s = store.ReadEString();
                // A tag mismatch, like a failed read, closes the store and returns false.
                if (!tag.Equals(s))
                    throw new Exception("Format type mismatch error on image data file.");
                // Jump to the directory. Folder names come first, then one entry per file holding
                // offset, folder index, size, name and date, in the order Update writes them.
                store.Position = posDirect;
                for (int i = 0; i < folderCount; i++)
                {
                    folders.Add(store.ReadEString());
                }
                for (int i = 0; i < fileCount; i++)
                {
                    if (is64Bit)
                    {
                        offSets.Add(store.ReadLong());
                        folderIndex.Add(store.ReadInteger());
                        sizes.Add(store.ReadLong());
                        files.Add(store.ReadEString());
                        dates.Add(store.ReadDateTime());
                    }
                    else
                    {
                        offSets.Add(store.ReadInteger());
                        folderIndex.Add(store.ReadInteger());
                        sizes.Add(store.ReadInteger());
                        files.Add(store.ReadEString());
                        dates.Add(store.ReadDateTime());
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Clearing every list on failure leaves no half-loaded directory behind.
                files.Clear();
                folders.Clear();
                offSets.Clear();
                sizes.Clear();
                folderIndex.Clear();
                dates.Clear();
                store.Close();
                errorMessage = "Open Image Error: " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Closes the store if it is open. With delete set, the image file is removed even when the
        /// store was not open.
        /// </summary>
        public void Close(bool delete)
        {
            if (store.Opened)
            {
                store.Close();
            }
            if (delete)
            {
                Common.SafeDelete(fileName);
            }
        }

        /// <summary>
        /// Writes the directory at the store's current position, which must be just past the last
        /// added file's data. It then returns to posDirect to write the counts and the directory's
        /// position into the placeholders Create left.
        /// </summary>
        public bool Update()
        {
            try
            {
                long offset = store.Position;
                for (int i = 0; i < folders.Count; i++)
                    store.WriteEString(folders[i]);
                for (int i = 0; i < files.Count; i++)
                {
                    if (is64Bit)
                    {
                        store.WriteLong(offSets[i]);
                        store.WriteInteger(folderIndex[i]);
                        store.WriteLong(sizes[i]);
                        store.WriteEString(files[i]);
                        store.WriteDateTime(dates[i]);
                    }
                    else
                    {
                        // In non-64-bit images, offsets and sizes are cast to int, so they only
                        // fit values up to int.MaxValue, 2147483647.
                        store.WriteInteger((int)offSets[i]);
                        store.WriteInteger(folderIndex[i]);
                        store.WriteInteger((int)sizes[i]);
                        store.WriteEString(files[i]);
                        store.WriteDateTime(dates[i]);
                    }
                }
                // Only the header fields are rewritten here, and the store is left positioned just
                // after the directory-position field.
                store.Position = posDirect;
                store.WriteInteger(folders.Count);
                store.WriteInteger(files.Count);
                if (is64Bit)
                    store.WriteLong(offset);
                else
                    store.WriteInteger((int)offset);
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = "Image Update Error: " + ex.Message;
                return false;
            }
        }

    }
}

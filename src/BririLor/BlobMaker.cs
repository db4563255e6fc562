/*
 * Packs files into one DataStore blob and extracts them again. AddFile copies a file's bytes to
 * the store's current position, optionally transformed by EzEncrypt, and records its name, date,
 * folder index, offset and size in parallel lists that share one index per file. Update then
 * writes the folder and file tables after the data and patches the header with the counts and the
 * table offset. Open reads that header, checks the tag, seeks to the tables and rebuilds the
 * lists. The expected order is Create, AddFile repeatedly, Update, then Close; or Open, then
 * ReadFile.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace BririLor
{
  public class BlobMaker
  {
    /// <summary>
    /// Chunk size for every copy in AddFile and ReadFile, and the FileStream buffer size.
    /// </summary>
    const int BUFFER_SIZE = (1 << 18); // 256K
    private string mFileName;
    private List<string> mFileData;
    private List<DateTime> mFileDates;
    /// <summary>
    /// -1 means the file sits at the top level, with no folder.
    /// </summary>
    private List<int> mFileDirs;      // additional folder, this is an index into mFolderData
    private List<string> mFolderData; // list of folders
    private List<int> mFileOffsets;   // for speed in retrieval, exact start of file
    private List<int> mFileSizes;     // for speed in retrieval, exact filesize
    private DataStore mData;
    private string mErrorMessage;
    /// <summary>
    /// After Create this is the header position where the three placeholder integers were written;
    /// after Open it holds the table offset read from that header.
    /// </summary>
    private int mTablesBegin;
    private string mEKey;
    private string mEVec;
    private bool mEncFile;
    private string mTag;
    /// <summary>
    /// Last folder created or checked by ReadFile, so files in the same folder skip the directory
    /// check; Create and Open reset it.
    /// </summary>
    private string mTargetPath;

    public BlobMaker(string fileName, string tag, string eKey, string eVec)
    {
      mTargetPath = string.Empty;
      mTag = tag;
      mEKey = eKey;
      mEVec = eVec;
      mErrorMessage = string.Empty;
      mFileName = fileName;
      mFileData = new List<string>();
      mFileDirs = new List<int>();
      mFolderData = new List<string>();
      mFileOffsets = new List<int>();
      mFileSizes = new List<int>();
      mFileDates = new List<DateTime>();

      // Opened in blob mode with CRC checking turned off.
      mData = new DataStore(fileName, DataStore.StorageType.Blob);
      mData.EnableCRC = false;
    }

    public int Overhead
    {
      get
      {
        try
        {
          // Subtracts the data span (tables start minus first file offset) from the store size,
          // e.g. size 1000, first offset 40, tables at 900 gives 1000 - 860 = 140; with no files
          // the index throws and 0 is returned.
          return (mData.FileSize - (mTablesBegin - mFileOffsets[0]));
        }
        catch
        {
          return 0;
        }
      }
    }

    public string Tag
    {
      get { return mTag; }
    }

    public string ErrorMessage
    {
      get { return mErrorMessage; }
    }

    public int Files
    {
      get { return mFileData.Count; }
    }

    public int Folders
    {
      get { return mFolderData.Count; }
    }

    public DateTime GetDate(int idx)
    {
      if ((idx >= 0) && (idx < mFileData.Count))
      {
        return mFileDates[idx];
      }
      // Out-of-range indexes get Common.NoDate() rather than throwing.
      return Common.NoDate();
    }

    public string GetPath(int idx)
    {
      if ((idx >= 0) && (idx < mFileData.Count))
      {
        // idx is reused as the folder index; -1 yields an empty path.
        idx = mFileDirs[idx];
        if (idx < 0) return string.Empty;
        return mFolderData[idx];
      }
      return string.Empty;
    }

    public string GetFolder(int idx)
    {
      if ((idx >= 0) && (idx < mFolderData.Count))
      {
        return mFolderData[idx];
      }
      return string.Empty;
    }

    public string GetFile(int idx)
    {
      if ((idx >= 0) && (idx < mFileData.Count))
      {
        return mFileData[idx];
      }
      return string.Empty;
    }

    public int GetOffset(int idx)
    {
      if ((idx >= 0) && (idx < mFileData.Count)) return mFileOffsets[idx];
      return 0;
    }

    public int GetSize(int idx)
    {
      if ((idx >= 0) && (idx < mFileData.Count))
      {
        return mFileSizes[idx];
      }
      // Returns -1 rather than 0 so an invalid index is distinguishable from an empty file.
      return -1;
    }

    public string GetPathName(int idx)
    {
      if ((idx >= 0) && (idx < mFileData.Count))
      {
        idx = mFileDirs[idx];
        if (idx < 0) return string.Empty;
        return mFolderData[idx];
      }
      return string.Empty;
    }

    public string GetFullName(int idx, string target)
    {
      int tidx = idx;
      if ((idx >= 0) && (idx < mFileData.Count))
      {
        idx = mFileDirs[idx];
        // No folder joins target and name directly; otherwise e.g. target "out", folder "a", file
        // "x.txt" gives "out/a/x.txt" with the platform separator.
        if (idx < 0) return Path.Combine(target, mFileData[tidx]);
        return Path.Combine(target, mFolderData[idx]) + Path.DirectorySeparatorChar + mFileData[tidx];
      }
      return string.Empty;
    }

    public bool AddFile(string source, string folder)
    {
      mErrorMessage = string.Empty;
      byte[] pBuffer = new byte[BUFFER_SIZE];
      FileStream sf = null;
      try
      {
        if (!mData.Opened) throw new Exception(Catalog.GetString("Database Not Open"));
        if (!File.Exists(source)) throw new Exception(Catalog.GetString("File:") + source + Catalog.GetString(" doesn't exist"));
        FileInfo fi = new FileInfo(source);
        DateTime TS = fi.LastWriteTime;
        // Start offset is captured before writing, since each file is appended at the store's
        // current position.
        int offs = mData.Position;
        sf = new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.Read, BUFFER_SIZE);
        int total = 0;
        // Reads until Read returns 0, summing each chunk into total so the recorded size is the
        // exact byte count.
        int bytes = sf.Read(pBuffer, 0, BUFFER_SIZE);
        EzEncrypt ez = new EzEncrypt();
        while (bytes != 0)
        {
          total += bytes;
          if (mEncFile)
          {
            // Only the bytes filled in this chunk are transformed in place before writing;
            // ReadFile applies the same call with false to reverse it.
            ez.EDBuf(pBuffer, bytes, true);
          }
          mData.WriteJustBytes(pBuffer, bytes);
          bytes = sf.Read(pBuffer, 0, BUFFER_SIZE);
        }
        sf.Close();
        sf.Dispose();
        sf = null;
        mFileData.Add(Path.GetFileName(source));
        mFileDates.Add(TS);
        if (folder.Length == 0)
        {
          mFileDirs.Add(-1); // no directory
        }
        else
        {
          // Folders are deduplicated by exact, case-sensitive match; a new folder gets index Count
          // just before being appended, so adding "docs" twice reuses one entry.
          int dir = mFolderData.IndexOf(folder);
          if (dir < 0)
          {
            mFileDirs.Add(mFolderData.Count);
            mFolderData.Add(folder);
          }
          else
          {
            mFileDirs.Add(dir);
          }
        }
        // All lists are appended only after the copy finishes, so a failed copy leaves no table
        // entry.
        mFileOffsets.Add(offs);
        mFileSizes.Add(total);
        return true;
      }
      catch (Exception e)
      {
        // Closes the source stream if the failure happened while it was open.
        if (sf != null)
        {
          sf.Close();
          sf.Dispose();
          sf = null;
        }
        mErrorMessage = Catalog.GetString("Add File:") + e.Message;
        return false;
      }
    }

    public bool ReadFile(int idx, string targetPath, bool overWrite)
    {
      return ReadFile(idx, targetPath, overWrite, false);
    }

    public bool ReadFile(int idx, string targetPath, bool overWrite, bool noSubFolder)
    {
      mErrorMessage = string.Empty;
      byte[] pBuffer = new byte[BUFFER_SIZE];
      FileStream df = null;
      try
      {
        // An invalid index throws at once, so the catch returns false with a message.
        if ((idx < 0) || (idx >= mFileData.Count)) throw new Exception(Catalog.GetString("Failed to specify valid file to Read"));

        if (!mData.Opened) throw new Exception(Catalog.GetString("Database Not Open"));

        string folder = string.Empty;
        // With noSubFolder the stored folder is ignored and the file lands directly in targetPath.
        if (!noSubFolder)
        {
          int dir = mFileDirs[idx];
          if (dir >= 0) folder = mFolderData[dir];
        }
        string fileName = mFileData[idx];
        int size = mFileSizes[idx];
        int offs = mFileOffsets[idx];
        DateTime TS = mFileDates[idx];
        string targetFile;
        string entryPath = (folder.Length > 0) ? Path.Combine(Path.Combine(targetPath, folder), fileName) : Path.Combine(targetPath, fileName);
        // Rejects entries whose resolved path would leave targetPath, such as a stored folder of
        // "..", before any directory or file is created.
        if (!IsInsideFolder(targetPath, entryPath))
          throw new Exception(Catalog.GetString("File:") + entryPath + Catalog.GetString(" is outside the target folder"));
        if (folder.Length > 0)
        {
          targetFile = Path.Combine(targetPath, folder);
          // The directory check runs only when the folder differs, case-insensitively, from the
          // previous one.
          if (string.Compare(mTargetPath, targetFile, StringComparison.OrdinalIgnoreCase) != 0)
          {
            if (!Directory.Exists(targetFile) && (!Common.CreateDirectory(targetFile)))
              throw new Exception(Catalog.GetString("Failed to created directory:") + targetFile);
          }
          mTargetPath = targetFile;
          targetFile = Path.Combine(targetFile, fileName);
        }
        else
        {
          targetFile = Path.Combine(targetPath, fileName);
        }
        // An existing file is an error unless overWrite is set, in which case it is deleted first.
        if (File.Exists(targetFile))
        {
          if (!overWrite) throw new Exception(Catalog.GetString("File:") + targetFile + Catalog.GetString(" exists"));
          if (!Common.SafeDelete(targetFile)) throw new Exception(Catalog.GetString("Failed to overwrite existing file"));
        }
        // CreateNew fails if a file reappears at that path after the delete.
        df = new FileStream(targetFile, FileMode.CreateNew, FileAccess.Write, FileShare.None, BUFFER_SIZE);
        mData.Position = offs;
        int bytes;
        EzEncrypt ez = new EzEncrypt();
        while (size != 0)
        {
          // Each chunk is the smaller of the remaining size and the buffer, e.g. 600K reads as
          // 256K, 256K, then 88K.
          if (size >= BUFFER_SIZE) bytes = BUFFER_SIZE;
          else bytes = size;
          mData.ReadBytes(pBuffer, bytes);
          if (mEncFile)
          {
            ez.EDBuf(pBuffer, bytes, false);
          }
          df.Write(pBuffer, 0, bytes);
          size -= bytes;
        }
        df.Close();
        df.Dispose();
        df = null;
        // The stored timestamp is applied after closing the stream.
        File.SetLastWriteTime(targetFile, TS);
        return true;
      }
      catch (Exception e)
      {
        if (df != null)
        {
          df.Close();
          df.Dispose();
          df = null;
        }
        mErrorMessage = Catalog.GetString("Read File:") + e.Message;
        return false;
      }
    }

    private static bool IsInsideFolder(string basePath, string candidate)
    {
      // An empty base means the current directory; the trailing separator stops "out" from
      // matching "outside".
      string root = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath);
      if (!root.EndsWith(Path.DirectorySeparatorChar.ToString())) root += Path.DirectorySeparatorChar;
      return Path.GetFullPath(candidate).StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }

    public bool Create(bool encFile)
    {
      try
      {
        mTargetPath = string.Empty;
        mEncFile = encFile;
        if (mData.Opened)
        {
          mErrorMessage = Catalog.GetString("Blob:Already Open");
          return false;
        }
        // The key and vector are set before creating; Open passes false instead of true.
        mData.SetVec(mEKey, mEVec, true);

        if (!mData.Create(true))
        {
          mErrorMessage = mData.ErrorMessage;
          return false;
        }

        mFileData.Clear();
        mFolderData.Clear();
        mFileOffsets.Clear();
        mFileSizes.Clear();
        mFileDates.Clear();
        mFileDirs.Clear();

        // Header layout: folder count, file count and table offset, written as zeros here and
        // patched by Update, then the encryption flag and tag; file data starts right after.
        mTablesBegin = mData.Position;
        mData.WriteInteger(0);
        mData.WriteInteger(0);
        mData.WriteInteger(0);

        mData.WriteBool(mEncFile); // non zero means file data is encrypted
        mData.WriteEString(mTag); // each executable can have it's own tag.
        return true;
      }
      catch (Exception e)
      {
        mData.Close();
        mErrorMessage = Catalog.GetString("Blob Create:") + e.Message;
        return false;
      }
    }

    public bool Open()
    {
      mTargetPath = string.Empty;
      if (mData.Opened)
      {
        mErrorMessage = Catalog.GetString("Blob:Already Open");
        return false;
      }
      mData.SetVec(mEKey, mEVec, false);

      if (!mData.Open(false, true))
      {
        mErrorMessage = mData.ErrorMessage;
        return false;
      }

      mFileData.Clear();   // reset lists
      mFolderData.Clear();
      mFileOffsets.Clear();
      mFileSizes.Clear();
      mFileDates.Clear();
      mFileDirs.Clear();

      try
      {
        int folders = mData.ReadInteger();
        int files = mData.ReadInteger();
        mTablesBegin = mData.ReadInteger();
        mEncFile = mData.ReadBool();
        string tag = mData.ReadEString();
        // An archive made with a different tag is refused.
        if (!mTag.Equals(tag))
          throw new Exception(Catalog.GetString("Wrong program use for this archive"));

        // Tables are read in the same order Update writes them: folder names, then per file
        // offset, folder index, size, name and date.
        mData.Position = mTablesBegin;
        int idx;
        for (idx = 0; idx < folders; ++idx) // read table of folders
        {
          mFolderData.Add(mData.ReadEString());
        }
        for (idx = 0; idx < files; ++idx)
        {
          mFileOffsets.Add(mData.ReadInteger());
          mFileDirs.Add(mData.ReadInteger());
          mFileSizes.Add(mData.ReadInteger());
          mFileData.Add(mData.ReadEString());
          mFileDates.Add(mData.ReadDateTime());
        }
        return true;
      }
      catch (Exception e)
      {
        // Clears every list and closes the store so a failed load leaves nothing half-read.
        mFileData.Clear();
        mFolderData.Clear();
        mFileOffsets.Clear();
        mFileSizes.Clear();
        mFileDirs.Clear();
        mFileDates.Clear();
        mData.Close();
        mErrorMessage = Catalog.GetString("Blob Open:") + e.Message;
        return false;
      }
    }

    public void Close(bool delete)
    {
      // Close writes no tables; without Update first, the header keeps its zero placeholders.
      if (mData.Opened) mData.Close();
      if (delete)
      {
        Common.SafeDelete(mFileName);
      }
    }

    public bool Update()
    {
      try
      {
        // Tables start at the current position, which follows the last file's data when Update
        // comes right after the last AddFile.
        int offsFolders = mData.Position;
        int idx;
        for (idx = 0; idx < mFolderData.Count; ++idx)
        {
          mData.WriteEString(mFolderData[idx]);
        }
        idx = 0;
        while (idx < mFileData.Count)
        {
          mData.WriteInteger(mFileOffsets[idx]);
          mData.WriteInteger(mFileDirs[idx]);
          mData.WriteInteger(mFileSizes[idx]);
          mData.WriteEString(mFileData[idx]);
          mData.WriteDateTime(mFileDates[idx]);
          ++idx;
        }
        // Patches the header placeholders in the order Open reads them.
        mData.Position = mTablesBegin;
        mData.WriteInteger(mFolderData.Count);
        mData.WriteInteger(mFileData.Count);
        mData.WriteInteger(offsFolders);
        return true;
      }
      catch (Exception e)
      {
        mErrorMessage = Catalog.GetString("Blob Update:") + e.Message;
        return false;
      }
    }
  }
}

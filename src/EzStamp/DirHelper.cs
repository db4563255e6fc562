/*
 * Builds an in-memory listing of one folder, either from the disk through the Win32
 * FindFirstFile/FindNextFile calls or from a folder inside a zip archive through the Xceed zip
 * classes. Callers can then sort, search, select and prioritize its entries by index. A load
 * clears the list and counters and skips device, offline, reparse-point and temporary entries. It
 * passes every other entry through MatchedFilter (attributes, dates, sizes, include and exclude
 * name patterns), checks files also against the exact-name list, and sorts the result with
 * DirectoryCompare using the current sort settings. Filters, sort options and the file list are
 * instance state that must be set before the load they should affect. On the disk path each
 * accepted file can also get a CRC-32 from CalcCRC, with progress reported through DirHelperEvent,
 * whose handler can stop the load; failures come back as a false return plus ErrorMessage.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using Xceed.FileSystem;
using Xceed.Zip;
using System.Runtime.CompilerServices;

namespace EzStamp
{
    // =========================================================================
    //  Class.......: DirHelper
    // =========================================================================
    public class DirHelper
    {
        /// <summary>
        /// Progress callback type. DispatchEvent builds a fresh DirHelperEventArgs for each call
        /// and reads StopProcess back after the handler returns, so a handler stops a load by
        /// setting StopProcess to true.
        /// </summary>
        public delegate void DirHelperEventDelegate(DirHelperEventArgs eventArgs);

        /// <summary>
        /// Sort keys for DirectoryCompare, each as an ascending and descending pair. The two Name
        /// keys have no case in the comparer's switch and are handled after it; every other key
        /// falls back to ascending name when two entries tie.
        /// </summary>
        public enum SortMethod
        {
            AscName = 0,
            DecName = 1,
            AscType = 2,
            DecType = 3,
            AscSize = 4,
            DecSize = 5,
            AscModified = 6,
            DecModified = 7,
            AscCreated = 8,
            DecCreated = 9,
            AscAccessed = 10,
            DecAccessed = 11,
        }

        /// <summary>
        /// One listed entry. Because it is a struct, reading it from the list yields a copy, so any
        /// change has to be written back into the list, as SetPriority and SetSelected do. Folders
        /// always carry Size 0.
        /// </summary>
        public struct DirectoryItem
        {
            public bool Folder;
            public string Name;
            public long Size;
            public DateTime Created;
            public DateTime Modified;
            public DateTime Accessed;
            public FileAttributes Attributes;
            public bool Selected;
            /// <summary>
            /// Stays 0 unless the disk loader was asked to compute CRCs; the zip loader always
            /// stores 0.
            /// </summary>
            public uint CRC;
            /// <summary>
            /// The loaders copy this from a temporary item whose Priority is never assigned, so
            /// every loaded entry starts at 0; only SetPriority changes it.
            /// </summary>
            public short Priority;
        }

        public event DirHelperEventDelegate DirHelperEvent;

        /// <summary>
        /// Default CalcCRC read size in bytes (64 KiB); BufferSize can replace it within its
        /// accepted range.
        /// </summary>
        private const int BUFFER_SIZE = 65536;

        /// <summary>
        /// Overwritten from StopProcess after each DispatchEvent that has a subscriber, and reset
        /// to false when a load starts. The disk loader checks it at each found entry and turns a
        /// true value into a failed load.
        /// </summary>
        private bool userCancel;

        /// <summary>
        /// Totals of the entries accepted by the last load; totalBytes counts files only. While a
        /// loader appends, totalEntries is also the index of the slot being filled, and DeleteItem
        /// lowers the totals.
        /// </summary>
        private long totalBytes;
        private int totalFiles;
        private int totalFolders;
        private int totalEntries;
        /// <summary>
        /// Folder listed by the disk loader. After the loader changes into it, it is replaced by
        /// the full path from Directory.GetCurrentDirectory, which GetFullName then joins with
        /// entry names.
        /// </summary>
        private string pathName;
        /// <summary>
        /// Cleared at the start of each load and each CRC run, and set to the exception text when
        /// one fails.
        /// </summary>
        private string errorMessage;
        private SortMethod sortMethod;
        private bool filesFirst;
        private bool sortFolders;
        private bool onlyFiles;
        private bool onlyFolders;

        /// <summary>
        /// Disk figures in bytes from GetDiskFreeSpaceEx, filled only on a disk load with DiskStats
        /// on; otherwise, and after every zip load, they are 0.
        /// </summary>
        private ulong totalFree, userFree, capacity;

        /// <summary>
        /// Upper-cased exact names from SetFileList. When it is non-empty, only files whose
        /// upper-cased name is in it are accepted; folders are never checked against it.
        /// </summary>
        private List<string> fileList;
        /// <summary>
        /// Selection totals kept by SetSelected. Each load resets them to 0 and every loaded item
        /// starts unselected, so they stay in step with the Selected flags.
        /// </summary>
        private int selectedFiles;
        private int selectedFolders;
        private long selectedBytes;
        private int selectedEntries;
        private bool sortPriority;
        /// <summary>
        /// The listing itself, in the order of the last sort. Every index-based member works on
        /// this order, so a stored index can point at another entry after Sort or DeleteItem.
        /// </summary>
        private List<DirectoryItem> directory;

        /// <summary>
        /// When true, the disk loader queries free space and capacity and fails the whole load if
        /// that query fails.
        /// </summary>
        private bool diskStats;

        /// <summary>
        /// Search state shared by FindFirst and FindNext: the pattern, the kind of entry wanted,
        /// and the index of the last hit or start point.
        /// </summary>
        private string findPattern;
        private int findIndex;
        private Constants.FindMethod findMethod;
        private int bufferSize;
        /// <summary>
        /// Running CRC register: CalcCRC sets it to 0xFFFFFFFF and UpdateCheckSum folds each buffer
        /// into it, so one instance computes one CRC at a time.
        /// </summary>
        private uint crc;

        // these are the directory filters
        private List<string> inFiles = null;
        /// <summary>
        /// Every list holds MatchedPattern patterns. An empty include list accepts every name,
        /// while a name matching any exclude pattern is rejected; folder lists apply only to
        /// folders and file lists only to files.
        /// </summary>
        private List<string> inFolders = null;
        private List<string> exFiles = null;
        private List<string> exFolders = null;

        /// <summary>
        /// True lets items having that attribute through, false rejects any item that has it. All
        /// four start true, so by default attributes reject nothing.
        /// </summary>
        private bool hidden = true;
        private bool system = true;
        private bool archive = true;
        private bool readOnly = true;
        /// <summary>
        /// Size limits in bytes, checked for files only; 0 turns off the limit on that side.
        /// </summary>
        private long minSize = 0;
        private long maxSize = 0;
        /// <summary>
        /// Common.NoDate() marks an open bound here and an unknown time on an item; MatchedFilter
        /// compares against it to tell the two cases apart.
        /// </summary>
        private DateTime minDate = Common.NoDate();
        private DateTime maxDate = Common.NoDate();
        /// <summary>
        /// Chooses which file time the date limits test; None turns the date test off.
        /// </summary>
        private Constants.DateFilter dateFilter = Constants.DateFilter.None;

        /// <summary>
        /// Byte lookup table for the reflected CRC-32 polynomial, rebuilt by InitClass for each
        /// instance.
        /// </summary>
        private uint[] crcTab;

        /// <summary>
        /// The path starts empty, so a disk load fails with a "doesn't exist" message until
        /// PathName is set.
        /// </summary>
        public DirHelper()
        {
            InitClass();
            pathName = String.Empty;
        }

        public DirHelper(string pathName)
        {
            InitClass();
            this.pathName = pathName;
        }

        /// <summary>
        /// InitClass must run before SetFilter, because it creates the lists that SetFilter clears
        /// and fills.
        /// </summary>
        public DirHelper(string pathName, Structures.FilterList filters)
        {
            InitClass();
            this.pathName = pathName;
            SetFilter(filters);
        }

        /// <summary>
        /// Puts every setting, filter and counter back to its default and builds the CRC table;
        /// each constructor calls it first.
        /// </summary>
        private void InitClass()
        {
            bufferSize = BUFFER_SIZE;
            directory = new List<DirectoryItem>();
            inFiles = new List<string>();
            inFolders = new List<string>();
            exFiles = new List<string>();
            exFolders = new List<string>();
            hidden = true;
            system = true;
            archive = true;
            readOnly = true;
            dateFilter = Constants.DateFilter.None;
            minDate = Common.NoDate();
            maxDate = Common.NoDate();
            minSize = 0;
            maxSize = 0;
            selectedBytes = 0;
            selectedEntries = 0;
            selectedFiles = 0;
            selectedFolders = 0;
            totalFree = 0;
            userFree = 0;
            capacity = 0;
            totalFiles = 0;
            fileList = new List<string>();
            onlyFolders = false;
            onlyFiles = false;
            sortFolders = false;
            totalFolders = 0;
            totalBytes = 0;
            sortMethod = SortMethod.AscName;
            errorMessage = String.Empty;
            filesFirst = false;
            sortPriority = false;
            diskStats = false;
            findMethod = Constants.FindMethod.Any;
            findIndex = -1;
            findPattern = String.Empty;

            // Each table entry is the CRC of one byte value: eight rounds shift it right, XOR-ing
            // in the polynomial whenever the bit shifted out is 1. Entry 0 stays 0 since no bit is
            // ever set.
            UInt32 Polynomial = 0xEDB88320;
            crcTab = new UInt32[256];
            UInt32 temp = 0;
            for(UInt32 i = 0; i < 256; i++)
            {
                temp = i;
                for(int j = 8; j > 0; j--)
                {
                    if((temp & 1) == 1)
                    {
                        temp = (temp >> 1) ^ Polynomial;
                    }
                    else
                    {
                        temp >>= 1;
                    }
                }
                crcTab[i] = temp;
            }
        }

        /// <summary>
        /// Write-only shortcut that replaces the file include list with the tab-separated patterns
        /// and empties the file exclude list. Unlike SetFilter, an empty string still adds one
        /// empty pattern, which MatchedPattern treats as matching every name; a null value throws
        /// when Split is called.
        /// </summary>
        public string FileFilter
        {
            set
            {
                string s = value;
                string[] spl = s.Split('\t');
                inFiles.Clear();
                exFiles.Clear();
                foreach(string subS in spl)
                {
                    inFiles.Add(subS);
                }
            }
        }

        /// <summary>
        /// Works like FileFilter but on the folder include and exclude lists.
        /// </summary>
        public string FolderFilter
        {
            set
            {
                string s = value;
                string[] spl = s.Split('\t');
                inFolders.Clear();
                exFolders.Clear();
                foreach(string subS in spl)
                {
                    inFolders.Add(subS);
                }
            }
        }

        /// <summary>
        /// Read size for CalcCRC. Only values from 1025 through 99,999,999 are taken; anything
        /// else, 1024 included, is ignored and the previous size stays.
        /// </summary>
        public int BufferSize
        {
            get { return (bufferSize); }
            set
            {
                if(value > 1024 && value < 100000000)
                {
                    bufferSize = value;
                }
            }
        }

        public string ErrorMessage
        {
            get { return (errorMessage); }
        }

        public bool SortPriority
        {
            get { return (sortPriority); }
            set { sortPriority = value; }
        }

        /// <summary>
        /// The stored figures are unsigned and are handed out cast to long.
        /// </summary>
        public long TotalFree
        {
            get { return ((long)totalFree); }
        }

        public long UserFree
        {
            get { return ((long)userFree); }
        }

        public long Capacity
        {
            get { return ((long)capacity); }
        }

        /// <summary>
        /// When true, both loaders skip every folder; OnlyFolders does the same for files, and
        /// setting both leaves the listing empty.
        /// </summary>
        public bool OnlyFiles
        {
            get { return (onlyFiles); }
            set { onlyFiles = value; }
        }

        public bool OnlyFolders
        {
            get { return (onlyFolders); }
            set { onlyFolders = value; }
        }

        /// <summary>
        /// When false, folders are ordered among themselves by ascending name whatever the sort
        /// method; when true they follow the sort method as files do.
        /// </summary>
        public bool SortFolders
        {
            get { return (sortFolders); }
            set { sortFolders = value; }
        }

        /// <summary>
        /// True puts all files before all folders in the sort; false puts folders first.
        /// </summary>
        public bool FilesFirst
        {
            get { return (filesFirst); }
            set { filesFirst = value; }
        }

        public long TotalBytes
        {
            get { return (totalBytes); }
        }

        public int TotalFiles
        {
            get { return (totalFiles); }
        }

        public int TotalFolders
        {
            get { return (totalFolders); }
        }

        public int TotalEntries
        {
            get { return (totalEntries); }
        }

        public string PathName
        {
            get { return (pathName); }
            set { pathName = value; }
        }

        /// <summary>
        /// Setting this does not reorder the listing; the next Sort call or load applies it.
        /// </summary>
        public SortMethod SortingMethod
        {
            get { return (sortMethod); }
            set { sortMethod = value; }
        }

        public bool DiskStats
        {
            get { return (diskStats); }
            set { diskStats = value; }
        }

        public long MinSize
        {
            get { return (minSize); }
            set { minSize = value; }
        }

        public long MaxSize
        {
            get { return (maxSize); }
            set { maxSize = value; }
        }

        /// <summary>
        /// Joins each pattern list back into a tab-separated string, the reverse of SetFilter; an
        /// empty list gives an empty string.
        /// </summary>
        public void GetFilters(ref Structures.FilterList filter)
        {
            filter.ExcludeFiles = GetFilterString(exFiles);
            filter.ExcludeFolders = GetFilterString(exFolders);
            filter.IncludeFiles = GetFilterString(inFiles);
            filter.IncludeFolders = GetFilterString(inFolders);
        }

        /// <summary>
        /// Replaces all four pattern lists from tab-separated strings. A null or empty string
        /// leaves its list empty, meaning no include restriction or no exclusion. It takes effect
        /// on the next load, not on entries already listed.
        /// </summary>
        public void SetFilter(Structures.FilterList filter)
        {
            string[] spl;

            inFiles.Clear();
            exFiles.Clear();
            inFolders.Clear();
            exFolders.Clear();
            if(!String.IsNullOrEmpty(filter.IncludeFiles))
            {
                spl = filter.IncludeFiles.Split('\t');
                foreach(string subS in spl)
                {
                    inFiles.Add(subS);
                }
            }
            if(!String.IsNullOrEmpty(filter.IncludeFolders))
            {
                spl = filter.IncludeFolders.Split('\t');
                foreach(string subS in spl)
                {
                    inFolders.Add(subS);
                }
            }
            if(!String.IsNullOrEmpty(filter.ExcludeFiles))
            {
                spl = filter.ExcludeFiles.Split('\t');
                foreach(string subS in spl)
                {
                    exFiles.Add(subS);
                }
            }
            if(!String.IsNullOrEmpty(filter.ExcludeFolders))
            {
                spl = filter.ExcludeFolders.Split('\t');
                foreach(string subS in spl)
                {
                    exFolders.Add(subS);
                }
            }
        }

        /// <summary>
        /// Computes the CRC-32 of a whole file, returning true, or returns false with ErrorMessage
        /// set and calcCrc left 0. The file is read in BufferSize chunks folded in by
        /// UpdateCheckSum, and after each chunk DispatchEvent reports the running byte count.
        /// Example with the default 65536-byte buffer and a 150,000-byte file: reads of 65536,
        /// 65536 and 18928 bytes, with events reporting 65536, 131072 and 150000.
        /// </summary>
        public bool CalcCRC(string fileName, out uint calcCrc)
        {
            bool r = false;
            FileStream fs = null;
            long bytes = 0;
            byte[] buffer;
            long left;
            errorMessage = String.Empty;
            crc = 0xFFFFFFFF;
            calcCrc = 0;

            try
            {
                // FileShare.ReadWrite lets the file be opened even while other handles hold it
                // open for writing.
                fs = new FileStream(fileName, FileMode.Open, FileAccess.Read,
                                     FileShare.ReadWrite, bufferSize);
                buffer = new byte[bufferSize];
                // The length is taken once at open, and the loop reads exactly that many bytes.
                left = fs.Length;
                while(left != 0)
                {
                    if(left >= bufferSize)
                    {
                        // A short read, for example when the file shrinks while being read, is a
                        // read error, so no stale buffer bytes are hashed.
                        if(fs.Read(buffer, 0, bufferSize) != bufferSize)
                        {
                            throw new EndOfStreamException();
                        }
                        UpdateCheckSum(buffer, bufferSize);
                        left -= bufferSize;
                        bytes += bufferSize;
                    }
                    else
                    {
                        // left is below bufferSize on this branch, so the cast to int keeps its
                        // value.
                        if(fs.Read(buffer, 0, (int)left) != left)
                        {
                            throw new EndOfStreamException();
                        }
                        UpdateCheckSum(buffer, (int)left);
                        bytes += left;
                        left = 0;
                    }
                    DispatchEvent(Path.GetFileName(fileName), bytes);
                }
                // The final complement completes the CRC. An empty file skips the loop, raises no
                // event and yields the complement of 0xFFFFFFFF, which is 0.
                calcCrc = ~crc;
                r = true;
            }
            catch(Exception ex)
            {
                errorMessage = "File read error: " + ex.Message;
            }
            // Closing after the catch releases the stream on the success path and the failure path
            // alike.
            if(fs != null)
            {
                fs.Close();
                fs.Dispose();
                fs = null;
            }
            return (r);
        }

        /// <summary>
        /// Each true argument lets items having that attribute through; each false rejects them on
        /// the next load.
        /// </summary>
        public void SetAttrFilter(bool hidden, bool system,
                                   bool readOnly, bool archive)
        {
            this.hidden = hidden;
            this.system = system;
            this.readOnly = readOnly;
            this.archive = archive;
        }

        /// <summary>
        /// Any of the four flags missing from attr becomes a reason to reject. Example: passing
        /// only FileAttributes.Hidden rejects items marked System, ReadOnly or Archive, so a
        /// typical file with Archive set is dropped.
        /// </summary>
        public void SetAttrFilter(FileAttributes attr)
        {
            hidden = (attr & FileAttributes.Hidden) == FileAttributes.Hidden;
            system = (attr & FileAttributes.System) == FileAttributes.System;
            readOnly = (attr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
            archive = (attr & FileAttributes.Archive) == FileAttributes.Archive;
        }

        /// <summary>
        /// Limits checked against the chosen file time on the next load, inclusive at both ends;
        /// passing Common.NoDate() for a bound leaves that side open. Folders are never
        /// date-tested.
        /// </summary>
        public void SetDateFilter(Constants.DateFilter type,
                                   DateTime minDate,
                                   DateTime maxDate)
        {
            dateFilter = type;
            this.minDate = minDate;
            this.maxDate = maxDate;
        }

        public int FindFirst(Constants.FindMethod method, string pattern)
        {
            return (FindFirst(method, pattern, 0));
        }

        /// <summary>
        /// Stores the search for FindNext. findIndex is set one below startIndex because FindNext
        /// increments before looking, so the search begins at startIndex itself. An empty or null
        /// pattern returns -1 and leaves the previous search state unchanged.
        /// </summary>
        public int FindFirst(Constants.FindMethod method, string pattern,
                              int startIndex)
        {
            if(String.IsNullOrEmpty(pattern))
            {
                return (-1);
            }
            findPattern = pattern;
            findIndex = startIndex - 1;
            findMethod = method;
            return (FindNext());
        }

        /// <summary>
        /// Returns the index of the next entry, from findIndex + 1 onward, whose name matches the
        /// stored pattern through MatchedPattern, or -1. The Files method skips folders and Folders
        /// skips files; any other value checks both. Example: after a hit at index 4 the next call
        /// begins at 5.
        /// </summary>
        public int FindNext()
        {
            if(String.IsNullOrEmpty(findPattern))
            {
                return (-1);
            }
            findIndex++;
            // A negative start makes the search end here rather than begin at 0; for example
            // startIndex -5 gives -1 at once.
            if(findIndex < 0 || findIndex >= directory.Count)
            {
                return (-1);
            }
            bool skip;
            DirectoryItem item;
            for(int i = findIndex; i < directory.Count; i++)
            {
                item = directory[i];
                skip = false;
                if(item.Folder && findMethod == Constants.FindMethod.Files)
                {
                    skip = true;
                }
                if(!item.Folder && findMethod == Constants.FindMethod.Folders)
                {
                    skip = true;
                }
                if(!skip)
                {
                    if(MatchedPattern(findPattern, item.Name))
                    {
                        findIndex = i;
                        return (i);
                    }
                }
            }
            return (-1);
        }

        /// <summary>
        /// Copies every field of the entry into the caller's item; an index outside 0 to Count - 1
        /// throws ArgumentException.
        /// </summary>
        public void GetDirectoryItem(int idx, ref DirectoryItem item)
        {
            if(idx < 0 || idx >= directory.Count)
            {
                throw new ArgumentException("Invalid directory index.");
            }
            DirectoryItem dir = directory[idx];
            item.Accessed = dir.Accessed;
            item.Attributes = dir.Attributes;
            item.Created = dir.Created;
            item.Folder = dir.Folder;
            item.Modified = dir.Modified;
            item.Name = dir.Name;
            item.Priority = dir.Priority;
            item.Selected = dir.Selected;
            item.Size = dir.Size;
            item.CRC = dir.CRC;
        }

        /// <summary>
        /// Removes the entry and lowers the totals, taking a file's size off TotalBytes. An index
        /// out of range is ignored rather than thrown. Later entries shift down by one, so indexes
        /// held elsewhere, including the search position, move to other items.
        /// </summary>
        public void DeleteItem(int idx)
        {
            if(idx < 0 || idx >= directory.Count)
            {
                return;
            }
            DirectoryItem item;
            item = directory[idx];
            if(item.Folder)
            {
                totalEntries--;
                totalFolders--;
            }
            else
            {
                totalEntries--;
                totalFiles--;
                totalBytes -= item.Size;
            }
            directory.RemoveAt(idx);
        }

        /// <summary>
        /// Sorts in place with a new comparer built from the current settings, so a change to
        /// SortingMethod, FilesFirst, SortFolders or SortPriority takes effect here.
        /// </summary>
        public void Sort()
        {
            DirectoryCompare compare = new DirectoryCompare(sortMethod,
                                                             filesFirst,
                                                             sortFolders,
                                                             sortPriority);
            directory.Sort(compare);
        }

        public void Sort(SortMethod method)
        {
            sortMethod = method;
            Sort();
        }

        /// <summary>
        /// List indexing returns a struct copy, so the copy is changed and written back; assigning
        /// to directory[idx].Priority directly would not compile.
        /// </summary>
        public void SetPriority(int idx, short priority)
        {
            if(idx < 0 || idx >= directory.Count)
            {
                throw new ArgumentException("Invalid directory index.");
            }
            DirectoryItem item;
            item = directory[idx];
            item.Priority = priority;
            directory[idx] = item;
        }

        /// <summary>
        /// The selection totals change only when the flag actually flips, so repeated calls with
        /// the same value count once. A folder adds its Size of 0 to the byte total.
        /// </summary>
        public void SetSelected(int idx, bool selected)
        {
            if(idx < 0 || idx >= directory.Count)
            {
                throw new ArgumentException("Invalid directory index.");
            }
            DirectoryItem item;
            item = directory[idx];
            if(item.Selected != selected)
            {
                item.Selected = selected;
                directory[idx] = item;
                if(item.Selected)
                {
                    selectedBytes += item.Size;
                    if(item.Folder)
                    {
                        selectedFolders++;
                    }
                    else
                    {
                        selectedFiles++;
                    }
                    selectedEntries++;
                }
                else
                {
                    selectedBytes -= item.Size;
                    if(item.Folder)
                    {
                        selectedFolders--;
                    }
                    else
                    {
                        selectedFiles--;
                    }
                    selectedEntries--;
                }
            }
        }

        /// <summary>
        /// Like every index getter below, throws ArgumentException for an index outside 0 to Count
        /// - 1.
        /// </summary>
        public bool GetSelected(int idx)
        {
            if(idx < 0 || idx >= directory.Count)
            {
                throw new ArgumentException("Invalid directory index.");
            }
            return (directory[idx].Selected);
        }

        public short GetPriority(int idx)
        {
            if(idx < 0 || idx >= directory.Count)
            {
                throw new ArgumentException("Invalid directory index.");
            }
            return (directory[idx].Priority);
        }

        public DateTime GetAccessed(int idx)
        {
            if(idx < 0 || idx >= directory.Count)
            {
                throw new ArgumentException("Invalid directory index.");
            }
            return (directory[idx].Accessed);
        }

        public DateTime GetModified(int idx)
        {
            if(idx < 0 || idx >= directory.Count)
            {
                throw new ArgumentException("Invalid directory index.");
            }
            return (directory[idx].Modified);
        }

        public DateTime GetCreated(int idx)
        {
            if(idx < 0 || idx >= directory.Count)
            {
                throw new ArgumentException("Invalid directory index.");
            }
            return (directory[idx].Created);
        }

        public bool IsFolder(int idx)
        {
            if(idx < 0 || idx >= directory.Count)
            {
                throw new ArgumentException("Invalid directory index.");
            }
            return (directory[idx].Folder);
        }

        public long GetSize(int idx)
        {
            if(idx < 0 || idx >= directory.Count)
            {
                throw new ArgumentException("Invalid directory index.");
            }
            return (directory[idx].Size);
        }

        public FileAttributes GetAttributes(int idx)
        {
            if(idx < 0 || idx >= directory.Count)
            {
                throw new ArgumentException("Invalid directory index.");
            }
            return (directory[idx].Attributes);
        }

        public string GetName(int idx)
        {
            if(idx < 0 || idx >= directory.Count)
            {
                throw new ArgumentException("Invalid directory index.");
            }
            return (directory[idx].Name);
        }

        /// <summary>
        /// The last dot decides: "archive.tar.gz" gives "archive.tar".
        /// </summary>
        public string GetNameNoExt(int idx)
        {
            if(idx < 0 || idx >= directory.Count)
            {
                throw new ArgumentException("Invalid directory index.");
            }
            return (Path.GetFileNameWithoutExtension(directory[idx].Name));
        }

        /// <summary>
        /// The extension includes its dot, as ".gz" for "archive.tar.gz", and is empty for a name
        /// without one.
        /// </summary>
        public string GetExt(int idx)
        {
            if(idx < 0 || idx >= directory.Count)
            {
                throw new ArgumentException("Invalid directory index.");
            }
            return (Path.GetExtension(directory[idx].Name));
        }

        /// <summary>
        /// Uses the same culture-dependent ToUpper as SetFileList and MatchedFiles, so the results
        /// compare equal.
        /// </summary>
        public string GetNameU(int idx)
        {
            if(idx < 0 || idx >= directory.Count)
            {
                throw new ArgumentException("Invalid directory index.");
            }
            return (directory[idx].Name.ToUpper());
        }

        /// <summary>
        /// After a disk load pathName holds the full folder path, so this yields an absolute path;
        /// after a zip load it joins whatever PathName holds.
        /// </summary>
        public string GetFullName(int idx)
        {
            if(idx < 0 || idx >= directory.Count)
            {
                throw new ArgumentException("Invalid directory index.");
            }
            DirectoryItem item = directory[idx];
            return (Path.Combine(pathName, item.Name));
        }

        /// <summary>
        /// Stores upper-cased copies so MatchedFiles can compare names regardless of case. A null
        /// list just clears the filter, which then accepts every file; a null entry inside the list
        /// throws.
        /// </summary>
        public void SetFileList(List<string> fileList)
        {
            this.fileList.Clear();
            if(fileList != null)
            {
                foreach(string str in fileList)
                {
                    this.fileList.Add(str.ToUpper());
                }
            }
        }

        /// <summary>
        /// Limits the next load to this one file name among files; folders still go through their
        /// own filters. A null name throws on ToUpper.
        /// </summary>
        public void SetFileList(string oneFile)
        {
            fileList.Clear();
            fileList.Add(oneFile.ToUpper());
        }

        /// <summary>
        /// Disk load of PathName without CRCs and with no file left out.
        /// </summary>
        public bool LoadDirectory()
        {
            return (LoadDirectory(false, String.Empty));
        }

        /// <summary>
        /// Lists one folder of the archive in zipFile into the listing, folders first and then
        /// files, and sorts it. No disk figures or CRCs are computed and the current directory is
        /// not touched. Returns false with ErrorMessage on failure; a missing folder gets its own
        /// message naming it.
        /// </summary>
        public bool LoadDirectory(string folder, ZipArchive zip, DiskFile zipFile)
        {
            userCancel = false;
            errorMessage = String.Empty;
            bool ret = true;
            DirectoryItem temp = new DirectoryItem();
            bool skip;

            totalFree = 0;
            userFree = 0;
            capacity = 0;
            directory.Clear();
            try
            {
                ZippedFolder zf = new ZippedFolder(zipFile, folder);
                AbstractFile[] files = zf.GetFiles(false);
                AbstractFolder[] dirs = zf.GetFolders(false);
                userFree = 0;
                capacity = 0;
                totalFree = 0;
                totalBytes = 0;
                totalFiles = 0;
                totalFolders = 0;
                totalEntries = 0;
                selectedBytes = 0;
                selectedEntries = 0;
                selectedFiles = 0;
                selectedFolders = 0;
                // Folders are appended before files, but the sort at the end decides the final
                // order.
                foreach(AbstractFolder dir in dirs)
                {
                    temp.Name = dir.Name;
                    temp.Attributes = dir.Attributes;
                    skip = false;
                    // Entries with Device, Offline, ReparsePoint or Temporary set are never
                    // listed, whatever the filters say.
                    if((temp.Attributes & FileAttributes.Device) != 0)
                    {
                        skip = true;
                    }
                    if((temp.Attributes & FileAttributes.Offline) != 0)
                    {
                        skip = true;
                    }
                    if((temp.Attributes & FileAttributes.ReparsePoint) != 0)
                    {
                        skip = true;
                    }
                    if((temp.Attributes & FileAttributes.Temporary) != 0)
                    {
                        skip = true;
                    }
                    if(!skip)
                    {
                        // Times the archive does not hold stay Common.NoDate(); an active date
                        // filter rejects such files, and in a date sort they compare equal to each
                        // other.
                        temp.Modified = Common.NoDate();
                        temp.Created = Common.NoDate();
                        temp.Accessed = Common.NoDate();
                        temp.Folder = true;
                        if (dir.HasCreationDateTime)
                        {
                            temp.Created = dir.CreationDateTime;
                        }
                        if (dir.HasLastAccessDateTime)
                        {
                            temp.Accessed = dir.LastAccessDateTime;
                        }
                        if (dir.HasLastWriteDateTime)
                        {
                            temp.Modified = dir.LastWriteDateTime;
                        }
                        temp.Size = 0;
                        temp.Selected = false;
                        if(!onlyFiles)
                        {
                            if(MatchedFilter(ref temp))
                            {
                                // Appends a blank slot and fills it at index totalEntries. This
                                // relies on the list being cleared and totalEntries reset to 0
                                // above, which keeps totalEntries equal to the new slot's index.
                                directory.Add(new DirectoryItem());
                                DirectoryItem item;
                                item = directory[totalEntries];
                                item.Accessed = temp.Accessed;
                                item.Attributes = temp.Attributes;
                                item.Created = temp.Created;
                                item.Folder = temp.Folder;
                                item.Modified = temp.Modified;
                                item.Name = temp.Name;
                                item.Priority = temp.Priority;
                                item.Selected = temp.Selected;
                                item.Size = temp.Size;
                                item.CRC = 0;
                                directory[totalEntries++] = item;
                                totalFolders++;
                            }
                        }
                    }
                }
                foreach(AbstractFile file in files)
                {
                    temp.Name = file.Name;
                    temp.Attributes = file.Attributes;
                    skip = false;
                    if((temp.Attributes & FileAttributes.Device) != 0)
                    {
                        skip = true;
                    }
                    if((temp.Attributes & FileAttributes.Offline) != 0)
                    {
                        skip = true;
                    }
                    if((temp.Attributes & FileAttributes.ReparsePoint) != 0)
                    {
                        skip = true;
                    }
                    if((temp.Attributes & FileAttributes.Temporary) != 0)
                    {
                        skip = true;
                    }
                    if(!skip)
                    {
                        temp.Modified = Common.NoDate();
                        temp.Created = Common.NoDate();
                        temp.Accessed = Common.NoDate();
                        if(file.HasCreationDateTime)
                        {
                            temp.Created = file.CreationDateTime;
                        }
                        if(file.HasLastAccessDateTime)
                        {
                            temp.Accessed = file.LastAccessDateTime;
                        }
                        if(file.HasLastWriteDateTime)
                        {
                            temp.Modified = file.LastWriteDateTime;
                        }
                        temp.Folder = false;
                        temp.Size = (long)file.Size;
                        temp.Selected = false;
                        // A file is accepted only if it passes both the exact-name list and
                        // MatchedFilter.
                        if(!onlyFolders)
                        {
                            skip = false;
                            if(!MatchedFiles(temp.Name))
                            {
                                skip = true;
                            }
                            if(!MatchedFilter(ref temp))
                            {
                                skip = true;
                            }
                            if(!skip)
                            {
                                directory.Add(new DirectoryItem());
                                DirectoryItem item;
                                item = directory[totalEntries];
                                item.Accessed = temp.Accessed;
                                item.Attributes = temp.Attributes;
                                item.Created = temp.Created;
                                item.Folder = temp.Folder;
                                item.Modified = temp.Modified;
                                item.Name = temp.Name;
                                item.Priority = temp.Priority;
                                item.Selected = temp.Selected;
                                item.Size = temp.Size;
                                item.CRC = 0;
                                directory[totalEntries++] = item;
                                totalBytes += temp.Size;
                                totalFiles++;
                            }
                        }
                    }
                }
                // The comparer takes the sort settings as they are at load time.
                DirectoryCompare compare = new DirectoryCompare(sortMethod,
                                                                 filesFirst,
                                                                 sortFolders,
                                                                 sortPriority);
                directory.Sort(compare);
            }
            catch(ItemDoesNotExistException)
            {
                errorMessage = "Zip Directory does not exist: " + folder;
                ret = false;
            }
            catch(Exception ex)
            {
                ret = false;
                errorMessage = ex.Message;
            }
            return (ret);
        }

        /// <summary>
        /// Lists pathName from disk. FindFirstFile is called with the relative pattern "*.*", so
        /// the method changes the process current directory into pathName and restores the earlier
        /// one before returning. Fails with ErrorMessage on a missing folder, a failed disk query,
        /// a CRC read error or a cancel; entries accepted before the failure stay in the list,
        /// unsorted.
        /// </summary>
        public bool LoadDirectory(bool calcCrc, string fileStream)
        {
            userCancel = false;
            errorMessage = String.Empty;
            bool ret = true;
            DirectoryItem temp = new DirectoryItem();
            string saveDir = String.Empty;
            bool skip;
            IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);
            IntPtr findHandle = INVALID_HANDLE_VALUE;
            // A non-empty fileStream names one file to leave out, compared without regard to case
            // with pathName joined to each found name.
            bool checkStreamFile = fileStream.Length > 0;

            totalFree = 0;
            userFree = 0;
            capacity = 0;
            directory.Clear();
            try
            {
                // This check comes before saveDir is set, so a missing folder needs no directory
                // restore.
                if(!Directory.Exists(pathName))
                {
                    throw new ArgumentException("Path name " + pathName + " doesn't exist.");
                }
                saveDir = Directory.GetCurrentDirectory();
                // The current directory belongs to the whole process, so other code using relative
                // paths sees pathName until it is restored below.
                Directory.SetCurrentDirectory(pathName);
                // A relative or differently written path becomes its full form here, which the
                // stream-file comparison and GetFullName then use.
                pathName = Directory.GetCurrentDirectory();

                if(diskStats)
                {
                    if(!WinAPI.GetDiskFreeSpaceEx(pathName, out userFree,
                                                   out capacity, out totalFree))
                    {
                        throw new Exception("Unable to check free disk space.");
                    }
                }
                else
                {
                    userFree = 0;
                    capacity = 0;
                    totalFree = 0;
                }

                totalBytes = 0;
                totalFiles = 0;
                totalFolders = 0;
                totalEntries = 0;
                selectedBytes = 0;
                selectedEntries=0;
                selectedFiles = 0;
                selectedFolders = 0;

                WinAPI.WIN32_FIND_DATA findData = new WinAPI.WIN32_FIND_DATA();
                findHandle = WinAPI.FindFirstFile("*.*", ref findData);
                // An empty folder or a failed FindFirstFile returns true with empty results, with
                // the current directory put back as at the bottom.
                if(findHandle == INVALID_HANDLE_VALUE)
                {
                    // nothing found, do not treat as an error
                    Directory.SetCurrentDirectory(saveDir);
                    return (true);
                }
                int returnResult;
                WinAPI.FILETIME tempFileTime = new WinAPI.FILETIME();
                WinAPI.SYSTEMTIME sysTime = new WinAPI.SYSTEMTIME();
                // Cancellation is checked once per found entry, before handling it, so a stop
                // requested during a file's CRC takes effect when the next entry comes up.
                do
                {
                    if(userCancel)
                    {
                        throw new Exception("Cancelled by user.");
                    }
                    // always skip the . and .. entries
                    if(!findData.cFileName.Equals(".") &&
                        !findData.cFileName.Equals(".."))
                    {
                        temp.Name = findData.cFileName;
                        temp.Attributes = (FileAttributes)findData.dwFileAttributes;
                        skip = false;
                        if((temp.Attributes & FileAttributes.Device) != 0)
                        {
                            skip = true;
                        }
                        if((temp.Attributes & FileAttributes.Offline) != 0)
                        {
                            skip = true;
                        }
                        if((temp.Attributes & FileAttributes.ReparsePoint) != 0)
                        {
                            skip = true;
                        }
                        if((temp.Attributes & FileAttributes.Temporary) != 0)
                        {
                            skip = true;
                        }
                        // Example: with pathName "C:\Data" and fileStream "c:\data\out.tmp", the
                        // entry "OUT.TMP" is skipped.
                        if(checkStreamFile)
                        {
                            // skip the temp file
                            if(String.Compare(Path.Combine(pathName, findData.cFileName),
                                               fileStream, true) == 0)
                            {
                                skip = true;
                            }
                        }
                        if(!skip)
                        {
                            temp.Modified = Common.NoDate();
                            temp.Created = Common.NoDate();
                            temp.Accessed = Common.NoDate();
                            // Each found time is converted from UTC to local time and then to
                            // calendar fields; if either step fails, that time stays
                            // Common.NoDate().
                            if((WinAPI.FileTimeToLocalFileTime
                                    (ref findData.ftLastWriteTime,
                                    out tempFileTime) == true) &&
                                    WinAPI.FileTimeToSystemTime(ref tempFileTime,
                                                                 out sysTime))
                            {
                                temp.Modified = new DateTime(sysTime.wYear,
                                                              sysTime.wMonth,
                                                              sysTime.wDay,
                                                              sysTime.wHour,
                                                              sysTime.wMinute,
                                                              sysTime.wSecond,
                                                              sysTime.wMilliseconds,
                                                              DateTimeKind.Local);
                            }
                            if((WinAPI.FileTimeToLocalFileTime
                                    (ref findData.ftLastAccessTime,
                                    out tempFileTime) == true)
                                    && WinAPI.FileTimeToSystemTime(ref tempFileTime,
                                                                    out sysTime))
                            {
                                temp.Accessed = new DateTime(sysTime.wYear,
                                                              sysTime.wMonth,
                                                              sysTime.wDay,
                                                              sysTime.wHour,
                                                              sysTime.wMinute,
                                                              sysTime.wSecond,
                                                              sysTime.wMilliseconds,
                                                              DateTimeKind.Local);
                            }
                            if((WinAPI.FileTimeToLocalFileTime
                                    (ref findData.ftCreationTime,
                                    out tempFileTime) == true) &&
                                    WinAPI.FileTimeToSystemTime(ref tempFileTime,
                                                                 out sysTime))
                            {
                                temp.Created = new DateTime(sysTime.wYear,
                                                             sysTime.wMonth,
                                                             sysTime.wDay,
                                                             sysTime.wHour,
                                                             sysTime.wMinute,
                                                             sysTime.wSecond,
                                                             sysTime.wMilliseconds,
                                                             DateTimeKind.Local);
                            }
                            // The Directory attribute alone decides whether the entry is a folder.
                            temp.Folder = (temp.Attributes & FileAttributes.Directory) !=
                                          0;
                            if(temp.Folder)
                            {
                                temp.Size = 0;
                            }
                            else
                            {
                                // The two 32-bit halves form the size; high 1 and low 5 give
                                // 4,294,967,301 bytes.
                                temp.Size = ((long)findData.nFileSizeHigh << 32) +
                                            findData.nFileSizeLow;
                            }
                            temp.Selected = false;
                            // Folders only go through MatchedFilter, since the exact-name list
                            // applies to files.
                            if(temp.Folder && !onlyFiles)
                            {
                                if(MatchedFilter(ref temp))
                                {
                                    directory.Add(new DirectoryItem());
                                    DirectoryItem item;
                                    item = directory[totalEntries];
                                    item.Accessed = temp.Accessed;
                                    item.Attributes = temp.Attributes;
                                    item.Created = temp.Created;
                                    item.Folder = temp.Folder;
                                    item.Modified = temp.Modified;
                                    item.Name = temp.Name;
                                    item.Priority = temp.Priority;
                                    item.Selected = temp.Selected;
                                    item.Size = temp.Size;
                                    item.CRC = 0;
                                    directory[totalEntries++] = item;
                                    totalFolders++;
                                }
                            }
                            else if(!temp.Folder && !onlyFolders)
                            {
                                skip = false;
                                if(!MatchedFiles(temp.Name))
                                {
                                    skip = true;
                                }
                                if(!MatchedFilter(ref temp))
                                {
                                    skip = true;
                                }
                                if(!skip)
                                {
                                    directory.Add(new DirectoryItem());
                                    DirectoryItem item;
                                    item = directory[totalEntries];
                                    item.Accessed = temp.Accessed;
                                    item.Attributes = temp.Attributes;
                                    item.Created = temp.Created;
                                    item.Folder = temp.Folder;
                                    item.Modified = temp.Modified;
                                    item.Name = temp.Name;
                                    item.Priority = temp.Priority;
                                    item.Selected = temp.Selected;
                                    item.Size = temp.Size;
                                    item.CRC = 0;
                                    // CRCs are computed after filtering, so only accepted files
                                    // are read; the event with 0 bytes announces each file before
                                    // its first chunk.
                                    if(calcCrc)
                                    {
                                        DispatchEvent(temp.Name, 0);
                                        // A CRC failure ends the load with the read error.
                                        // Progress events during this call report the running
                                        // byte count for this one file.
                                        if(!CalcCRC(Path.Combine(pathName, item.Name),
                                                 out item.CRC))
                                        {
                                            throw new Exception(errorMessage);
                                        }
                                    }
                                    directory[totalEntries++] = item;
                                    totalBytes += temp.Size;
                                    totalFiles++;
                                }
                            }
                        }
                    }
                    // FindNextFile returns 0 when no entries remain or on an error, and either
                    // ends the loop.
                    returnResult = WinAPI.FindNextFile(findHandle, ref findData);
                }
                while(returnResult != 0);
                // The handle is marked invalid after closing so the catch below never closes it
                // twice.
                WinAPI.FindClose(findHandle);
                findHandle = INVALID_HANDLE_VALUE;
                DirectoryCompare compare = new DirectoryCompare(sortMethod,
                                                                 filesFirst,
                                                                 sortFolders,
                                                                 sortPriority);
                directory.Sort(compare);
            }
            catch(Exception ex)
            {
                // A find handle still open when an exception leaves the loop is closed here.
                if(findHandle != INVALID_HANDLE_VALUE)
                {
                    WinAPI.FindClose(findHandle);
                }
                ret = false;
                errorMessage = ex.Message;
            }
            // saveDir is set only once the folder exists, so the earlier current directory comes
            // back whenever it was changed, whether the load succeeded or failed.
            if(saveDir.Length>0)
            {
                Directory.SetCurrentDirectory(saveDir);
            }
            return (ret);
        }

        /// <summary>
        /// Clears entries and fills it with file names when files is true, or folder names when
        /// false, in the current listing order.
        /// </summary>
        public void GetList(bool files, List<string> entries)
        {
            entries.Clear();
            for(int i = 0; i < directory.Count; i++)
            {
                if(IsFolder(i))
                {
                    if(!files)
                    {
                        entries.Add(GetName(i));
                    }
                }
                else
                {
                    if(files)
                    {
                        entries.Add(GetName(i));
                    }
                }
            }
        }

        /// <summary>
        /// Without subscribers this does nothing and userCancel keeps its value; with one,
        /// userCancel takes the handler's StopProcess answer.
        /// </summary>
        private void DispatchEvent(string fileName, long bytes)
        {
            DirHelperEventArgs args;

            if(DirHelperEvent != null)
            {
                args = new DirHelperEventArgs();
                args.ByteCount = bytes;
                args.FileName = fileName;
                args.StopProcess = false;
                DirHelperEvent(args);
                userCancel = args.StopProcess;
            }
        }

        /// <summary>
        /// Exact whole-name comparison without patterns: "readme.txt" is accepted when the list
        /// holds "README.TXT", but a list entry "*.TXT" matches only a file literally named that.
        /// </summary>
        private bool MatchedFiles(string name)
        {
            if(fileList.Count == 0)
            {
                return (true);
            }
            int i = fileList.IndexOf(name.ToUpper());
            if(i >= 0)
            {
                return (true);
            }
            return (false);
        }

        /// <summary>
        /// Returns false at the first failed test. Folders face the attribute tests, the folder
        /// include patterns and the folder exclude patterns. Files also face the date and size
        /// limits and use the file lists. Example: include "*.TXT" and exclude "A*" keep
        /// "notes.txt" but reject "abc.txt" and "x.doc".
        /// </summary>
        private bool MatchedFilter(ref DirectoryItem item)
        {
            DateTime tempTime;
            bool matchL;

            // first see if this file meets the other attributes
            if(!hidden && (item.Attributes & FileAttributes.Hidden) != 0)
            {
                return (false);
            }
            if(!system && (item.Attributes & FileAttributes.System) != 0)
            {
                return (false);
            }
            if(!archive && (item.Attributes & FileAttributes.Archive) != 0)
            {
                return (false);
            }
            if(!readOnly && (item.Attributes & FileAttributes.ReadOnly) != 0)
            {
                return (false);
            }
            // Offline items are always rejected, whatever the attribute switches say.
            if(((item.Attributes & FileAttributes.Offline) != 0))
            {
                return (false);
            }
            if(item.Folder)
            {
                matchL = false;
                if(inFolders.Count == 0)
                {
                    matchL = true;
                }
                foreach(var s in inFolders)
                {
                    if(MatchedPattern(s, item.Name))
                    {
                        matchL = true;
                        break;
                    }
                }
            }
            else
            {
                // Only Accessed and Created pick their own time; every other non-None value tests
                // the modified time.
                if(dateFilter != Constants.DateFilter.None)
                {
                    if(dateFilter == Constants.DateFilter.Accessed)
                    {
                        tempTime = item.Accessed;
                    }
                    else if(dateFilter == Constants.DateFilter.Created)
                    {
                        tempTime = item.Created;
                    }
                    else
                    {
                        tempTime = item.Modified;
                    }
                    // With a date filter on, a file whose chosen time is unknown is rejected even
                    // when both bounds are open.
                    if(tempTime == Common.NoDate())
                    {
                        return (false);
                    }
                    if(minDate != Common.NoDate())
                    {
                        if(tempTime < minDate)
                        {
                            return (false);
                        }
                    }
                    if(maxDate != Common.NoDate())
                    {
                        if(tempTime > maxDate)
                        {
                            return (false);
                        }
                    }
                }
                // Both size bounds are inclusive: with limits 100 and 200, sizes 100 and 200 pass
                // while 99 and 201 fail.
                if(minSize != 0)
                {
                    if(item.Size < minSize)
                    {
                        return (false);
                    }
                }
                if(maxSize != 0)
                {
                    if(item.Size > maxSize)
                    {
                        return (false);
                    }
                }
                // One matching include pattern is enough to accept the name.
                matchL = false;
                if(inFiles.Count == 0)
                {
                    matchL = true;
                }
                foreach(string s in inFiles)
                {
                    if(MatchedPattern(s, item.Name))
                    {
                        matchL = true;
                        break;
                    }
                }
            }
            // A name that passed the include step can still be dropped by any matching exclude
            // pattern; an empty exclude list drops nothing.
            if(matchL == false)
            {
                return (false);
            }
            if(item.Folder)
            {
                matchL = true;
                foreach(string s in exFolders)
                {
                    if(MatchedPattern(s, item.Name))
                    {
                        matchL = false;
                        break;
                    }
                }
            }
            else
            {
                matchL = true;
                foreach(string s in exFiles)
                {
                    if(MatchedPattern(s, item.Name))
                    {
                        matchL = false;
                        break;
                    }
                }
            }
            return (matchL);
        }

        /// <summary>
        /// Matches a name against one filter pattern, ignoring case. "*", "*.*" and "" match
        /// everything. A leading ':' inverts the result and is removed, so ":*.TMP" excludes the
        /// ".TMP" names. Only that inverted path can ever return true for a non-matching name.
        /// </summary>
        private bool MatchedPattern(string pattern, string file)
        {
            // These shortcuts run before ':' is handled, so ":*" is not caught here; it becomes
            // "*", matches every name, and the inversion makes it match none.
            if(pattern.Equals("*"))
            {
                return (true);
            }
            if(pattern.Equals("*.*"))
            {
                return (true);
            }
            if(pattern.Length == 0)
            {
                return (true);
            }
            bool notL;
            if(pattern.Substring(0, 1).Equals(":") == true)
            {
                notL = true;
                // Only the ':' is dropped, so the text following the marker is the pattern that is
                // matched.
                pattern = pattern.Substring(1);
            }
            else
            {
                notL = false;
            }
            // Upper-casing both sides makes every comparison below ignore case.
            file = file.ToUpper();
            pattern = pattern.ToUpper();
            int fileLength = file.Length;
            int patternLength = pattern.Length;
            // A pattern with a dot is split at its last dot into a name part and an extension
            // part, and the name is split the same way below, each part matched on its own.
            // Example: "*.TXT" gives "*" and "TXT".
            int lastDot = pattern.LastIndexOf('.');
            string patternNoExt;
            string patternExt;
            string matchNoExt;
            string matchExt;
            // A pattern with no dot is matched against the whole name after upper-casing, so
            // "README" matches "readme" and "READ*" matches "README.TXT". A leading ':' still
            // inverts the result.
            if(lastDot < 0)
            {
                return (MatchSubPattern(file, pattern) != notL);
            }
            // A leading dot leaves an empty name part, so ".TXT" only matches names with nothing
            // before their last dot.
            if(lastDot == 0)
            {
                patternNoExt = String.Empty;
            }
            else
            {
                patternNoExt = pattern.Substring(0, lastDot);
            }
            // A trailing dot leaves an empty extension part, so "*." matches only names without an
            // extension, since those get an empty extension below.
            if(lastDot == (patternLength - 1))
            {
                patternExt = String.Empty;
            }
            else
            {
                patternExt = pattern.Substring(lastDot + 1);
            }
            // The name is split at its last dot too: "ARCHIVE.TAR.GZ" gives "ARCHIVE.TAR" and
            // "GZ", so "*.GZ" matches it.
            lastDot = file.LastIndexOf('.');
            if(lastDot < 0)
            {
                matchNoExt = file;
                matchExt = String.Empty;
            }
            else
            {
                if(lastDot == 0)
                {
                    matchNoExt = String.Empty;
                }
                else
                {
                    matchNoExt = file.Substring(0, lastDot);
                }
                if(lastDot == (fileLength - 1))
                {
                    matchExt = String.Empty;
                }
                else
                {
                    matchExt = file.Substring(lastDot + 1);
                }
            }
            // Both parts must match; a leading ':' then flips the outcome.
            if(MatchSubPattern(matchNoExt, patternNoExt) &&
                MatchSubPattern(matchExt, patternExt))
            {
                if(notL)
                {
                    return (false);
                }
                return (true);
            }
            else
            {
                if(notL)
                {
                    return (true);
                }
                return (false);
            }
        }

        /// <summary>
        /// '?' matches any one character and '*' a run of characters, within these shapes: no star,
        /// one leading, trailing or inner star, or stars at both ends around a middle text. Other
        /// patterns with several stars are compared as whole strings.
        /// </summary>
        private bool MatchSubPattern(string matchString, string patternString)
        {
            int starCount = 0;
            int starIndex = 0;
            int matchLength = matchString.Length;
            int patternLength = patternString.Length;
            int p;
            int m;
            // Counts the stars and keeps the last star's position, which for a single star is its
            // only one.
            for(p = 0; p < patternLength; p++)
            {
                if(patternString[p] == '*')
                {
                    starIndex = p;
                    starCount++;
                }
            }
            // "*ABC*" checks whether "ABC" occurs anywhere in the name; inside that middle text
            // '?' and '*' count as ordinary characters.
            if(patternLength > 2)
            {
                if(patternString[0] == '*' && patternString[patternLength - 1] == '*')
                {
                    return (matchString.IndexOf(patternString.Substring(1, patternLength - 2)) >= 0);
                }
            }
            // Example: "A*B*" matches only the literal text "A*B*".
            if(starCount > 1)
            {
                return (matchString.CompareTo(patternString) == 0);
            }
            // Without stars the lengths must agree and each '?' matches one character: "A?C"
            // matches "ABC" but not "AB".
            if(starCount == 0)
            {
                if(patternLength != matchLength)
                {
                    return (false);
                }
                for(m = 0; m < patternLength; m++)
                {
                    if(patternString[m] != '?' && patternString[m] != matchString[m])
                    {
                        return (false);
                    }
                }
                return (true);
            }
            // A lone "*" matches anything, an empty part included.
            if(patternLength == 1)
            {
                return (true);
            }
            // A leading star compares the pattern's tail with the name's tail from the end.
            // Example: "*LOG" matches "SYSLOG", while "OG" runs out of characters and fails.
            if(starIndex == 0)
            {
                p = patternLength - 1;
                m = matchLength - 1;
                while(patternString[p] != '*')
                {
                    if(m < 0)
                    {
                        return (false);
                    }
                    if(patternString[p] != '?' && patternString[p] != matchString[m])
                    {
                        return (false);
                    }
                    p--;
                    m--;
                }
                return (true);
            }
            else if(starIndex == (patternLength - 1))
            {
                // A trailing star compares the head from the start: "AB*" matches "ABC", while "A"
                // ends before the star is reached and fails.
                p = 0;
                m = matchString.Length;
                while(patternString[p] != '*')
                {
                    if(p == m)
                    {
                        return (false);
                    }
                    if(patternString[p] != '?' && patternString[p] != matchString[p])
                    {
                        return (false);
                    }
                    p++;
                }
                return (true);
            }
            else
            {
                // The text before and after the star must both fit in the name without overlap.
                if(matchLength < patternLength - 1)
                {
                    return (false);
                }
                // An inner star needs the tail matched from the end and the head from the start.
                // Example: "A*Z" matches "AZ" and "ABZ" but rejects "Z" through the length check.
                p = patternLength - 1;
                m = matchLength - 1;
                while(patternString[p] != '*')
                {
                    if(m < 0)
                    {
                        return (false);
                    }
                    if(patternString[p] != '?' && patternString[p] != matchString[m])
                    {
                        return (false);
                    }
                    p--;
                    m--;
                }
                p = 0;
                m = matchString.Length;
                while(patternString[p] != '*')
                {
                    if(p == m)
                    {
                        return (false);
                    }
                    if(patternString[p] != '?' && patternString[p] != matchString[p])
                    {
                        return (false);
                    }
                    p++;
                }
                return (true);
            }
        }

        /// <summary>
        /// Table-driven CRC step: the low register byte XOR the data byte picks a table entry,
        /// which is XOR-ed into the register shifted right by eight bits.
        /// </summary>
        private void UpdateCheckSum(byte[] buffer, int size)
        {
            int i;
            byte t;

            for(i = 0; i < size; i++)
            {
                t = (byte)((crc & 0xFF) ^ buffer[i]);
                crc = ((crc >> 8) ^ crcTab[t]);
            }
        }

        /// <summary>
        /// Joins the patterns with tabs so SetFilter's split gives back the same list.
        /// </summary>
        private string GetFilterString(List<string> filter)
        {
            var sb = new StringBuilder();
            for(int i = 0; i < filter.Count; i++)
            {
                if(i != 0)
                {
                    sb.Append("\t");
                }
                sb.Append(filter[i]);
            }
            return (sb.ToString());
        }

        /// <summary>
        /// Orders entries for List.Sort using settings copied at construction, so later property
        /// changes do not affect a comparer already built. Kind grouping comes first, then
        /// priority, then the sort key, with ascending name breaking ties.
        /// </summary>
        private class DirectoryCompare : IComparer<DirectoryItem>
        {
            private SortMethod method;
            private bool filesFirst;
            private bool sortFolders;
            private bool sortPriority;

            public DirectoryCompare(SortMethod method, bool filesFirst,
                                     bool sortFolders, bool sortPriority)
            {
                this.filesFirst = filesFirst;
                this.method = method;
                this.sortFolders = sortFolders;
                this.sortPriority = sortPriority;
            }

            public int Compare(DirectoryItem x, DirectoryItem y)
            {
                SortMethod m = method;
                int result = 0;
                bool same = false;
                // Entries of different kinds are ordered by kind alone, before priority or any key
                // is looked at.
                if(x.Folder == true && y.Folder == false)
                {
                    if(filesFirst)
                    {
                        return (+1);
                    }
                    else
                    {
                        return (-1);
                    }
                }
                if(y.Folder == true && x.Folder == false)
                {
                    if(filesFirst)
                    {
                        return (-1);
                    }
                    else
                    {
                        return (+1);
                    }
                }
                // With priorities on and unequal, priority 0 always sorts last and higher values
                // come first: 0, 1 and 3 order as 3, 1, 0.
                if(sortPriority == true)
                {
                    if(x.Priority != y.Priority)
                    {
                        if(x.Priority == 0)
                        {
                            return (+1);
                        }
                        if(y.Priority == 0)
                        {
                            return (-1);
                        }
                        if(x.Priority > y.Priority)
                        {
                            return (-1);
                        }
                        else if(x.Priority < y.Priority)
                        {
                            return (+1);
                        }
                        else
                        {
                            return (0);
                        }
                    }
                }
                // Presetting same makes folder pairs fall through to ascending name, whatever the
                // switch below computes for them.
                if(x.Folder && y.Folder && !sortFolders)
                {
                    same = true;
                }
                string xs;
                string ys;

                // AscName and DecName have no case here and keep m for the name comparison below.
                switch(m)
                {
                case SortMethod.AscSize:
                    if(x.Size == y.Size)
                    {
                        same = true;
                    }
                    else if(x.Size < y.Size)
                    {
                        result = -1;
                    }
                    else
                    {
                        result = +1;
                    }
                    break;
                case SortMethod.DecSize:
                    if(x.Size == y.Size)
                    {
                        same = true;
                    }
                    else if(x.Size > y.Size)
                    {
                        result = -1;
                    }
                    else
                    {
                        result = +1;
                    }
                    break;
                case SortMethod.AscModified:
                    if(x.Modified.Equals(y.Modified))
                    {
                        same = true;
                    }
                    else if(x.Modified < y.Modified)
                    {
                        result = -1;
                    }
                    else
                    {
                        result = +1;
                    }
                    break;
                case SortMethod.DecModified:
                    if(x.Modified == y.Modified)
                    {
                        same = true;
                    }
                    else if(x.Modified > y.Modified)
                    {
                        result = -1;
                    }
                    else
                    {
                        result = +1;
                    }
                    break;
                case SortMethod.AscCreated:
                    if(x.Created.Equals(y.Created))
                    {
                        same = true;
                    }
                    else if(x.Created < y.Created)
                    {
                        result = -1;
                    }
                    else
                    {
                        result = +1;
                    }
                    break;
                case SortMethod.DecCreated:
                    if(x.Created == y.Created)
                    {
                        same = true;
                    }
                    else if(x.Created > y.Created)
                    {
                        result = -1;
                    }
                    else
                    {
                        result = +1;
                    }
                    break;
                case SortMethod.AscAccessed:
                    if(x.Accessed.Equals(y.Accessed))
                    {
                        same = true;
                    }
                    else if(x.Accessed < y.Accessed)
                    {
                        result = -1;
                    }
                    else
                    {
                        result = +1;
                    }
                    break;
                case SortMethod.DecAccessed:
                    if(x.Accessed == y.Accessed)
                    {
                        same = true;
                    }
                    else if(x.Accessed > y.Accessed)
                    {
                        result = -1;
                    }
                    else
                    {
                        result = +1;
                    }
                    break;
                // Extensions include their dot, and a name without one gives "", which sorts first
                // in ascending order; unequal results are reduced to -1 or +1 and flipped for
                // DecType.
                case SortMethod.AscType:
                case SortMethod.DecType:
                    xs = Path.GetExtension(x.Name);
                    ys = Path.GetExtension(y.Name);
                    if(xs.Equals(ys))
                    {
                        same = true;
                    }
                    else
                    {
                        result = xs.CompareTo(ys);
                        if(result < 0)
                        {
                            if(m == SortMethod.DecType)
                            {
                                result = +1;
                            }
                            else
                            {
                                result = -1;
                            }
                        }
                        else if(result > 0)
                        {
                            if(m == SortMethod.DecType)
                            {
                                result = -1;
                            }
                            else
                            {
                                result = +1;
                            }
                        }
                    }
                    break;
                }
                // When same is set, switching m to AscName makes the name the
                // tie-breaker. This happens even for a descending key, so ties are always in
                // ascending name order.
                if(same)
                {
                    m = SortMethod.AscName;
                }
                // Names are compared with string.CompareTo, which follows the current culture's
                // rules.
                if(m == SortMethod.AscName)
                {
                    result = x.Name.CompareTo(y.Name);
                    if(result < 0)
                    {
                        result = -1;
                    }
                    else if(result > 0)
                    {
                        result = +1;
                    }
                }
                else if(m == SortMethod.DecName)
                {
                    result = x.Name.CompareTo(y.Name);
                    if(result > 0)
                    {
                        result = -1;
                    }
                    else if(result < 0)
                    {
                        result = +1;
                    }
                }
                return (result);
            }
        }
    }
}

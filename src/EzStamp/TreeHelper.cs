/*
 * Walks a folder tree to copy, move, delete, zip or count it, or to write a tab-separated listing
 * of it. Entries are filtered by name patterns, attributes, dates and size through a DirHelper
 * created for each folder. Each public Tree* call resets the shared counters, error lists and stop
 * flags, stores the filter and root paths, then starts a recursive private walker at level 0 that
 * handles the subfolders of a folder before its files. Walkers report through TreeHelperEvent; a
 * handler that answers Cancel sets stopProcess and userCancel, which the loops check so the
 * recursion unwinds. The first error message is kept in errorMessage, and a run succeeds only when
 * that message stays empty.
 */
namespace EzStamp
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.IO;
	using static EzStamp.Structures;
	using Xceed.Zip;
	using Xceed.FileSystem;

    /// <summary>
    /// This is the primary object which drives the tree processing: copying, moving, deleting, scanning, etc.
    /// </summary>
	public class TreeHelper
	{

        #region Events
        /// <summary>
        /// Raised for folder start and end, file start, progress, existing targets, deletes and CRC
        /// progress. A handler answers by setting Action on the args; Cancel stops the run and
        /// makes Cancelled true.
        /// </summary>
        public event TreeHelperEventDelegate TreeHelperEvent;
        public delegate void TreeHelperEventDelegate(TreeHelperEventArgs eventArgs);
        #endregion

        #region Constants
        /// <summary>
        /// Default size in bytes of the copy buffer and of the FileStream buffers; CopyBufferSize
        /// can replace it with any value of at least 1024.
        /// </summary>
        private const int BUFFER_SIZE	= 65536;
        #endregion

        #region Local Variables
        /// <summary>
        /// Copied into each event's Scanning flag; true only while TreeScan or TreeScanDetailed is
        /// running.
        /// </summary>
        private bool scanning;
        /// <summary>
        /// When true, SubFolderScan only records the deepest level it reaches into depth, and
        /// writes and counts no files; ToFile sets it for the first of two passes when indenting.
        /// </summary>
        private bool depthScan;
        /// <summary>
        /// Deepest folder level found by the depth pass. The listing indents file rows, the header
        /// and subtotal lines by this many tabs, so all file columns line up at one indent whatever
        /// folder they come from.
        /// </summary>
        private int depth;
        /// <summary>
        /// Passed to DirHelper.LoadDirectory by the scans; it is empty outside ToFile.
        /// </summary>
        private string treeFileName;
        /// <summary>
        /// True when neither an include nor an exclude pattern is set for files, or for folders.
        /// Moves and deletes remove folders only when both are true, because with a filter a folder
        /// may still hold entries that did not match and were left behind.
        /// </summary>
        private bool noFileFilter									= false;
        private bool noFolderFilter									= false;
        /// <summary>
        /// Folder being processed and its copy target, copied into each event's SourcePath and
        /// TargetPath; the target is empty for scans and deletes.
        /// </summary>
        private string currentSource;
        private string currentTarget;
        private bool overwriteFiles									= false;
        private bool overwriteFolders								= false;
        /// <summary>
        /// Standing answer for existing target files and folders; None means the handler is asked
        /// for each one. A copy or move sets it from the Overwrite options at its start, and a
        /// handler's RepeatAll answer replaces it.
        /// </summary>
        private ResponseAction repeatFiles							= ResponseAction.None;
        private ResponseAction repeatFolders						= ResponseAction.None;
        /// <summary>
        /// Next number used by AutoRename; it wraps from 99999 back to 1, and preSequence puts it
        /// before the name instead of after it.
        /// </summary>
        private int autoSequence;
        private bool preSequence;
        /// <summary>
        /// Totals filled only by scans: TreeScan and TreeScanDetailed zero them and add each
        /// counted file and folder.
        /// </summary>
        private long totalBytes										= 0;
        private int totalFiles										= 0;
        private int totalFolders									= 0;
        /// <summary>
        /// The run's own copy of the name patterns, filled by SetFilter, so replacing a pattern on
        /// the caller's FilterList afterwards does not change a run already stored here.
        /// </summary>
        private FilterList filters;
        private bool stopProcess									= false;	// for cancelling processes
        private bool userCancel;													// if the user cancelled
        private bool hidden											= true;	// which attributes to include/exclude
        private bool system											= true;
        private bool readOnly										= true;
        private bool archive										= true;
        /// <summary>
        /// List settings from ToFile. listFile is open only while ToFile runs, and listMode is true
        /// for the same span, so the scan walker writes rows only then.
        /// </summary>
        private TreeListOptions listOptions;
        private List<TreeListColumn> listColumns;
        private StreamWriter listFile;
        /// <summary>
        /// Format strings passed to DateTime.ToString. A row shows date and time joined by a space
        /// only when both are non-empty; otherwise it shows just the date format, so listTime empty
        /// with listDate "d" gives a short date alone.
        /// </summary>
        private string listDate;
        private string listTime;
        private bool listMode;
        /// <summary>
        /// Size and date limits handed to each DirHelper; zero sizes and NoDate dates are the
        /// values held when nothing has been configured.
        /// </summary>
        private long minSize										= 0;
        private long maxSize										= 0;
        private DateTime minDate									= Common.NoDate();
        private DateTime maxDate									= Common.NoDate();
        private Constants.DateFilter dateFilter						= Constants.DateFilter.None;
        /// <summary>
        /// Whether walkers descend into subfolders; each Tree* call overwrites it with its own
        /// argument.
        /// </summary>
        private bool subFolders;
        /// <summary>
        /// Whether copies carry timestamps and attributes of files and of subfolders over to the
        /// target.
        /// </summary>
        private bool keepAttributes									= true;
        private bool keepDates										= true;
        private string errorMessage;
        /// <summary>
        /// Bytes per read and write in FileCopy, also used as the buffer size of both streams.
        /// </summary>
        private int copyBufferSize;
        /// <summary>
        /// Per-item failures of the current run. Folder problems go to errorPaths and file problems
        /// to errorFiles, and their combined count is what maxErrors limits.
        /// </summary>
        private List<string> errorPaths;
        private List<string> errorFiles;
        /// <summary>
        /// Running counts reported in progress events; every Tree* call zeroes them before walking.
        /// </summary>
        private long processedBytes									= 0;
        private int processedFiles									= 0;
        private int processedFolders								= 0;
        /// <summary>
        /// Set only by TreeMove; the copy walker then deletes each source file after copying it and
        /// removes copied source folders when no filter is set.
        /// </summary>
        private bool moveMode										= false;
        /// <summary>
        /// When true, failures are recorded in the error lists and the walk goes on; when false,
        /// the first failure ends the run.
        /// </summary>
        private bool dontStopErrors									= false;
        /// <summary>
        /// Path, or path plus message, of the item behind the last failure; it is set before each
        /// risky step so ErrorObject can name the item.
        /// </summary>
        private string errorObject;
        /// <summary>
        /// Reused by AutoRename to build each candidate name.
        /// </summary>
        private StringBuilder autoBuffer;
        /// <summary>
        /// Roots of the current run. rootTarget keeps a copy from walking into its own target, and
        /// rootSource is cut off paths in relative listings and guards folder removal in moves.
        /// </summary>
        private string rootTarget;
        private string rootSource;
        /// <summary>
        /// Limit on file errors plus folder errors while errors are non-fatal; zero means there is
        /// no limit.
        /// </summary>
        private int maxErrors										= 0;
        #endregion

        #region Constructors
        /// <summary>
        /// Starts with empty filters, all four attribute flags set, subfolders on, and dates and
        /// attributes kept; autoSequence and preSequence set how AutoRename numbers names.
        /// </summary>
        public TreeHelper(int autoSequence, bool preSequence)
		{
            this.treeFileName = string.Empty;
            this.depthScan = false;
            this.listMode = false;
            this.overwriteFiles = false;
            this.overwriteFolders = false;
            this.archive = true;
            this.autoBuffer = new StringBuilder();

            this.autoSequence = autoSequence;
            this.copyBufferSize = TreeHelper.BUFFER_SIZE;
            this.dateFilter = Constants.DateFilter.None;
            this.dontStopErrors = false;
            this.errorFiles = new List<string>();
            this.errorMessage = string.Empty;
            this.errorObject = string.Empty;
            this.errorPaths = new List<string>();
            this.filters = new FilterList();
            this.hidden = true;
            this.keepAttributes = true;
            this.keepDates = true;
            this.maxDate = Common.NoDate();
            this.minDate = Common.NoDate();
            this.minSize = 0;
            this.maxErrors = 0;
            this.moveMode = false;
            // Both start true because no pattern is stored yet; SetFilter recomputes them on every
            // run.
            this.noFileFilter = true;
            this.noFolderFilter = true;
            this.preSequence = preSequence;
            this.processedBytes = 0;
            this.processedFiles = 0;
            this.processedFolders = 0;
            this.readOnly = true;
            this.repeatFiles = ResponseAction.None;
            this.repeatFolders = ResponseAction.None;
            this.rootSource = string.Empty;
            this.rootTarget = string.Empty;
            this.stopProcess = false;
            this.subFolders = true;
            this.system = true;
            this.totalBytes = 0;
            this.totalFiles = 0;
            this.totalFolders = 0;
            this.userCancel = false;
		}
        #endregion

        #region Properties
        /// <summary>
        /// True after a handler answered Cancel during the last run; each Tree* call and each
        /// FileCopy clear it at the start.
        /// </summary>
        public bool Cancelled
        {
            get
            {
                return this.userCancel;
            }
        }

        public bool OverwriteFiles
        {
            get
            {
                return this.overwriteFiles;
            }
            set
            {
                this.overwriteFiles = value;
            }
        }

        public bool OverwriteFolders
        {
            get
            {
                return this.overwriteFolders;
            }
            set
            {
                this.overwriteFolders = value;
            }
        }

        public bool DontStopErrors
        {
            get
            {
                return this.dontStopErrors;
            }
            set
            {
                this.dontStopErrors = value;
            }
        }

        /// <summary>
        /// Values below 1024 are ignored, so setting 512 keeps the size that was already set.
        /// </summary>
        public int CopyBufferSize
        {
            get
            {
                return this.copyBufferSize;
            }
            set
            {
                if (value >= 1024)
                {
                    this.copyBufferSize = value;
                }
            }
        }

        public long TotalBytes
        {
            get
            {
                return this.totalBytes;
            }
        }

        public int TotalFiles
        {
            get
            {
                return this.totalFiles;
            }
        }

        public int TotalFolders
        {
            get
            {
                return this.totalFolders;
            }
        }

        /// <summary>
        /// Message from the last failed call, or empty after a successful one.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return this.errorMessage;
            }
        }

        public string ErrorObject
        {
            get
            {
                return this.errorObject;
            }
        }

        public int AutoSequence
        {
            get
            {
                return this.autoSequence;
            }
            set
            {
                this.autoSequence = value;
            }
        }

        public bool PreSequence
        {
            get
            {
                return this.preSequence;
            }
            set
            {
                this.preSequence = value;
            }
        }

        public bool SubFolders
        {
            get
            {
                return this.subFolders;
            }
            set
            {
                this.subFolders = value;
            }
        }

        public bool KeepAttributes
        {
            get
            {
                return this.keepAttributes;
            }
            set
            {
                this.keepAttributes = value;
            }
        }

        public bool KeepDates
        {
            get
            {
                return this.keepDates;
            }
            set
            {
                this.keepDates = value;
            }
        }

        public long MinSize
        {
            get
            {
                return this.minSize;
            }
            set
            {
                this.minSize = value;
            }
        }

        public long MaxSize
        {
            get
            {
                return this.maxSize;
            }
            set
            {
                this.maxSize = value;
            }
        }

        public int MaxErrors
        {
            get
            {
                return this.maxErrors;
            }
            set
            {
                this.maxErrors = value;
            }
        }

        /// <summary>
        /// Counts taken from the last run's error lists. They fill mainly when DontStopErrors is
        /// on, but removal failures in moves and deletes are recorded either way.
        /// </summary>
        public int FolderErrors
        {
            get
            {
                return this.errorPaths.Count;
            }
        }

        public int FileErrors
        {
            get
            {
                return this.errorFiles.Count;
            }
        }

        #endregion

        #region Methods
        #region Public Methods
        /// <summary>
        /// This gets a list of errors that were found during a tree scan or copy.
        /// </summary>
        /// <param name="errors">This is where the copy of the error list is placed.</param>
        public void GetFolderErrors(List<string> errors)
        {
            // The caller's list is cleared and refilled with the entries, so later runs, which
            // clear the internal list, do not change what the caller received.
            errors.Clear();
            foreach (string e in this.errorPaths)
            {
                errors.Add(e);
            }
        }


        /// <summary>
        /// This gets a list of errors that were found during a tree scan or copy.
        /// </summary>
        /// <param name="errors">This is where the copy of the error list is placed.</param>
        public void GetFileErrors(List<string> errors)
        {
            // Same as GetFolderErrors, for the per-file failures.
            errors.Clear();
            foreach (string e in this.errorFiles)
            {
                errors.Add(e);
            }
        }

        /// <summary>
        /// This sets the attributes to filter in or out on the current directory.
        /// </summary>
        /// <param name="hidden">whether to filter on hidden flag</param>
        /// <param name="system">whether to filter on system flag</param>
        /// <param name="readOnly">whether to filter on read only flag</param>
        /// <param name="archive">whether to filter on archive flag</param>
        public void SetAttrFilter(bool hidden, bool system, bool readOnly, bool archive)
        {
            // The stored flags are handed to each DirHelper by the walkers, and DirHelper decides
            // how true and false select entries.
            this.hidden = hidden;
            this.system = system;
            this.readOnly = readOnly;
            this.archive = archive;
        }


        /// <summary>
        /// This sets the attributes to filter in or out on the current directory.
        /// </summary>
        /// <param name="attr">Attributes to filter in or out</param>
        public void SetAttrFilter(FileAttributes attr)
        {
            // Each flag is true when its bit is set. For example, Hidden | ReadOnly gives hidden
            // and readOnly true and system and archive false.
            this.hidden = ((attr & FileAttributes.Hidden) == FileAttributes.Hidden);
            this.system = ((attr & FileAttributes.System) == FileAttributes.System);
            this.readOnly = ((attr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly);
            this.archive = ((attr & FileAttributes.Archive) == FileAttributes.Archive);
        }

        /// <summary>
        /// Sets the dates to filter in or out on the current directory.
        /// </summary>
        /// <param name="type">The type of date to filter on.</param>
        /// <param name="minDate">Minimum date value.</param>
        /// <param name="maxDate">Maximum date value.</param>
        public void SetDateFilter(Constants.DateFilter type, DateTime minDate, DateTime maxDate)
        {
            // The values are stored here and passed unchanged to each DirHelper on later runs.
            this.dateFilter = type;
            this.minDate = minDate;
            this.maxDate = maxDate;
        }

        /// <summary>
        /// This will create a list file of a given source to a target file.  The directory structure
        /// will be mirrored in the target file.  The filters from the original EzStamp are enforced, as 
        /// well.  Totals at the end of the file will be given.
        /// </summary>
        /// <param name="fileName">This is a full path to the new text file to be created</param>
        /// <param name="source">This is the path to scan.</param>
        /// <param name="filters">This is the includes and excludes filtering</param>
        /// <param name="options">Indicates which of the options to show within the list file.</param>
        /// <param name="columns">This list of columns determines what is displayed and how.</param>
        /// <param name="dateFormat">The optional date format to use.  This is supplied to the .ToString(dateFormat);</param>
        /// <param name="timeFormat">The optional time format to use.  This is supplied to the .ToString(timeFormat);</param>
        /// <returns>Returns true if the list was created.  False if there was a problem -- check ErrorMessage.</returns>
        public bool ToFile(string fileName, string source, FilterList filters, TreeListOptions options, List<TreeListColumn> columns, string dateFormat, string timeFormat)
        {
            this.treeFileName = fileName;				// this is what gets set so the scan doesn't includ the file being written
            this.listOptions = options;
            // The caller's columns are copied into a list that is reused across calls. Header and
            // rows are still written in a fixed order, so the order of the caller's list does not
            // change the layout.
            if (this.listColumns == null)
            {
                this.listColumns = new List<TreeListColumn>();
            }
            else
            {
                this.listColumns.Clear();
            }
            foreach (TreeListColumn e in columns)
            {
                this.listColumns.Add(e);
            }
            this.listDate = dateFormat;
            this.listTime = timeFormat;
            this.errorMessage = string.Empty;
            try
            {
                // An existing list file is removed first; if it cannot be removed, the catch
                // returns false with this message.
                if (File.Exists(fileName))
                {
                    if (!Common.SafeDelete(fileName))
                    {
                        throw new Exception("Unable to remove existing file.");
                    }
                }
                // create the output file
                this.listFile = new StreamWriter(fileName, false, System.Text.Encoding.GetEncoding(1252));
                // listMode tells SubFolderScan to write rows; it is cleared again on both the
                // success path and the failure path.
                this.listMode = true;
                bool r = true;
                // With Indent, a first pass runs with depthScan set only to find the deepest
                // level, so that file rows can be indented to it. This pass writes nothing, and
                // the second pass resets its totals. Example: a root holding a\b gives depth 2.
                if ((options & TreeListOptions.Indent) == TreeListOptions.Indent)
                {
                    this.depthScan = true;
                    this.depth = 0;
                    r = this.TreeScan(source, filters, (options & TreeListOptions.SubFolders) == TreeListOptions.SubFolders);
                    this.depthScan = false;
                }
                // The real pass writes the header and rows. It is skipped if the depth pass
                // failed, in which case r carries that failure out.
                if (r)
                {
                    r = this.TreeScan(source, filters, (options & TreeListOptions.SubFolders) == TreeListOptions.SubFolders);
                }
                // Grand totals come from the last TreeScan, which zeroed and refilled them. The
                // format groups digits, so 1234567 prints as 1,234,567 and zero prints as 0.
                if ((options & TreeListOptions.ShowTotals) == TreeListOptions.ShowTotals)
                {
                    this.listFile.WriteLine();
                    this.listFile.WriteLine("Folders: " + this.totalFolders.ToString("#,###,###,###,##0")
                                                + " - Files: " + this.totalFiles.ToString("#,###,###,###,##0")
                                                + " - Bytes: " + this.totalBytes.ToString("#,###,###,###,##0"));
                }

                // treeFileName is cleared so later scans do not leave out a file of that name.
                this.listMode = false;
                listFile.Close();
                listFile.Dispose();
                listFile = null;
                this.treeFileName = string.Empty;

                return r;
            }
            catch (Exception e)
            {
                // The failure path repeats the success cleanup, so the writer is closed and
                // listMode is off before false is returned.
                this.treeFileName = string.Empty;
                this.listMode = false;
                if (this.listFile != null)
                {
                    this.listFile.Close();
                    this.listFile.Dispose();
                    this.listFile = null;
                }
                this.errorMessage = e.Message;
                return false;
            }
        }


        /// <summary>
        /// This method will recursively copy a folder and it's subfolders and files.
        /// </summary>
        /// <param name="source">This is the path where the initial copy is from.</param>
        /// <param name="target">This is the path where the intiial copy is too.</param>
        /// <param name="filters">This is the includes and excludes filtering</param>
        /// <param name="subFolders">Determines whether to copy sub folders as well</param>
        /// <returns>This will return true if the copy went ok.  If false check the this.errorMessage string to get the error.</returns>
        public bool TreeCopy(string source, string target, FilterList filters, bool subFolders)
		{
            // The standing answers start as Overwrite when the matching option is set; otherwise
            // they start as None, so existing targets prompt the handler.
            this.repeatFolders = ResponseAction.None;
            this.repeatFiles = ResponseAction.None;
            if (this.overwriteFiles)
            {
                this.repeatFiles = ResponseAction.Overwrite;
            }
            if (this.overwriteFolders)
            {
                this.repeatFolders = ResponseAction.Overwrite;
            }
            // Copy mode: SubFolderCopy leaves every source in place.
            this.moveMode = false;
            this.subFolders = subFolders;
            this.rootTarget = target;
            this.rootSource = source;
            this.SetFilter(filters);
			this.errorMessage	= string.Empty;
			this.stopProcess	= false;
			this.userCancel		= false;
            this.errorPaths.Clear();
            this.errorFiles.Clear();
			this.processedBytes = 0;
			this.processedFiles = 0;
			this.processedFolders = 0;
			// The walker's return value is ignored. Success is judged from errorMessage, which the
			// walk sets on the first fatal failure and leaves empty when failures are only
			// recorded.
			this.SubFolderCopy(source, target, 0);

			// A cancel replaces any other message, so callers can tell a cancel apart by this text
			// or by Cancelled.
			if (this.userCancel)
				this.errorMessage = "Action stopped by the user.";

            return this.errorMessage.Length == 0;
		}

        /// <summary>
        /// This is an addition to the processing to allow for files to get directly put into a Zip (zip.exe format - not gzip.exe or tgz)
        /// </summary>
        /// <param name="source">Source folder to compress.</param>
        /// <param name="target">Path where the files will be placed.</param>
        /// <param name="filters">This is the includes and excludes filtering</param>
        /// <param name="subFolders">Determines whether to copy sub folders as well</param>
        /// <param name="zip">This is the zip object used for placing the files into winzip.</param>
        /// <param name="zipFile">This is the Xceed file where all the files are placed in the zip file.</param>
        /// <returns>True if the folder is completely compressed.  False otherwise.  Check ErrorMessage property for failure reason.</returns>
        public bool TreeZip(string source, string target, FilterList filters, bool subFolders, ZipArchive zip, DiskFile zipFile)
        {
            // Prompts about existing targets play no part here, because the zip walk never checks
            // for existing entries.
            this.moveMode = false;
            this.rootSource = source;
            this.SetFilter(filters);
            this.errorMessage = string.Empty;
            this.stopProcess = false;
            this.userCancel = false;
            this.errorPaths.Clear();
            this.errorFiles.Clear();
            this.processedBytes = 0;
            this.processedFiles = 0;
            this.processedFolders = 0;
            this.subFolders = subFolders;
            // target is the folder path inside the archive; an empty string puts the source
            // folder's files at the archive root.
            this.ZipFolderCopy(source, target, 0, zip, zipFile);

            if (this.userCancel)
                this.errorMessage = "Action stopped by the user.";

            return this.errorMessage.Length == 0;
        }

        /// <summary>
        /// This moves a source folder to the destination folder using the filters specified.
        /// </summary>
        /// <param name="source">Source folder to move from.</param>
        /// <param name="target">Destination folder to move to.</param>
        /// <param name="filter">Which folders and files to move</param>
        /// <param name="subFolders">whether to include sub folders.</param>
        /// <returns>True if the move was ok; False if not.  Check the ErrorMessage property for failure reason.</returns>
        public bool TreeMove(string source, string target, FilterList filter, bool subFolders)
        {
            this.repeatFolders = ResponseAction.None;
            this.repeatFiles = ResponseAction.None;
            if (this.overwriteFiles)
            {
                this.repeatFiles = ResponseAction.Overwrite;
            }
            if (this.overwriteFolders)
            {
                this.repeatFolders = ResponseAction.Overwrite;
            }
            // In move mode the copy walk deletes each copied source file, and removes a copied
            // source subfolder only when no file or folder filter is set.
            this.moveMode = true;
            this.subFolders = subFolders;
            this.rootTarget = target;
            this.rootSource = source;
            this.SetFilter(filter);
            this.errorMessage = string.Empty;
            this.stopProcess = false;
            this.userCancel = false;
            this.errorPaths.Clear();
            this.errorFiles.Clear();
            this.processedBytes = 0;
            this.processedFiles = 0;
            this.processedFolders = 0;
            // Uses the same walker as TreeCopy; moveMode changes only what happens after each
            // successful copy.
            this.SubFolderCopy(source, target, 0);

            if (this.userCancel)
                this.errorMessage = "Action stopped by the user.";

            return this.errorMessage.Length == 0;
        }

        /// <summary>
        /// This method deletes all the files along with any folders and sub folders that may be in the path specified.
        /// </summary>
        /// <param name="source">This source path is the path to be deleted.</param>
        /// <param name="filter">This is the filter to determine which files and folders are deleted.</param>
        /// <param name="subFolders">Determines whether the processing will drill down in the sub folders or not.</param>
		/// <returns>This will return true if the delete went ok.  If false check the this.errorMessage string to get the error.</returns>
        public bool TreeDelete(string source, FilterList filter, bool subFolders)
		{
            // Deleting keeps the source root itself: only its files are removed, and its
            // subfolders too when no filter is set.
            this.subFolders = subFolders;
            this.SetFilter(filter);
            this.rootTarget = string.Empty;
            this.rootSource = source;
			this.errorMessage	= string.Empty;
			this.stopProcess	= false;
			this.userCancel		= false;
            this.errorPaths.Clear();
            this.errorFiles.Clear();
            this.processedBytes = 0;
			this.processedFiles = 0;
			this.processedFolders = 0;
			this.SubFolderDelete(source, 0);

			if (this.userCancel)
				this.errorMessage = "Action stopped by the user.";

            return this.errorMessage.Length == 0;
		}

        /// <summary>
        /// This will scan the folders and subfolders specified and will count the number of total files and folders.
        /// </summary>
        /// <param name="source">This is the source path where the tree will be scanned from.</param>
        /// <param name="filter">This is the filter used to determine which files and folders are included/excluded</param>
        /// <param name="subFolders">This determines whether the scanning will go into subfolders.</param>
		/// <returns>This will return true if the scan went ok.  If false check the this.errorMessage string to get the error.</returns>
        public bool TreeScan(string source, FilterList filter, bool subFolders)
		{
            // scanning marks every event from this run as part of a scan.
            this.scanning = true;
            this.subFolders = subFolders;
            this.SetFilter(filter);
            this.rootTarget = string.Empty;
            this.rootSource = source;
			this.errorMessage	= string.Empty;
			this.stopProcess	= false;
			this.userCancel		= false;
            this.errorPaths.Clear();
            this.errorFiles.Clear();
            this.processedBytes = 0;
			this.processedFiles = 0;
			this.processedFolders = 0;
            // Totals are zeroed here, so when ToFile makes two passes only the counts of the
            // second pass remain.
            this.totalBytes = 0;
            this.totalFiles = 0;
            this.totalFolders = 0;
            // The header is written only on the real pass, and only while ToFile has the list file
            // open.
            if (this.depthScan == false)
            {
                // With ShowPath, the first line holds the root path followed by the current long
                // date and long time, then a blank line.
                if ((this.listFile != null) && (this.listOptions & TreeListOptions.ShowPath) == TreeListOptions.ShowPath)
                {
                    this.listFile.WriteLine(source + " " + DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString());
                    this.listFile.WriteLine();
                }
                // The header is written only when the File column is chosen, and it names the
                // columns tab-separated in a fixed order. Example: columns Folder, Size and File
                // without Indent give "Folder", tab, "File", tab, "Size".
                if ((this.listFile != null) && this.listColumns.IndexOf(TreeListColumn.File) >= 0)
                {
                    int c = 0;
                    // With Indent, the header is pushed right by depth tabs so it sits over the
                    // indented file rows, and no Folder heading is written; c stays 0, so no tab
                    // follows the indent.
                    if ((this.listOptions & TreeListOptions.Indent) == TreeListOptions.Indent)
                    {
                        for (int i = 0; i < this.depth; i++)
                        {
                            this.listFile.Write('\t');
                        }
                    }
                    else
                    {
                        if (this.listColumns.IndexOf(TreeListColumn.Folder) >= 0)
                        {
                            this.listFile.Write("Folder");
                            c++;
                        }
                    }
                    if (c != 0)
                        this.listFile.Write('\t');
                    this.listFile.Write("File");
                    c++;
                    if (this.listColumns.IndexOf(TreeListColumn.Extension) >= 0)
                    {
                        if (c > 0)
                            this.listFile.Write('\t');
                        c++;
                        this.listFile.Write("Ext");
                    }
                    if (this.listColumns.IndexOf(TreeListColumn.Size) >= 0)
                    {
                        if (c > 0)
                            this.listFile.Write('\t');
                        c++;
                        this.listFile.Write("Size");
                    }
                    if (this.listColumns.IndexOf(TreeListColumn.Created) >= 0)
                    {
                        if (c > 0)
                            this.listFile.Write('\t');
                        c++;
                        this.listFile.Write("Created");
                    }
                    if (this.listColumns.IndexOf(TreeListColumn.Accessed) >= 0)
                    {
                        if (c > 0)
                            this.listFile.Write('\t');
                        c++;
                        this.listFile.Write("Accessed");
                    }
                    if (this.listColumns.IndexOf(TreeListColumn.Modified) >= 0)
                    {
                        if (c > 0)
                            this.listFile.Write('\t');
                        c++;
                        this.listFile.Write("Modified");
                    }
                    if (this.listColumns.IndexOf(TreeListColumn.Attributes) >= 0)
                    {
                        if (c > 0)
                            this.listFile.Write('\t');
                        c++;
                        this.listFile.Write("Attr");
                    }
                    if (this.listColumns.IndexOf(TreeListColumn.CRC) >= 0)
                    {
                        if (c > 0)
                            this.listFile.Write('\t');
                        c++;
                        this.listFile.Write("CRC");
                    }
                    this.listFile.WriteLine();
                }
            }
			// The root is walked at level 0 with no parent name.
			this.SubFolderScan(source, 0, string.Empty);

			if (this.userCancel)
				this.errorMessage = "Action stopped by the user.";

            this.scanning = false;
            return this.errorMessage.Length == 0;
        }

        /// <summary>
        /// This will scan the folders and subfolders specified and will count the number of total files and folders.
        /// </summary>
        /// <param name="source">This is the source path where the tree will be scanned from.</param>
        /// <param name="filter">This is the filter used to determine which files and folders are included/excluded</param>
        /// <param name="subFolders">This determines whether the scanning will go into subfolders.</param>
		/// <returns>This will return true if the scan went ok.  If false check the this.errorMessage string to get the error.</returns>
        public bool TreeScanDetailed(string source, FilterList filter, bool subFolders)
		{
            // Works like TreeScan but writes no listing: each counted file is reported through a
            // NewFile event, and CRCs are never requested.
            this.scanning = true;
            this.subFolders = subFolders;
            this.SetFilter(filter);
            this.rootTarget = string.Empty;
            this.rootSource = source;
			this.errorMessage	= string.Empty;
			this.stopProcess	= false;
			this.userCancel		= false;
            this.errorPaths.Clear();
            this.errorFiles.Clear();
            this.processedBytes = 0;
			this.processedFiles = 0;
			this.processedFolders = 0;
			this.totalBytes = 0;
            this.totalFiles = 0;
            this.totalFolders = 0;
			this.SubFolderScanDetailed(source, 0, string.Empty);

			if (this.userCancel)
				this.errorMessage = "Action stopped by the user.";

            this.scanning = false;

            return this.errorMessage.Length == 0;
        }

        /// <summary>
		/// This is a clone of the System.IO.File.Copy method.  Difference is the this method is interuptable.
		/// </summary>
		/// <param name="source">This specifies the path to the source of the file to be copied.</param>
		/// <param name="target">This specifies the path to where the file will be copied to.</param>
		/// <param name="overWrite">Whether an existing target file is replaced; if false, the copy fails.</param>
        /// <param name="keepDates">This determines whether the dates are copied to the destination.</param>
        /// <param name="keepAttributes">This determine whether the attributes are copied to the destination.</param>
        /// <returns>Returns true if the copy was ok; false if not, call ErrorMessage to determine the reason.</returns>
		public bool FileCopy(string source, string target, bool overWrite, bool keepDates, bool keepAttributes)
		{
            // An item with an empty Name tells the main overload to read size, dates and
            // attributes from the source file itself.
            DirHelper.DirectoryItem item = new DirHelper.DirectoryItem();
            item.Name = string.Empty;
            return this.FileCopy(source, target, overWrite, keepDates, keepAttributes, item);
        }

        /// <summary>
        /// This is a clone of the System.IO.File.Copy method.  Difference is the this method is interuptable.
        /// </summary>
        /// <param name="source">This specifies the path to the source of the file to be copied.</param>
        /// <param name="target">This specifies the path to where the file will be copied to.</param>
        /// <param name="overWrite">Whether an existing target file is replaced; if false, the copy fails.</param>
        /// <param name="keepDates">This determines whether the dates are copied to the destination.</param>
        /// <param name="keepAttributes">This determine whether the attributes are copied to the destination.</param>
        /// <param name="item">This is the Directory Item that was pulled off a physical directory.  
        /// If this is an empty name field, the copy will use the source file for date/time/atttributes/etc instead.</param>
        /// <returns>Returns true if the copy was ok; false if not, call ErrorMessage to determine the reason.</returns>
        public bool FileCopy(string source, string target, bool overWrite, bool keepDates, bool keepAttributes, DirHelper.DirectoryItem item)
		{
			FileStream sourceStream	= null;
			FileStream targetStream	= null;
            FileAttributes attributes;
            DateTime createDt;
            DateTime accessedDt;
            DateTime modifyDt;
            long sourceSize;
			// The message and both stop flags are cleared on each call, so within a tree walk
			// every copy starts with an empty message.
			this.errorMessage = string.Empty;
			this.stopProcess  = false;
			this.userCancel   = false;
			// Without overwrite, an existing target fails at once and is left untouched, because
			// this return comes before the cleanup that deletes the target.
			if (!overWrite && System.IO.File.Exists(target))
			{
				this.errorMessage = "FileCopy: The target file already exists.";
				return false;
			}
			try
			{
                // The target is removed before opening because the target stream uses
                // FileMode.CreateNew, which throws if the file still exists.
                if (!Common.SafeDelete(target))
                {
                    throw new Exception("Unable to remove existing file.");
                }
                // An item from a listing supplies size, dates and attributes as the walk saw them;
                // otherwise FileInfo reads them from the source. The size taken here is the exact
                // number of bytes copied below.
                if (item.Name.Length > 0)
                {
                    createDt = item.Created;
                    modifyDt = item.Modified;
                    accessedDt = item.Accessed;
                    sourceSize = item.Size;
                    attributes = item.Attributes;
                }
                else
                {
                    FileInfo f = new FileInfo(source);
                    attributes = f.Attributes;
                    createDt = f.CreationTime;
                    modifyDt = f.LastWriteTime;
                    accessedDt = f.LastAccessTime;
                    sourceSize = f.Length;
                }
                // open the clean new target
                this.errorObject = source;
				// errorObject is set before each open, so a failure names the path that could not
				// be opened.
				sourceStream	= new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.Read, this.copyBufferSize, FileOptions.SequentialScan);
                this.errorObject = target;
				// FileShare.None keeps others from opening the target while it is incomplete; both
				// streams hint that access is sequential.
				targetStream	= new FileStream(target, FileMode.CreateNew, FileAccess.Write, FileShare.None, this.copyBufferSize, FileOptions.SequentialScan);

                byte[] buffer	= new byte[this.copyBufferSize];
				
				long bytes		= 0;
				// Copies exactly sourceSize bytes in chunks of at most copyBufferSize. Example:
				// 150,000 bytes with a 65,536 buffer reads 65,536, then 65,536, then 18,928. A
				// short read throws, so a file that shrank during the copy fails instead of
				// leaving a shorter copy.
				while (bytes < sourceSize)
				{
					// A cancel from a progress handler lands here. The loop ends, and the partial
					// target is deleted further down because userCancel is set with it.
					if (this.stopProcess)
					{
						break;
					}
                    long left = sourceSize - bytes;
                    int bytesToRead;
                    if (left > this.copyBufferSize)
                    {
                        bytesToRead = this.copyBufferSize;
                    }
                    else
                    {
                        bytesToRead = (int)left;
                    }
                    int readCount = sourceStream.Read(buffer, 0, bytesToRead);
					if (readCount != bytesToRead)
					{
						throw new Exception("File read failure.");
					}
					targetStream.Write(buffer, 0, bytesToRead);
					bytes += bytesToRead;
					// Reports how many bytes of this file have been copied so far; processedBytes
					// in the event still holds the run total from before this file.
					this.DispatchFileProgressEvent(target, bytes);
				}
                // The streams are closed before timestamps are set, so that closing the written
                // file cannot overwrite the copied dates.
                sourceStream.Close();
                sourceStream.Dispose();
                sourceStream = null;
                targetStream.Flush();
                targetStream.Close();
                targetStream.Dispose();
                targetStream = null;
                if (keepDates)
                {
                    System.IO.File.SetCreationTime(target, createDt);
                    System.IO.File.SetLastAccessTime(target, accessedDt);
                    System.IO.File.SetLastWriteTime(target, modifyDt);
                }
                // Attributes are applied after the dates, so a copied ReadOnly flag cannot block
                // setting them.
                if (keepAttributes)
                {
                    System.IO.File.SetAttributes(target, attributes);
                }
			}
			catch (Exception e)
			{
				// Any failure, including one from setting dates or attributes, lands here and
				// marks the copy as failed.
				this.errorMessage = "FileCopy: " + e.Message;
			}
            // A stream is still open here only when an exception came before the normal close.
            if (sourceStream != null)
            {
                sourceStream.Close();
                sourceStream.Dispose();
                sourceStream = null;
            }
            if (targetStream != null)
            {
                targetStream.Close();
                targetStream.Dispose();
                targetStream = null;
            }
			// A cancel overrides any other message.
			if (this.userCancel)
				this.errorMessage = "Action stopped by the user.";
			// On any failure or cancel the target is deleted, and false is returned.
			if (this.errorMessage.Length > 0)
			{
                Common.SafeDelete(target);
				return false;
			}
			return true;
		}
        #endregion

        #region Private Methods
        
        #region Folder functions
        /// <summary>
        /// Clears ReadOnly and Hidden using the attributes from the directory listing rather than
        /// reading them again, then deletes the folder. Directory.Delete without recursion needs an
        /// empty folder; any failure returns false.
        /// </summary>
        private bool RemoveFolder(string folder, FileAttributes attr)
		{
			bool r = true;
			try
			{
				if ((attr & FileAttributes.ReadOnly) != 0)
				{
					System.IO.File.SetAttributes(folder, attr & ~FileAttributes.ReadOnly);
				}
				if ((attr & FileAttributes.Hidden) != 0)
				{
					System.IO.File.SetAttributes(folder, attr & ~(FileAttributes.Hidden | FileAttributes.ReadOnly));
				}
				Directory.Delete(folder);
			}
			catch
			{
				r = false;
			}
			return r;
		}
        
        /// <summary>
        /// Same steps as the other overload, but it reads the folder's current attributes first.
        /// </summary>
        private bool RemoveFolder(string folder)
        {
            bool r = true;
            try
            {
                FileAttributes a = System.IO.File.GetAttributes(folder);
                if ((a & FileAttributes.ReadOnly) != 0)
                {
                    System.IO.File.SetAttributes(folder, a & ~FileAttributes.ReadOnly);
                }
                if ((a & FileAttributes.Hidden) != 0)
                {
                    System.IO.File.SetAttributes(folder, a & ~(FileAttributes.Hidden | FileAttributes.ReadOnly));
                }
                Directory.Delete(folder);
            }
            catch
            {
                r = false;
            }
            return r;
        }
        #endregion

        #region File functions
        /// <summary>
        /// Reads the file's current attributes, clears ReadOnly and Hidden, then deletes it,
        /// returning false on any failure. Used for targets, whose attributes are not in the
        /// listing.
        /// </summary>
        private bool RemoveFile(string file)
        {
            bool r = true;
            try
            {
                FileAttributes a = System.IO.File.GetAttributes(file);
                if ((a & FileAttributes.ReadOnly) != 0)
                {
                    System.IO.File.SetAttributes(file, a & ~FileAttributes.ReadOnly);
                }
                if ((a & FileAttributes.Hidden) != 0)
                {
                    System.IO.File.SetAttributes(file, a & ~(FileAttributes.Hidden | FileAttributes.ReadOnly));
                }
                System.IO.File.Delete(file);
            }
            catch
            {
                r = false;
            }
            return r;
        }


		/// <summary>
		/// Deletes a source file using its listed attributes. The second SetAttributes clears
		/// ReadOnly as well, so both flags end up cleared when both were set.
		/// </summary>
		private bool RemoveFile(string file, FileAttributes attr)
		{
			bool r = true;
			try
			{
				if ((attr & FileAttributes.ReadOnly) != 0)
				{
					System.IO.File.SetAttributes(file, attr & ~FileAttributes.ReadOnly);
				}
				if ((attr & FileAttributes.Hidden) != 0)
				{
					System.IO.File.SetAttributes(file, attr & ~(FileAttributes.Hidden | FileAttributes.ReadOnly));
				}
				System.IO.File.Delete(file);
			}
			catch
			{
				r = false;
			}
			return r;
        }
        #endregion

        /// <summary>
        /// This private method scans the folders and subfolders for the tree scan and filelist functions.
        /// </summary>
        /// <param name="path">Starting path of the scan.</param>
        /// <param name="level">How deep the scan is currently at - call with level = 0</param>
        /// <param name="parent">Name of the parent folder.</param>
		private void SubFolderScan(string path, int level, string parent)
        {
            #region Variable Declarations
            string ext;
            #endregion

            // this is for the depth scan for indenting - we just need the depth, no totals
            if (this.depthScan)
            {
                if (level > this.depth)
                {
                    this.depth = level;
                }
            }
            this.currentSource = path;
            this.currentTarget = string.Empty;
            // The handler can skip this folder together with its whole subtree, or cancel the run.
            ResponseAction action = this.DispatchFolderStartEvent(path);
			if (this.stopProcess)
				return;
			if (action == ResponseAction.Skip)
				return;

			try
			{
                DirHelper.DirectoryItem item;
                // A DirHelper loads and filters the entries of each folder; its event is wired
                // here so CRC progress reaches TreeHelperEvent.
                DirHelper d = new DirHelper();
                d.DirHelperEvent += new DirHelper.DirHelperEventDelegate(DirHelperEvent);
                d.PathName = path;
                d.SetAttrFilter(this.hidden, this.system, this.readOnly, this.archive);
                d.SetDateFilter(this.dateFilter, this.minDate, this.maxDate);
                d.MinSize = this.minSize;
                d.MaxSize = this.maxSize;
                d.SetFilter(this.filters);

                // CRCs are computed only for a listing that includes the CRC column, and
                // treeFileName keeps the list file being written out of the results.
                if (!d.LoadDirectory((this.listMode && (this.listColumns.IndexOf(TreeListColumn.CRC) >= 0)), treeFileName))
                {
                    // With errors non-fatal, the folder's failure is recorded and the walk goes on
                    // with whatever entries d holds. Reaching maxErrors across files and folders
                    // ends the run; for example, maxErrors 3 with two file errors and this one
                    // folder error throws.
                    if (this.dontStopErrors)
                    {
                        this.errorPaths.Add(path + ": " + d.ErrorMessage);
                        if ((this.maxErrors != 0) && ((this.errorFiles.Count + this.errorPaths.Count) >= this.maxErrors))
                        {
                            throw new Exception("Too many errors: " + this.maxErrors.ToString("#,###,###,##0"));
                        }
                    }
                    else
                    {
                        this.errorObject = path;
                        throw new Exception(d.ErrorMessage);
                    }
                }
                // c counts the columns already written on a row, so a tab is put before each later
                // column.
                int c = 0;
                bool firstFile = true;
                item = new DirHelper.DirectoryItem();
                // First pass: subfolders are listed and walked before any file of this folder, so
                // a folder's file rows come after those of its subfolders.
                for (int i = 0; i < d.TotalEntries; i++)
                {
                    if (this.stopProcess)
                    {
                        break;
                    }
                    d.GetDirectoryItem(i, ref item);
                    if (item.Folder)
                    {
                        if (this.listMode && !this.depthScan)
                        {
                            // Folder rows are written only when the Folder column is chosen and
                            // NoFolderNames is off.
                            if (this.listColumns.IndexOf(TreeListColumn.Folder) >= 0 && ((this.listOptions & TreeListOptions.NoFolderNames) == 0))
                            {
                                c = 0;
                                // An indented folder row holds just the name after one tab per
                                // level; no other column is written for it.
                                if ((this.listOptions & TreeListOptions.Indent) == TreeListOptions.Indent)
                                {
                                    for (int j = 0; j < level; j++)
                                    {
                                        this.listFile.Write('\t');
                                    }
                                    this.listFile.Write(item.Name);
                                }
                                else
                                {
                                    // Relative paths cut the root off by its length. Example: root
                                    // C:\data and folder C:\data\a give \a.
                                    if ((this.listOptions & TreeListOptions.RelativePaths) == TreeListOptions.RelativePaths)
                                    {
                                        this.listFile.Write(System.IO.Path.Combine(path, item.Name).Substring(this.rootSource.Length));
                                    }
                                    else
                                    {
                                        this.listFile.Write(System.IO.Path.Combine(path, item.Name));
                                    }
                                    c++;
                                    if (this.listColumns.IndexOf(TreeListColumn.File) >= 0)
                                        this.listFile.Write('\t');
                                    if (this.listColumns.IndexOf(TreeListColumn.Extension) >= 0)
                                    {
                                        // In the folder row, the File and Extension columns are left
                                        // empty but their tabs are still written to keep columns
                                        // aligned; CRC is never written for folders.
                                        if (c > 0)
                                            this.listFile.Write('\t');
                                        c++;
                                    }
                                    if (this.listColumns.IndexOf(TreeListColumn.Size) >= 0)
                                    {
                                        if (c > 0)
                                            this.listFile.Write('\t');
                                        c++;
                                        // Folders show <DIR> in the Size column.
                                        this.listFile.Write("<DIR>");
                                    }
                                    if (this.listColumns.IndexOf(TreeListColumn.Created) >= 0)
                                    {
                                        if (c > 0)
                                            this.listFile.Write('\t');
                                        c++;
                                        if (this.listDate.Length > 0 && this.listTime.Length > 0)
                                        {
                                            this.listFile.Write(item.Created.ToString(this.listDate) + " " + item.Created.ToString(this.listTime));
                                        }
                                        else
                                        {
                                            this.listFile.Write(item.Created.ToString(this.listDate));
                                        }
                                    }
                                    if (this.listColumns.IndexOf(TreeListColumn.Accessed) >= 0)
                                    {
                                        if (c > 0)
                                            this.listFile.Write('\t');
                                        c++;
                                        if (this.listDate.Length > 0 && this.listTime.Length > 0)
                                        {
                                            this.listFile.Write(item.Accessed.ToString(this.listDate) + " " + item.Accessed.ToString(this.listTime));
                                        }
                                        else
                                        {
                                            this.listFile.Write(item.Accessed.ToString(this.listDate));
                                        }
                                    }
                                    if (this.listColumns.IndexOf(TreeListColumn.Modified) >= 0)
                                    {
                                        if (c > 0)
                                            this.listFile.Write('\t');
                                        c++;
                                        if (this.listDate.Length > 0 && this.listTime.Length > 0)
                                        {
                                            this.listFile.Write(item.Modified.ToString(this.listDate) + " " + item.Modified.ToString(this.listTime));
                                        }
                                        else
                                        {
                                            this.listFile.Write(item.Modified.ToString(this.listDate));
                                        }
                                    }
                                    if (this.listColumns.IndexOf(TreeListColumn.Attributes) >= 0)
                                    {
                                        if (c > 0)
                                            this.listFile.Write('\t');
                                        c++;
                                        // Attribute flags are written as letters in the fixed
                                        // order S, H, A, R, so a folder with Hidden and ReadOnly
                                        // shows HR.
                                        if ((item.Attributes & FileAttributes.System) == FileAttributes.System)
                                        {
                                            this.listFile.Write('S');
                                        }
                                        if ((item.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                                        {
                                            this.listFile.Write('H');
                                        }
                                        if ((item.Attributes & FileAttributes.Archive) == FileAttributes.Archive)
                                        {
                                            this.listFile.Write('A');
                                        }
                                        if ((item.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                                        {
                                            this.listFile.Write('R');
                                        }
                                    }
                                }
                                this.listFile.WriteLine();
                            }
                        }
                        // Folders are counted even when subFolders is off and they are not
                        // entered.
                        if (this.subFolders)
                        {
                            SubFolderScan(System.IO.Path.Combine(path, item.Name), level + 1, item.Name);
                        }
                        this.totalFolders++;
                        this.processedFolders++;
                    }
                }
                // Second pass: files. currentSource is set again because the recursive calls above
                // changed it.
                firstFile = true;
                this.currentSource = path;
                this.currentTarget = string.Empty;
                for (int i = 0; i < d.TotalEntries; i++)
                {
                    if (this.stopProcess)
                    {
                        break;
                    }
                    d.GetDirectoryItem(i, ref item);
                    // The depth pass skips files entirely, so it neither writes nor counts them.
                    if (!item.Folder && !this.depthScan)
                    {
                        // Files are still counted when the File column is absent; only the row is
                        // left out.
                        if (this.listMode && this.listColumns.IndexOf(TreeListColumn.File) >= 0)
                        {
                            c = 0;
                            if ((this.listOptions & TreeListOptions.Indent) == TreeListOptions.Indent)
                            {
                                // With Indent, the folder's path is written once as a heading
                                // before its first file row, followed by a blank line; a folder
                                // with no files gets no heading.
                                if (firstFile)
                                {
                                    for (int j = 0; j < this.depth; j++)
                                    {
                                        this.listFile.Write('\t');
                                    }
                                    if ((this.listOptions & TreeListOptions.RelativePaths) == TreeListOptions.RelativePaths)
                                    {
                                        this.listFile.WriteLine(path.Substring(rootSource.Length));
                                    }
                                    else
                                    {
                                        this.listFile.WriteLine(path);
                                    }
                                    this.listFile.WriteLine();
                                    firstFile = false;
                                }
                                // Every indented file row starts with depth tabs, the deepest
                                // level from the first pass, not this folder's own level.
                                for (int j = 0; j < this.depth; j++)
                                {
                                    this.listFile.Write('\t');
                                }
                                // NoFileExension passes the name through Common.RemoveFileExt; the
                                // Ext column does not depend on this option.
                                if ((this.listOptions & TreeListOptions.NoFileExension) == TreeListOptions.NoFileExension)
                                {
                                    this.listFile.Write(Common.RemoveFileExt(item.Name));
                                }
                                else
                                {
                                    this.listFile.Write(item.Name);
                                }
                            }
                            else
                            {
                                // Unindented rows start with the folder path when the Folder
                                // column is chosen, matching the Folder heading the header gets in
                                // that case.
                                if (this.listColumns.IndexOf(TreeListColumn.Folder) >= 0)
                                {
                                    if ((this.listOptions & TreeListOptions.RelativePaths) == TreeListOptions.RelativePaths)
                                    {
                                        this.listFile.Write(path.Substring(this.rootSource.Length));
                                    }
                                    else
                                    {
                                        this.listFile.Write(path);
                                    }
                                    c++;
                                }
                                if (c > 0)
                                    this.listFile.Write('\t');
                                if ((this.listOptions & TreeListOptions.NoFileExension) == TreeListOptions.NoFileExension)
                                {
                                    this.listFile.Write(Common.RemoveFileExt(item.Name));
                                }
                                else
                                {
                                    this.listFile.Write(item.Name);
                                }
                            }
                            // The file name counts as a written column even when no Folder column
                            // came before it.
                            c++;
                            if (this.listColumns.IndexOf(TreeListColumn.Extension) >= 0)
                            {
                                if (c > 0)
                                    this.listFile.Write('\t');
                                c++;
                                // Ext is the extension without its dot, in upper case. Example:
                                // photo.jpeg gives JPEG, and a name with no extension leaves the
                                // column empty.
                                ext = System.IO.Path.GetExtension(item.Name);
                                if (ext.Length > 0)
                                {
                                    ext = ext.Substring(1).ToUpper();
                                }
                                this.listFile.Write(ext);
                            }
                            if (this.listColumns.IndexOf(TreeListColumn.Size) >= 0)
                            {
                                if (c > 0)
                                    this.listFile.Write('\t');
                                c++;
                                // Size uses the grouped format, so 1234567 prints as 1,234,567 and
                                // zero as 0.
                                this.listFile.Write(item.Size.ToString("#,###,###,###,##0"));
                            }
                            if (this.listColumns.IndexOf(TreeListColumn.Created) >= 0)
                            {
                                if (c > 0)
                                    this.listFile.Write('\t');
                                c++;
                                if (this.listDate.Length > 0 && this.listTime.Length > 0)
                                {
                                    this.listFile.Write(item.Created.ToString(this.listDate) + " " + item.Created.ToString(this.listTime));
                                }
                                else
                                {
                                    this.listFile.Write(item.Created.ToString(this.listDate));
                                }
                            }
                            if (this.listColumns.IndexOf(TreeListColumn.Accessed) >= 0)
                            {
                                if (c > 0)
                                    this.listFile.Write('\t');
                                c++;
                                if (this.listDate.Length > 0 && this.listTime.Length > 0)
                                {
                                    this.listFile.Write(item.Accessed.ToString(this.listDate) + " " + item.Accessed.ToString(this.listTime));
                                }
                                else
                                {
                                    this.listFile.Write(item.Accessed.ToString(this.listDate));
                                }
                            }
                            if (this.listColumns.IndexOf(TreeListColumn.Modified) >= 0)
                            {
                                if (c > 0)
                                    this.listFile.Write('\t');
                                c++;
                                if (this.listDate.Length > 0 && this.listTime.Length > 0)
                                {
                                    this.listFile.Write(item.Modified.ToString(this.listDate) + " " + item.Modified.ToString(this.listTime));
                                }
                                else
                                {
                                    this.listFile.Write(item.Modified.ToString(this.listDate));
                                }
                            }
                            if (this.listColumns.IndexOf(TreeListColumn.Attributes) >= 0)
                            {
                                if (c > 0)
                                    this.listFile.Write('\t');
                                c++;
                                if ((item.Attributes & FileAttributes.System) == FileAttributes.System)
                                {
                                    this.listFile.Write('S');
                                }
                                if ((item.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                                {
                                    this.listFile.Write('H');
                                }
                                if ((item.Attributes & FileAttributes.Archive) == FileAttributes.Archive)
                                {
                                    this.listFile.Write('A');
                                }
                                if ((item.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                                {
                                    this.listFile.Write('R');
                                }
                            }
                            if (this.listColumns.IndexOf(TreeListColumn.CRC) >= 0)
                            {
                                if (c > 0)
                                    this.listFile.Write('\t');
                                c++;
                                // The CRC is printed as eight upper-case hex digits, padded with
                                // zeros.
                                this.listFile.Write(item.CRC.ToString("X8"));
                            }
                            this.listFile.WriteLine();
                        }
                        // Totals include every file that passed the filters, whether or not a row
                        // was written for it.
                        this.totalBytes += item.Size;
                        this.processedBytes += item.Size;
                        this.totalFiles++;
                        this.processedFiles++;
                    }
                }
                // Scans send one progress event per folder, after its files have been counted.
                this.DispatchProgressEvent();

                // Each folder's block ends with a blank line, followed by its subtotals when
                // ShowSubTotals is set.
                if (this.listMode && !this.depthScan)
                {
                    this.listFile.WriteLine();
                    if ((this.listOptions & TreeListOptions.ShowSubTotals) == TreeListOptions.ShowSubTotals)
                    {
                        if ((this.listOptions & TreeListOptions.Indent) == TreeListOptions.Indent)
                        {
                            for (int i = 0; i < this.depth; i++)
                                this.listFile.Write('\t');
                        }
                        if ((this.listOptions & TreeListOptions.RelativePaths) == TreeListOptions.RelativePaths)
                        {
                            // The root folder is labelled as the root path; other folders show
                            // their full path or their path relative to the root.
                            if (Common.PathsEqual(path, this.rootSource))
                            {
                                this.listFile.WriteLine("Totals for Root Path");
                            }
                            else
                            {
                                this.listFile.WriteLine("Totals for: " + path.Substring(this.rootSource.Length));
                            }
                        }
                        else
                        {
                            if (Common.PathsEqual(path, this.rootSource))
                            {
                                this.listFile.WriteLine("Totals for Root Path");
                            }
                            else
                            {
                                this.listFile.WriteLine("Totals for: " + path);
                            }
                        }
                        if ((this.listOptions & TreeListOptions.Indent) == TreeListOptions.Indent)
                        {
                            for (int i = 0; i < this.depth; i++)
                                this.listFile.Write('\t');
                        }
                        // Subtotals come from the counts of this folder's DirHelper, which loaded
                        // only this folder, so the contents of its subfolders are not included.
                        this.listFile.WriteLine("Folders: " + (d.TotalFolders).ToString("#,###,###,###,##0")
                                                + " - Files: " + (d.TotalFiles).ToString("#,###,###,###,##0")
                                                + " - Bytes: " + (d.TotalBytes).ToString("#,###,###,###,##0"));
                        this.listFile.WriteLine();
                    }
                }
            }
            catch (Exception e)
            {
                // Only the first error is kept; stopProcess makes each caller up the recursion
                // stop its loops.
                if (this.errorMessage.Length == 0)
                {
                    this.errorMessage = e.Message;
                }
                this.stopProcess = true;
            }
        }

        /// <summary>
        /// Counts the tree like SubFolderScan and raises a NewFile event for each file, with no
        /// listing, no depth pass and no CRC work.
        /// </summary>
        private void SubFolderScanDetailed(string path, int level, string parent)
        {
            this.currentSource = path;
            this.currentTarget = string.Empty;
            ResponseAction action = this.DispatchFolderStartEvent(path);
            if (this.stopProcess)
                return;
            if (action == ResponseAction.Skip)
                return;

            try
            {
                DirHelper.DirectoryItem item;
                DirHelper d = new DirHelper();
                d.DirHelperEvent += new DirHelper.DirHelperEventDelegate(DirHelperEvent);
                d.PathName = path;
                d.SetAttrFilter(this.hidden, this.system, this.readOnly, this.archive);
                d.SetDateFilter(this.dateFilter, this.minDate, this.maxDate);
                d.MinSize = this.minSize;
                d.MaxSize = this.maxSize;
                d.SetFilter(this.filters);

                // false: CRCs are not computed here.
                if (!d.LoadDirectory(false, treeFileName))
                {
                    if (this.dontStopErrors)
                    {
                        this.errorPaths.Add(path + ": " + d.ErrorMessage);
                        if ((this.maxErrors != 0) && ((this.errorFiles.Count + this.errorPaths.Count) >= this.maxErrors))
                        {
                            throw new Exception("Too many errors: " + this.maxErrors.ToString("#,###,###,##0"));
                        }
                    }
                    else
                    {
                        this.errorObject = path;
                        throw new Exception(d.ErrorMessage);
                    }
                }
                item = new DirHelper.DirectoryItem();
                for (int i = 0; i < d.TotalEntries; i++)
                {
                    if (this.stopProcess)
                    {
                        break;
                    }
                    d.GetDirectoryItem(i, ref item);
                    if (item.Folder)
                    {
                        if (this.subFolders)
                        {
                            SubFolderScanDetailed(System.IO.Path.Combine(path, item.Name), level + 1, item.Name);
                        }
                        this.totalFolders++;
                        this.processedFolders++;
                    }
                }
                this.currentSource = path;
                this.currentTarget = string.Empty;
                for (int i = 0; i < d.TotalEntries; i++)
                {
                    if (this.stopProcess)
                    {
                        break;
                    }
                    d.GetDirectoryItem(i, ref item);
                    if (!item.Folder)
                    {
                        // Each file is reported with its full path and listed size before it is
                        // added to the totals. The returned action is not used, though a Cancel
                        // still stops the walk through stopProcess.
                        this.DispatchFileStartEvent(System.IO.Path.Combine(path, item.Name), item.Size);
                        this.totalBytes += item.Size;
                        this.processedBytes += item.Size;
                        this.totalFiles++;
                        this.processedFiles++;
                    }
                }
                this.DispatchProgressEvent();
            }
            catch (Exception e)
            {
                if (this.errorMessage.Length == 0)
                {
                    this.errorMessage = e.Message;
                }
                this.stopProcess = true;
            }
        }

        /// <summary>
        /// Deletes the files of a folder and, recursively, of its subfolders. A folder itself is
        /// removed by its parent's call, and only when no filter is set, so the root folder always
        /// stays.
        /// </summary>
        private void SubFolderDelete(string source, int level)
        {
            this.currentSource = source;
            this.currentTarget = string.Empty;
            // The folder event is sent before the stop check; a handler that clears Delete or
            // answers Skip leaves the folder and everything under it alone.
            ResponseAction action = this.DispatchDeleteEvent(source, false);
            if (action == ResponseAction.Skip)
                return;
            if (this.stopProcess)
                return;

            try
            {
                string f;

                DirHelper d = new DirHelper(source, this.filters);
                d.SetAttrFilter(this.hidden, this.system, this.readOnly, this.archive);
                d.SetDateFilter(this.dateFilter, this.minDate, this.maxDate);
                d.MinSize = this.minSize;
                d.MaxSize = this.maxSize;
                d.SetFilter(this.filters);

                // With errors non-fatal, an unreadable folder is recorded and left in place;
                // otherwise the exception ends the run.
                if (!d.LoadDirectory())
                {
                    if (this.dontStopErrors)
                    {
                        this.errorPaths.Add(d.PathName + ": " + d.ErrorMessage);
                        if ((this.maxErrors != 0) && ((this.errorFiles.Count + this.errorPaths.Count) >= this.maxErrors))
                        {
                            throw new Exception("Too many errors: " + this.maxErrors.ToString("#,###,###,##0"));
                        }
                        return;
                    }
                    else
                    {
                        throw new Exception(d.ErrorMessage);
                    }
                }
                DirHelper.DirectoryItem item	= new DirHelper.DirectoryItem();
                // Subfolders are emptied first, so when no filter is set each one is already empty
                // by the time RemoveFolder tries it.
                if (this.subFolders && (d.TotalFolders > 0))
                {
                    for (int i = 0; i < d.TotalEntries; i++)
                    {
                        d.GetDirectoryItem(i, ref item);
                        if (item.Folder)
                        {

                            f						= System.IO.Path.Combine(source, item.Name);
                            SubFolderDelete(f, level + 1);
                            // With a filter, entries that did not match may remain, so folders are
                            // kept in place.
                            if (this.noFileFilter && this.noFolderFilter)
                            {
                                if (!RemoveFolder(f, item.Attributes))
                                {
                                    this.errorPaths.Add(f + ": Unable to delete.");
                                }
                            }
                            // Counted and reported whether or not the folder was removed.
                            this.processedFolders++;
                            this.DispatchProgressEvent();
                            if (this.stopProcess)
                                break;
                        }
                    }
                }
                if (d.TotalFiles > 0)
                {
                    for (int i = 0; i < d.TotalEntries; i++)
                    {
                        d.GetDirectoryItem(i, ref item);
                        if (!item.Folder)
                        {
                            // The handler is asked for each file. The processed counts and
                            // progress are updated before the delete, so skipped files are counted
                            // too.
                            action					= this.DispatchDeleteEvent(System.IO.Path.Combine(source, item.Name), true);
                            this.processedFiles++;
                            this.processedBytes		+= item.Size;
                            this.DispatchProgressEvent();
                            if (this.stopProcess)
                                break;
                            if (action != ResponseAction.Skip)
                            {
                                f						= System.IO.Path.Combine(source, item.Name);
                                // A failed delete follows the usual rule: under DontStopErrors it
                                // is recorded and the walk continues up to maxErrors; otherwise
                                // the run ends with errorObject naming the file.
                                if (!RemoveFile(f, item.Attributes))
                                {
                                    if ( this.dontStopErrors )
                                    {
                                        this.errorFiles.Add(f + ": Unable to delete.");
                                        if ((this.maxErrors != 0) && ((this.errorFiles.Count + this.errorPaths.Count) >= this.maxErrors))
                                        {
                                            throw new Exception("Too many errors: " + this.maxErrors.ToString("#,###,###,##0"));
                                        }
                                    }
                                    else
                                    {
                                        this.errorObject		= f;
                                        throw new Exception("Unable to remove the file.");
                                    }
                                }
                            }
                        }

                    }
                }
            }
            catch (Exception e)
            {
                if (this.errorMessage.Length == 0)
                {
                    this.errorMessage = e.Message;
                }
                this.stopProcess = true;
            }
        }

		/// <summary>
		/// Copies the matching subfolders of a folder, then its files, into target. It returns true
		/// when the walk was not stopped, and the caller uses that to decide whether a moved
		/// subfolder can be removed.
		/// </summary>
		private bool SubFolderCopy(string source, string target, int level)
		{
            string sourceItem, targetItem;
            this.currentSource = source;
            this.currentTarget = target;
			// Refuses to copy a folder onto itself, and refuses to enter the run's own target when
			// it lies inside the source. Example: copying C:\a to C:\a\b skips C:\a\b when the
			// walk reaches it, so copied files are not copied again.
			if (Common.PathsEqual(source, target))
                return false;
            if (Common.PathsEqual(this.rootTarget, source))
            {
                return false;
            }
            // Skip leaves the folder and its subtree uncopied, and the false return keeps a move
            // from removing it.
            ResponseAction action = this.DispatchFolderStartEvent(source);
			if (this.stopProcess)
				return false;
			if (action == ResponseAction.Skip)
				return false;
			try 
			{
                // Only subfolder targets are created here; at level 0 the target given to TreeCopy
                // or TreeMove is used as it is.
                if (level > 0 && !System.IO.Directory.Exists(target))
                {
                    System.IO.Directory.CreateDirectory(target);
                }
                DirHelper.DirectoryItem item = new DirHelper.DirectoryItem();
                DirHelper d = new DirHelper(source, this.filters);
                d.SetAttrFilter(this.hidden, this.system, this.readOnly, this.archive);
                d.SetDateFilter(this.dateFilter, this.minDate, this.maxDate);
                d.MinSize = this.minSize;
                d.MaxSize = this.maxSize;
                d.SetFilter(this.filters);

                if (!d.LoadDirectory())
                {
                    // With errors non-fatal, the folder is recorded and false is returned, so a
                    // move keeps this source folder.
                    if (this.dontStopErrors)
                    {
                        this.errorPaths.Add(source + ": " + d.ErrorMessage);
                        if ((this.maxErrors != 0) && ((this.errorFiles.Count + this.errorPaths.Count) >= this.maxErrors))
                        {
                            throw new Exception("Too many errors: " + this.maxErrors.ToString("#,###,###,##0"));
                        }
                        return false;
                    }
                    else
                    {
                        this.errorObject = source + ": " + d.ErrorMessage;
                        throw new Exception(d.ErrorMessage);
                    }
                }
                for (int i = 0; i < d.TotalEntries; i++)
                {
                    d.GetDirectoryItem(i, ref item);
                    if (this.subFolders && item.Folder)
                    {
                        // copy the sub paths
                        sourceItem = System.IO.Path.Combine(source, item.Name);
                        targetItem = System.IO.Path.Combine(target, item.Name);
                        // Paths that differ only in case are skipped, so a folder is never copied
                        // onto itself.
                        if (string.Compare(sourceItem, targetItem, true) != 0)
                        {
                            // by default - it doesn't exist and we can just copy it.
                            action = ResponseAction.Overwrite;
                            // A target folder that does not exist is copied into directly. An
                            // existing one uses the standing answer or asks the handler, and only
                            // Overwrite goes on to copy.
                            if (System.IO.Directory.Exists(targetItem))
                            {
                                if (this.repeatFolders != ResponseAction.None)
                                {   // we know what to do with this one
                                    action = repeatFolders;
                                }
                                else
                                {	// ask about this one
                                    action = this.DispatchFolderExistsEvent(targetItem);
                                }
                            }
                            if (action == ResponseAction.Overwrite)
                            {
                                // After a move copies a subfolder without stopping, the source
                                // subfolder is removed. This happens only when no filter is set,
                                // and never when the subfolder is the run's source or target root.
                                if (this.SubFolderCopy(sourceItem, targetItem, level + 1))
                                {
                                    // all done - see if it's a move...
                                    if (this.moveMode == true
                                        && this.noFileFilter == true
                                        && this.noFolderFilter == true
                                        && Common.PathsEqual(sourceItem, this.rootSource) == false
                                        && Common.PathsEqual(sourceItem, this.rootTarget) == false)
                                    {
                                        // remove the source subfolder
                                        if (!RemoveFolder(sourceItem, item.Attributes))
                                        {
                                            this.errorPaths.Add(sourceItem + ": Can't remove folder.");
                                        }
                                    }
                                }
                                if (this.stopProcess)
                                    break;
                            }
                            // Counted whether the folder was copied or skipped.
                            this.processedFolders++;
                            this.DispatchProgressEvent();
                        }
                        if (this.stopProcess)
                            break;
                    }
                }
                // The end-folder event is sent after the subfolders are done but before this
                // folder's files are copied.
                this.DispatchFolderEndEvent(source);
                if (!this.stopProcess)
                {
                    // copy files
                    for (int i = 0; i < d.TotalEntries; i++)
                    {
                        d.GetDirectoryItem(i, ref item);
                        if (!item.Folder)
                        {
                            sourceItem = System.IO.Path.Combine(source, item.Name);
                            targetItem = System.IO.Path.Combine(target, item.Name);
                            // set the start copy here
                            bool copyIt		= true;
                            // The file-start handler may skip this file; otherwise an existing
                            // target uses the standing answer or the FileExists handler.
                            action			= this.DispatchFileStartEvent(sourceItem, item.Size);
                            if (action != ResponseAction.Skip)
                            {
                                // by default - it doesn't exist and we can just copy it.
                                action = ResponseAction.Overwrite;
                                bool fileExists = System.IO.File.Exists(targetItem);
                                if (fileExists)
                                {
                                    if (this.repeatFiles != ResponseAction.None)
                                    {   // we know what to do with this one
                                        action = repeatFiles;
                                    }
                                    else
                                    {	// ask about this one
                                        action = this.DispatchFileExistsEvent(targetItem);
                                    }
                                }
                                // Skip sets copyIt to false, Cancel stops the run, and any other
                                // answer keeps the initial true.
                                switch (action)
                                {
                                    case ResponseAction.Skip:
                                        copyIt = false;
                                        break;
                                    case ResponseAction.Cancel:
                                        stopProcess = true;
                                        break;
                                    case ResponseAction.Overwrite:
                                        copyIt = true;
                                        break;
                                }
                                if (this.stopProcess)
                                    break;
                                if (copyIt)
                                {
                                    // An existing target is deleted first, and if that fails while
                                    // errors are fatal, the run ends. Under DontStopErrors the
                                    // copy is still tried, and its own failure is recorded.
                                    if (fileExists && (!RemoveFile(targetItem))
                                        && (dontStopErrors == false))
									{
										this.errorObject = target;
										throw new Exception("Target file " + targetItem + " could not be overwritten.");
                                    }
                                    // Overwrite is forced because the question about the existing
                                    // target was already answered above; the listing item supplies
                                    // size, dates and attributes.
                                    if (!this.FileCopy(sourceItem, targetItem, true, this.keepDates, this.keepAttributes, item))
                                    {
                                        if (this.dontStopErrors)
                                        {
                                            this.errorFiles.Add(sourceItem + ": Unable to copy.");
                                            // The failure is kept in the list, not in the message
                                            // that the next FileCopy would clear anyway.
                                            this.errorMessage = string.Empty;
                                            if ((this.maxErrors != 0) && ((this.errorFiles.Count + this.errorPaths.Count) >= this.maxErrors))
                                            {
                                                throw new Exception("Too many errors: " + this.maxErrors.ToString("#,###,###,##0"));
                                            }
                                        }
                                        else
                                        {
                                            this.errorObject = sourceItem;
                                            this.stopProcess = true;
                                            // break out of the loop - we have an error
                                            break;
                                        }
                                    }
                                    else if (this.moveMode && !RemoveFile(sourceItem, item.Attributes))
                                    {
                                        // In a move, the source file is deleted only after a
                                        // successful copy; a failed delete is recorded but does
                                        // not stop the walk.
                                        this.errorFiles.Add(sourceItem + ": Can't remove file.");
                                    }
                                }
                            }
                            // A cancel raised inside FileCopy ends the file loop here, before this
                            // file is counted.
                            if (this.stopProcess)
                                break;
                            this.processedFiles++;
                            this.processedBytes += item.Size;
                            this.DispatchProgressEvent();
                        }
                    }
                }
			}
			catch (Exception e)
			{
				if (this.errorMessage.Length == 0)
					this.errorMessage = e.Message;
                this.stopProcess = true;
			}
            // Folder dates and attributes are copied after the files are written, because adding
            // files to the target folder would change its times; the root target keeps its own.
            if (level > 0 && this.stopProcess == false)
            {
                if (this.keepDates == true)
                {
                    System.DateTime createDt		= System.IO.Directory.GetCreationTime(source);
                    System.DateTime accessDt		= System.IO.Directory.GetLastAccessTime(source);
                    System.DateTime writeDt			= System.IO.Directory.GetLastWriteTime(source);
                    System.IO.Directory.SetCreationTime(target, createDt);
                    System.IO.Directory.SetLastAccessTime(target, accessDt);
                    System.IO.Directory.SetLastWriteTime(target, writeDt);
                }
                if (this.keepAttributes == true)
                {
                    System.IO.File.SetAttributes(target, System.IO.File.GetAttributes(source));
                }
            }
            return this.stopProcess == false;
		}

        /// <summary>
        /// Adds the matching files of a folder to the archive under the folder path target, after
        /// walking its subfolders. Existing entries are never asked about, and no source is
        /// removed.
        /// </summary>
        private void ZipFolderCopy(string source, string target, int level, 
            ZipArchive zip, DiskFile zipFile)
        {
            // Checked first, so sibling folders after a stop are not even announced.
            if (this.stopProcess)
                return;
            
            string sourceItem, targetItem;
            this.currentSource = source;
            this.currentTarget = target;
            ResponseAction action = this.DispatchFolderStartEvent(source);
            if (this.stopProcess)
                return;
            if (action == ResponseAction.Skip)
                return;

            try
            {
                DirHelper.DirectoryItem item = new DirHelper.DirectoryItem();
                DirHelper d = new DirHelper(source, this.filters);
                d.SetAttrFilter(this.hidden, this.system, this.readOnly, this.archive);
                d.SetDateFilter(this.dateFilter, this.minDate, this.maxDate);
                d.MinSize = this.minSize;
                d.MaxSize = this.maxSize;
                d.SetFilter(this.filters);

                if (!d.LoadDirectory())
                {
                    if (this.dontStopErrors)
                    {
                        this.errorPaths.Add(source + ": " + d.ErrorMessage);
                        if ((this.maxErrors != 0) && ((this.errorFiles.Count + this.errorPaths.Count) >= this.maxErrors))
                        {
                            throw new Exception("Too many errors: " + this.maxErrors.ToString("#,###,###,##0"));
                        }
                        return;
                    }
                    else
                    {
                        this.errorObject = source + ": " + d.ErrorMessage;
                        throw new Exception(d.ErrorMessage);
                    }
                }
                for (int i = 0; i < d.TotalEntries; i++)
                {
                    d.GetDirectoryItem(i, ref item);
                    if (this.subFolders && item.Folder)
                    {
                        // copy the sub paths
                        sourceItem = System.IO.Path.Combine(source, item.Name);
                        // Archive paths are built with the platform separator, and the root's
                        // subfolders use their bare names. Example on Windows: an empty target and
                        // a folder docs give docs, then docs\img one level down.
                        if (target.Length == 0)
                        {
                            targetItem = item.Name;
                        }
                        else
                        {
                            targetItem = target + System.IO.Path.DirectorySeparatorChar + item.Name;
                        }
                        this.ZipFolderCopy(sourceItem, targetItem, level + 1, zip, zipFile);
                        this.processedFolders++;
                        this.DispatchProgressEvent();
                        if (this.stopProcess)
                            break;
                    }
                }
                this.DispatchFolderEndEvent(source);
                if (this.stopProcess == false)
                {
                    // add files to the zip
                    ZippedFolder zf = null;
                    // Files at the archive root go straight into zip; files of subfolders go
                    // through a ZippedFolder for target inside zipFile.
                    if (target.Length > 0)
                    {
                        zf = new ZippedFolder(zipFile, target);
                    }
                    for (int i = 0; i < d.TotalEntries; i++)
                    {
                        d.GetDirectoryItem(i, ref item);
                        if (!item.Folder)
                        {
                            sourceItem = System.IO.Path.Combine(source, item.Name);
                            // processedFiles counts every file, including skipped ones, before the
                            // handler is asked.
                            this.processedFiles++;
                            // set the start copy here
                            action = this.DispatchFileStartEvent(sourceItem, item.Size);
                            if (action != ResponseAction.Skip)
                            {
                                DiskFile df = new DiskFile(sourceItem);
                                if (target.Length > 0)
                                {
                                    // The true argument lets an existing entry of the same name be
                                    // replaced.
                                    df.CopyTo(zf, true);
                                }
                                else
                                {
                                    df.CopyTo(zip, true);
                                }
                            }
                            this.processedBytes += item.Size;
                            this.DispatchProgressEvent();
                            if (this.stopProcess)
                                break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (this.errorMessage.Length == 0)
                    this.errorMessage = e.Message;
                this.stopProcess = true;
            }
        }
        #endregion

        #region Support Methods
        /// <summary>
        /// Copies the four pattern strings into this object's own FilterList and notes which kinds
        /// are empty. Example: ExcludeFiles set to *.tmp alone makes noFileFilter false, so moves
        /// and deletes stop removing folders.
        /// </summary>
        private void SetFilter(FilterList filter)
		{
            this.filters.ExcludeFiles = filter.ExcludeFiles;
			this.filters.ExcludeFolders = filter.ExcludeFolders;
            this.filters.IncludeFiles = filter.IncludeFiles;
            this.filters.IncludeFolders = filter.IncludeFolders;
            this.noFileFilter = (string.IsNullOrEmpty(this.filters.ExcludeFiles) && string.IsNullOrEmpty(this.filters.IncludeFiles));
            this.noFolderFilter = (string.IsNullOrEmpty(this.filters.ExcludeFolders) && string.IsNullOrEmpty(this.filters.IncludeFolders));
		}

		/// <summary>
		/// Builds a name that does not exist in path by adding a five-digit sequence, before the
		/// name with preSequence or after it otherwise, and advances the sequence on each try.
		/// Example: file a.txt, sequence 7 and no preSequence give a.txt_00007 and leave the
		/// sequence at 8.
		/// </summary>
		private string AutoRename(string file, string path)
		{
			bool ok						= false;
			while (!ok)
			{
				if (this.preSequence)
				{
                    this.autoBuffer.Length = 0;
                    this.autoBuffer.Append(this.autoSequence.ToString("D5"));
                    this.autoBuffer.Append('_');
                    this.autoBuffer.Append(file);
				}
				else
				{
                    this.autoBuffer.Length = 0;
                    this.autoBuffer.Append(file);
                    this.autoBuffer.Append('_');
                    this.autoBuffer.Append(this.autoSequence.ToString("D5"));
				}
				this.autoSequence++;
				// The sequence wraps from 99999 to 1, so five digits are always enough.
				if (this.autoSequence == 100000)
					this.autoSequence = 1;
                if (System.IO.File.Exists(System.IO.Path.Combine(path, this.autoBuffer.ToString())) == false)
					ok					= true;
			}
			return this.autoBuffer.ToString();
        }
        #endregion

        #region Internal Events
        /// <summary>
        /// Forwards DirHelper's CRC progress as a CRCFile event with the byte count in Size, so a
        /// handler can cancel a long CRC pass.
        /// </summary>
        protected void DirHelperEvent(DirHelperEventArgs eventArgs)
        {
            if (this.TreeHelperEvent != null)
            {
                TreeHelperEventArgs a = new TreeHelperEventArgs();
                a.Action = ResponseAction.None;
                a.EventType = TreeHelperEventType.CRCFile;
                a.FileName = eventArgs.FileName;
                a.Name = eventArgs.FileName;
                a.Action = ResponseAction.None;
                a.Size = eventArgs.ByteCount;
                a.SourcePath = this.currentSource;
                a.TargetPath = this.currentTarget;
                this.TreeHelperEvent(a);
                if (a.Action == ResponseAction.Cancel)
                {
                    this.stopProcess = true;
                    this.userCancel = true;
                }
            }
        }

        /// <summary>
        /// Announces a folder. A root such as C:\ has no file-name part, so the full path is used
        /// as Name instead.
        /// </summary>
        private ResponseAction DispatchFolderStartEvent(string folder)
		{
            if (this.TreeHelperEvent != null)
			{
                TreeHelperEventArgs a		= new TreeHelperEventArgs();
                a.Scanning                  = this.scanning;
                a.EventType					= TreeHelperEventType.NewFolder;
				a.FolderName				= folder;
				a.Name						= System.IO.Path.GetFileName(folder);
				if (a.Name.Length == 0)
					a.Name					= folder;
				a.Action					= ResponseAction.None;
				a.SourcePath				= this.currentSource;
				a.TargetPath				= this.currentTarget;
				this.TreeHelperEvent(a);
				if (a.Action == ResponseAction.Cancel)
				{
					this.stopProcess		= true;
					this.userCancel			= true;
				}
				// Without a handler the answer is None, which walkers treat as go ahead.
				return a.Action;
			}
			return ResponseAction.None;
		}
        /// <summary>
        /// Asks about deleting one file or folder. A handler can answer Skip or Cancel, or clear
        /// Delete, which is turned into Skip.
        /// </summary>
        private ResponseAction DispatchDeleteEvent(string folderFile, bool file)
        {
            if (this.TreeHelperEvent != null)
            {
                TreeHelperEventArgs a = new TreeHelperEventArgs();
                if (file)
                {
                    a.FileName = folderFile;
                    a.EventType = TreeHelperEventType.OnFileDelete;
                }
                else
                {
                    a.FolderName = folderFile;
                    a.EventType = TreeHelperEventType.OnFolderDelete;
                }
                a.Scanning = this.scanning;
                a.Delete = true;
                a.SourcePath = this.currentSource;
                a.TargetPath = this.currentTarget;
                a.Action = ResponseAction.None;
                this.TreeHelperEvent(a);
                if (a.Action == ResponseAction.Cancel)
				{
					this.stopProcess		 = true;
					this.userCancel			 = true;
				}
				else if (a.Delete == false)
				{
					a.Action				 = ResponseAction.Skip;
				}
				return a.Action;
			}
			return ResponseAction.None;
        }

 		/// <summary>
 		/// Sent after a folder's subfolders are done. A Cancel stops the walk, though callers
 		/// ignore the returned action.
 		/// </summary>
 		private ResponseAction DispatchFolderEndEvent(string folder)
		{
			if (this.TreeHelperEvent != null)
			{
				TreeHelperEventArgs a		= new TreeHelperEventArgs();
                a.Scanning                  = this.scanning;
                a.EventType					= TreeHelperEventType.EndFolder;
				a.FolderName				= folder;
				a.Name						= System.IO.Path.GetFileName(folder);
				if (a.Name.Length == 0)
					a.Name					= folder;
				a.Action					= ResponseAction.None;
				a.SourcePath				= this.currentSource;
				a.TargetPath				= this.currentTarget;
				this.TreeHelperEvent(a);
				if (a.Action == ResponseAction.Cancel)
				{
					this.stopProcess		= true;
					this.userCancel			= true;
				}
				return a.Action;
			}
			return ResponseAction.None;
		}

		/// <summary>
		/// Announces a file with its listed size; Skip avoids copying or zipping it, and Cancel
		/// stops the run.
		/// </summary>
		private ResponseAction DispatchFileStartEvent(string file, long size)
		{
			if (this.TreeHelperEvent != null)
			{
				TreeHelperEventArgs a		= new TreeHelperEventArgs();
				a.Action					= ResponseAction.None;
				a.EventType					= TreeHelperEventType.NewFile;
				a.FileName					= file;
				a.Name						= System.IO.Path.GetFileName(file);
				a.Action					= ResponseAction.None;
				a.Size						= size;
				a.SourcePath				= this.currentSource;
				a.TargetPath				= this.currentTarget;
                a.Scanning                  = this.scanning;
				this.TreeHelperEvent(a);
				if (a.Action == ResponseAction.Cancel)
				{
					this.stopProcess		= true;
					this.userCancel			= true;
				}
				return a.Action;
			}
			return ResponseAction.None;
		}

		/// <summary>
		/// Sent after each chunk FileCopy writes. ProcessedFileBytes is this file's progress, and
		/// the other counts are the run totals from before this file.
		/// </summary>
		private ResponseAction DispatchFileProgressEvent(string file, long bytesCopied)
		{
			if (this.TreeHelperEvent != null)
			{
				TreeHelperEventArgs a		= new TreeHelperEventArgs();
				a.Action					= ResponseAction.None;
				a.EventType					= TreeHelperEventType.FileProgression;
                a.Scanning                  = this.scanning;
				a.FileName					= file;
				a.Name						= System.IO.Path.GetFileName(file);
				a.ProcessedBytes			= this.processedBytes;
				a.ProcessedFiles			= this.processedFiles;
				a.ProcessedFolders			= this.processedFolders;
				a.ProcessedFileBytes		= bytesCopied;
				a.SourcePath				= this.currentSource;
				a.TargetPath				= this.currentTarget;
				this.TreeHelperEvent(a);
				if (a.Action == ResponseAction.Cancel)
				{
					this.stopProcess		= true;
					this.userCancel			= true;
				}
				return a.Action;
			}
			return ResponseAction.None;
		}

		/// <summary>
		/// Reports run-wide counts. The copy, move, delete and zip walks call it after files and
		/// folders, and scans call it once per folder.
		/// </summary>
		private ResponseAction DispatchProgressEvent()
		{
			if (this.TreeHelperEvent != null)
			{
				TreeHelperEventArgs a		= new TreeHelperEventArgs();
				a.Action					= ResponseAction.None;
                a.Scanning                  = this.scanning;
                a.EventType					= TreeHelperEventType.Progression;
				a.ProcessedBytes			= this.processedBytes;
				a.ProcessedFiles			= this.processedFiles;
				a.ProcessedFolders			= this.processedFolders;
				a.SourcePath				= this.currentSource;
				a.TargetPath				= this.currentTarget;
				this.TreeHelperEvent(a);
				if (a.Action == ResponseAction.Cancel)
				{
					this.stopProcess		= true;
					this.userCancel			= true;
				}
				return a.Action;
			}
			return ResponseAction.None;
		}

		/// <summary>
		/// Asks what to do with an existing target file, offering Overwrite by default, and
		/// RepeatAll makes the answer the standing one for the rest of the run. Without a handler,
		/// existing files are overwritten.
		/// </summary>
		private ResponseAction DispatchFileExistsEvent(string target)
		{
			if (this.TreeHelperEvent != null)
			{
				TreeHelperEventArgs a		= new TreeHelperEventArgs();
				a.EventType					= TreeHelperEventType.FileExists;
				a.FileName					= target;
                a.Scanning                  = this.scanning;
				a.Name						= System.IO.Path.GetFileName(target);
				a.Action					= ResponseAction.Overwrite;
				a.SourcePath				= this.currentSource;
				a.TargetPath				= this.currentTarget;
				this.TreeHelperEvent(a);
				if (a.Action == ResponseAction.Cancel)
				{
					this.stopProcess		= true;
					this.userCancel			= true;
				}
				if (a.RepeatAll)
				{
					this.repeatFiles		= a.Action;
				}
				return a.Action;
			}
			return ResponseAction.Overwrite;
		}

		/// <summary>
		/// Same as DispatchFileExistsEvent, but for target folders; RepeatAll sets repeatFolders.
		/// </summary>
		private ResponseAction DispatchFolderExistsEvent(string target)
		{
			if (this.TreeHelperEvent != null)
			{
				TreeHelperEventArgs a		= new TreeHelperEventArgs();
				a.EventType					= TreeHelperEventType.FolderExists;
				a.FolderName				= target;
                a.Scanning                  = this.scanning;
				a.Name						= System.IO.Path.GetFileName(target);
				if (a.Name.Length == 0)
					a.Name					= target;
				a.Action					= ResponseAction.Overwrite;
				a.SourcePath				= this.currentSource;
				a.TargetPath				= this.currentTarget;
				this.TreeHelperEvent(a);
				if (a.Action == ResponseAction.Cancel)
				{
					this.stopProcess		= true;
					this.userCancel			= true;
				}
				if (a.RepeatAll)
				{
					this.repeatFolders		= a.Action;
				}
				return a.Action;
			}
			return ResponseAction.Overwrite;
		}
        #endregion
        #endregion
    }
}

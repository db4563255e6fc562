/*
 * Walks a folder tree recursively to copy, move, delete, zip, count or list files into a
 * tab-separated text file, with name, attribute, date and size filters applied through DirHelper.
 * Each public Tree* method resets the shared counters, error lists and cancel flags, stores the
 * roots in cSource and cTarget, and then calls a recursive worker that handles the sub-folders of
 * each folder before its files. The workers raise TreeHelperEvent through the Process* methods. A
 * handler's Cancel answer sets OperationCancelled, which the loops check in order to unwind.
 * Errors either stop the run, with the first message kept in cErrorMessage, or, with
 * DontStopErrors, are collected in per-file and per-folder lists up to MaxErrors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Xceed.FileSystem;
using Xceed.Zip;

namespace BririLor
{
	/// <summary>
	/// All run state lives in instance fields shared by the recursive workers, and each Tree*
	/// method resets the error state on entry, so ErrorMessage and the error lists read after a
	/// call describe that call.
	/// </summary>
	public class TreeHelper
	{
		#region Public Declarations

		// Delegate for event handling
		public delegate void TreeHelperEventDelegate(TreeHelperEventArgs eventArgs);

		#endregion // Public Declarations

		#region Private Declarations

		// Constants
		private const int cBufferSizeDefault = 65536;


		// Private members
		private bool Scanning;
		/// <summary>
		/// True only while ToFile is writing a listing; ScanPath writes rows to outSW only then.
		/// </summary>
		private bool cListing;
		/// <summary>
		/// Set by ToFile for the first of its two passes, in which ScanPath only measures folder
		/// depth and writes nothing.
		/// </summary>
		private bool depthScan;
		/// <summary>
		/// Deepest folder level reached in the sizing pass. ScanPath's parameter of the same name
		/// hides it, so there the field is reached as this.indentLevel.
		/// </summary>
		private int indentLevel;
		private string currentSource;
		/// <summary>
		/// Target folder of the entry in progress, empty for scans and deletes; it is copied into
		/// TargetPath of every event.
		/// </summary>
		private string currentTarget;
		/// <summary>
		/// Set by FilterSet: true when both the include and the exclude file patterns are empty.
		/// TreeMove and TreeDelete remove folders only when this and noFolderFilter are both true.
		/// </summary>
		private bool noFileFilter;
		private bool noFolderFilter;
		/// <summary>
		/// Copied into repeatFiles at the start of TreeCopy and TreeMove, so existing files are
		/// overwritten without raising FileExists.
		/// </summary>
		private bool setOverWriteFiles;
		private bool setOverWriteFolders;
		/// <summary>
		/// Standing answer for existing targets. While it is None, each conflict raises FileExists;
		/// otherwise the stored action is used. A handler's RepeatAll answer is also stored here.
		/// </summary>
		private ResponseAction repeatFiles;
		private ResponseAction repeatFolders;
		/// <summary>
		/// Next number used by GetUniqueName; it wraps from 99999 back to 1.
		/// </summary>
		private int cAutoCounter;
		/// <summary>
		/// True puts the sequence number before the name in GetUniqueName, false puts it after.
		/// </summary>
		private bool cPreSequence;
		/// <summary>
		/// Size limits handed to each DirHelper. cMaxSize is not set in the constructor, so it
		/// starts at 0.
		/// </summary>
		private long cMinSize;
		private long cMaxSize;
		/// <summary>
		/// Run totals, reset and filled only by TreeScan and TreeScanDetailed; copy, zip and delete
		/// update the cProcessed counters instead.
		/// </summary>
		private long cTotalBytes;
		private int cTotalFiles;
		private int cTotalFolders;
		/// <summary>
		/// One FilterList reused for every run; FilterSet copies the caller's four patterns into
		/// it.
		/// </summary>
		private Structures.FilterList cFilters;
		/// <summary>
		/// Set only when an event handler answers Cancel. OperationCancelled is also set by errors,
		/// so only this flag turns the result message into "User cancelled".
		/// </summary>
		private bool userCancelled;
		/// <summary>
		/// Stop flag checked by the loops and recursive workers; set by Cancel answers and by
		/// caught exceptions.
		/// </summary>
		private bool OperationCancelled;
		/// <summary>
		/// Attribute switches handed to DirHelper.SetAttrFilter for every folder loaded.
		/// </summary>
		private bool setHiddenFile;
		private bool setSystemFile;
		private bool setReadOnlyFile;
		private bool setArchivedFile;
		/// <summary>
		/// Used by CopyPath both for each file copy and for each created target folder once its
		/// contents are done.
		/// </summary>
		private bool cKeepAttrs;
		private bool cKeepDates;
		/// <summary>
		/// Option flags from ToFile that shape the header, the rows and the totals of the listing.
		/// </summary>
		private TreeListOptions cTreeListOptions;
		/// <summary>
		/// Columns requested by ToFile. Every write in the listing tests membership with IndexOf,
		/// so their order here has no effect on the column order.
		/// </summary>
		private List<TreeListColumn> cColumns;
		/// <summary>
		/// Open only inside ToFile and null otherwise, which keeps TreeScan from writing a header
		/// when called on its own.
		/// </summary>
		private StreamWriter outSW;
		/// <summary>
		/// Formats for the date columns. The time part is added only when both formats are
		/// non-empty.
		/// </summary>
		private string cDateFormat;
		private string cTimeFormat;
		/// <summary>
		/// Listing file name during ToFile, empty otherwise; the scan workers pass it to
		/// DirHelper.LoadDirectory.
		/// </summary>
		private string treeFileName;
		/// <summary>
		/// Date range handed with cDateFilter to each DirHelper.
		/// </summary>
		private DateTime cMinDate;
		private DateTime cMaxDate;
		private Constants.DateFilter cDateFilter;
		private bool cSubFolders;
		/// <summary>
		/// Messages recorded when dontStopErrors lets a run continue. Their count plus that of
		/// cFileErrors is checked against cMaxErrors.
		/// </summary>
		private List<string> cFolderErrors;
		private List<string> cFileErrors;
		/// <summary>
		/// Running progress counters reported by ProcessDone and ProcessFileProgress; reset by
		/// every Tree* method.
		/// </summary>
		private long cProcessedBytes;
		private int cProcessedFiles;
		private int cProcessedFolders;
		/// <summary>
		/// True only for TreeMove; it makes CopyPath delete copied source files and folders.
		/// </summary>
		private bool moveMode;
		/// <summary>
		/// When true, load, copy and delete failures are listed and skipped instead of stopping the
		/// run.
		/// </summary>
		private bool dontStopErrors;
		/// <summary>
		/// First error of a run. The workers' catch blocks set it only while it is still empty, and
		/// every Tree* method returns true exactly when it ends up empty.
		/// </summary>
		private string cErrorMessage;
		/// <summary>
		/// Path of the item in progress when a failure happened; FileCopy updates it before opening
		/// each stream.
		/// </summary>
		private string errorObject;
		/// <summary>
		/// Size of both the copy buffer and the FileStream buffers in FileCopy: 65536 unless
		/// CopyBufferSize sets at least 1024.
		/// </summary>
		private int cBufferSize;
		/// <summary>
		/// Reused by GetUniqueName to build candidate names without a new builder per attempt.
		/// </summary>
		private StringBuilder sb;
		/// <summary>
		/// Roots of the current run, used to build relative paths and to keep CopyPath from copying
		/// the target into itself.
		/// </summary>
		private string cTarget;
		private string cSource;
		/// <summary>
		/// Limit on combined file and folder errors while dontStopErrors is on; 0 skips the check,
		/// so there is no limit.
		/// </summary>
		private int cMaxErrors;

		#endregion // Private Declarations

		#region Event management

		/// <summary>
		/// Backing delegate. The Process* methods call it directly after a null check, so with no
		/// subscriber they return their default action.
		/// </summary>
		protected TreeHelperEventDelegate treeHelperEventDelegate;
		public event TreeHelperEventDelegate TreeHelperEvent
		{
			add
			{
				// Adding and removing under a lock on this instance keeps concurrent subscribers
				// from losing each other's changes to the delegate chain.
				lock(this)
				{
					treeHelperEventDelegate += value;
				} // end lock
			} // end of add
			remove
			{
				lock(this)
				{
					treeHelperEventDelegate -= value;
				} // end lock
			} // end of remove
		}

		/// <summary>
		/// Relays a DirHelper notification as a CRCFile event, mapping its FileName and ByteCount.
		/// ScanPath and ScanPathDetailed subscribe it to each DirHelper they create.
		/// </summary>
		protected void DirHelperEvent(DirHelperEventArgs eventArgs)
		{
			if(treeHelperEventDelegate != null)
			{
				TreeHelperEventArgs args = new TreeHelperEventArgs();
				args.Action = ResponseAction.None;
				args.EventType = TreeHelperEventType.CRCFile;
				args.FileName = eventArgs.FileName;
				args.Name = eventArgs.FileName;
				args.Action = ResponseAction.None;
				args.Size = eventArgs.ByteCount;
				// currentSource holds the folder being read, and it is passed on as
				// SourcePath. The two fields are used the same way in every event below.
				args.SourcePath = currentSource;
				args.TargetPath = currentTarget;
				treeHelperEventDelegate(args);

				// A Cancel answer stops the current run and marks it as user cancelled, as in the
				// Process* methods.
				if(args.Action == ResponseAction.Cancel)
				{
					userCancelled = true;
					OperationCancelled = true;
				}
			}
		}

		#endregion // Event management

		#region Constructor

		/// <summary>
		/// Sets the defaults for a run: all four attribute switches on, dates and attributes kept,
		/// sub-folders included, no date filter, errors stopping the run and a 65536-byte copy
		/// buffer. autoSequence seeds the counter that GetUniqueName uses.
		/// </summary>
		public TreeHelper(int autoSequence, bool preSequence)
		{
			treeFileName = string.Empty;
			depthScan = false;
			cListing = false;
			setOverWriteFiles = false;
			setOverWriteFolders = false;
			setArchivedFile = true;
			sb = new StringBuilder();
			this.cAutoCounter = autoSequence;

			cBufferSize = cBufferSizeDefault;
			cDateFilter = Constants.DateFilter.None;
			dontStopErrors = false;

			// allocate memory on object creation
			cFileErrors = new List<string>();
			cErrorMessage = string.Empty;
			errorObject = string.Empty;
			cFolderErrors = new List<string>();

			cFilters = new Structures.FilterList();

			setHiddenFile = true;
			cKeepAttrs = true;
			cKeepDates = true;
			cMaxDate = Common.NoDate();
			cMinDate = Common.NoDate();
			cMinSize = 0;
			cMaxErrors = 0;
			moveMode = false;
			noFileFilter = true;
			noFolderFilter = true;
			this.cPreSequence = preSequence;
			cProcessedBytes = 0;
			cProcessedFiles = 0;
			cProcessedFolders = 0;
			setReadOnlyFile = true;
			repeatFiles = ResponseAction.None;
			repeatFolders = ResponseAction.None;
			cTarget = string.Empty;
			cSource = string.Empty;
			OperationCancelled = false;
			cSubFolders = true;
			setSystemFile = true;
			cTotalBytes = 0;
			cTotalFiles = 0;
			cTotalFolders = 0;
			userCancelled = false;
		}

		#endregion // Constructor

		#region Properties

		/// <summary>
		/// Reflects only handler Cancel answers, not stops caused by errors; it is reset at the
		/// start of each run.
		/// </summary>
		public bool Cancelled
		{
			get { return userCancelled; }
		}

		/// <summary>
		/// Takes effect at the next TreeCopy or TreeMove, which copies it into repeatFiles.
		/// </summary>
		public bool OverwriteFiles
		{
			get { return setOverWriteFiles; }
			set { setOverWriteFiles = value; }
		}

		public bool OverwriteFolders
		{
			get { return setOverWriteFolders; }
			set	{ setOverWriteFolders = value; }
		}

		public bool DontStopErrors
		{
			get { return dontStopErrors; }
			set { dontStopErrors = value; }
		}

		/// <summary>
		/// Values below 1024 are ignored and keep the previous size; setting 512, for example,
		/// leaves 65536.
		/// </summary>
		public int CopyBufferSize
		{
			get	{ return cBufferSize; }
			set
			{
				if(value >= 1024)
				{
					cBufferSize = value;
				}
			}
		}

		/// <summary>
		/// Only TreeScan and TreeScanDetailed reset and fill the three totals, so after a copy they
		/// still hold the last scan's figures.
		/// </summary>
		public long TotalBytes
		{
			get { return cTotalBytes; }
		}

		public int TotalFiles
		{
			get { return cTotalFiles; }
		}

		public int TotalFolders
		{
			get { return cTotalFolders; }
		}

		public string ErrorMessage
		{
			get { return cErrorMessage; }
		}

		public string ErrorObject
		{
			get { return errorObject; }
		}

		public int AutoSequence
		{
			get { return cAutoCounter; }
			set { cAutoCounter = value; }
		}

		public bool PreSequence
		{
			get { return cPreSequence; }
			set { cPreSequence = value; }
		}

		public bool SubFolders
		{
			get { return cSubFolders; }
			set { cSubFolders = value; }
		}

		public bool KeepAttributes
		{
			get { return cKeepAttrs; }
			set { cKeepAttrs = value; }
		}

		public bool KeepDates
		{
			get { return cKeepDates; }
			set { cKeepDates = value; }
		}

		public long MinSize
		{
			get { return cMinSize; }
			set { cMinSize = value; }
		}

		public long MaxSize
		{
			get { return cMaxSize; }
			set { cMaxSize = value; }
		}

		/// <summary>
		/// Counts file and folder errors together; 0 means no limit.
		/// </summary>
		public int MaxErrors
		{
			get { return cMaxErrors; }
			set { cMaxErrors = value; }
		}

		public int FolderErrors
		{
			get { return cFolderErrors.Count; }
		}

		public int FileErrors
		{
			get { return cFileErrors.Count; }
		}

		/// <summary>
		/// Copies into the caller's list after clearing it, so the caller gets a snapshot, not the
		/// internal list.
		/// </summary>
		public void GetFolderErrors(List<string> errors)
		{
			errors.Clear();
			foreach(string err in cFolderErrors)
			{
				errors.Add(err);
			}
		}

		public void GetFileErrors(List<string> errors)
		{
			errors.Clear();
			foreach(string err in cFileErrors)
			{
				errors.Add(err);
			}
		}
		#endregion // Properties

		#region Public methods

		/// <summary>
		/// Switches are stored here and handed to DirHelper for each folder at the start of its
		/// load.
		/// </summary>
		public void SetAttrFilter(bool hidden, bool system, bool readOnly, bool archive)
		{
			setHiddenFile = hidden;
			setSystemFile = system;
			setReadOnlyFile = readOnly;
			setArchivedFile = archive;
		}

		/// <summary>
		/// Each switch is on when its flag is present; FileAttributes.Hidden |
		/// FileAttributes.ReadOnly, for example, sets hidden and readOnly and clears system and
		/// archive.
		/// </summary>
		public void SetAttrFilter(FileAttributes attr)
		{
			setHiddenFile = (attr & FileAttributes.Hidden) == FileAttributes.Hidden;
			setSystemFile = (attr & FileAttributes.System) == FileAttributes.System;
			setReadOnlyFile = (attr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
			setArchivedFile = (attr & FileAttributes.Archive) == FileAttributes.Archive;
		}

		/// <summary>
		/// Stored and handed to each DirHelper with SetDateFilter; it does not act by itself.
		/// </summary>
		public void SetDateFilter(Constants.DateFilter type, DateTime minDate, DateTime maxDate)
		{
			cDateFilter = type;
			cMinDate = minDate;
			cMaxDate = maxDate;
		}

		/// <summary>
		/// Writes a tab-separated listing of source to fileName by running TreeScan with outSW
		/// open. With the Indent option it first runs a silent sizing pass to find the deepest
		/// level. Returns false with ErrorMessage set on failure, and the stream is closed on every
		/// path.
		/// </summary>
		public bool ToFile(string fileName, string source, Structures.FilterList filters, TreeListOptions options, List<TreeListColumn> columns, string dateFormat, string timeFormat)
		{
			treeFileName = fileName;
			cTreeListOptions = options;
			// The caller's columns are copied, so later changes to its list do not affect the
			// listing.
			if(cColumns == null)
			{
				cColumns = new List<TreeListColumn>();
			}
			else
			{
				cColumns.Clear();
			}
			foreach(TreeListColumn col in columns)
			{
				cColumns.Add(col);
			}
			cDateFormat = dateFormat;
			cTimeFormat = timeFormat;
			cErrorMessage = string.Empty;

			try
			{
				// If the file already exists, delete it first
				if(File.Exists(fileName))
				{
					// make sure it's a writeable file
					if(Common.SafeDelete(fileName) == false)
					{
						throw new Exception("File is in use.");
					}
				}
				// From here on TreeScan and ScanPath write rows straight into this stream while
				// cListing is true.
				outSW = new StreamWriter(fileName, false, System.Text.Encoding.GetEncoding(1252));
				cListing = true;

				bool ok = true;

				// With Indent, file rows are shifted by the deepest folder level, which is only
				// known after a full walk.
				if((options & TreeListOptions.Indent) == TreeListOptions.Indent)
				{
					// This needs to be done so that the folder levels are
					// calculated correctly before the actual list begins.
					depthScan = true;
					// The sizing pass raises indentLevel from zero to the deepest level seen, e.g.
					// 2 for source\a\b.
					indentLevel = 0;
					ok = TreeScan(source, filters, (options & TreeListOptions.SubFolders) == TreeListOptions.SubFolders);
					depthScan = false;
				}

				// The listing pass runs only when the sizing pass succeeded or was not needed.
				if(ok)
				{
					ok = TreeScan(source, filters, (options & TreeListOptions.SubFolders) == TreeListOptions.SubFolders);
				}
				// TreeScan resets the totals on each call, so this line shows the counts of the
				// last pass that ran; it is written even when that pass failed.
				if((options & TreeListOptions.ShowTotals) == TreeListOptions.ShowTotals)
				{
					outSW.WriteLine();
					outSW.WriteLine("Folders: " + cTotalFolders.ToString("#,##0") + "\tFiles: " + cTotalFiles.ToString("#,##0") + "\tBytes: " + cTotalBytes.ToString("#,##0"));
				}
				cListing = false;
				outSW.Close();
				outSW.Dispose();
				outSW = null;
				treeFileName = string.Empty;
				return ok;
			}
			catch(Exception e)
			{
				// The stream is closed and cListing cleared so a later TreeScan on this instance
				// does not write into the listing.
				treeFileName = string.Empty;
				cListing = false;
				if(outSW != null)
				{
					outSW.Close();
					outSW.Dispose();
					outSW = null;
				}
				cErrorMessage = e.Message;
				return false;
			}
		}

		/// <summary>
		/// Copies the tree under source into target, asking through events about existing folders
		/// and files unless the overwrite options preset the answers. Returns false with
		/// ErrorMessage set when the run stopped.
		/// </summary>
		public bool TreeCopy(string source, string target, Structures.FilterList filters, bool subFolders)
		{
			// Options to influence overwrite handling
			repeatFolders = ResponseAction.None;
			// Repeat answers start at None each run, so a RepeatAll answer from an earlier run is
			// not reused.
			repeatFiles = ResponseAction.None;

			if(this.setOverWriteFiles)
			{
				repeatFiles = ResponseAction.Overwrite;
			}

			if(this.setOverWriteFolders)
			{
				repeatFolders = ResponseAction.Overwrite;
			}

			moveMode = false;

			cSubFolders = subFolders;

			cTarget = target;
			cSource = source;
			FilterSet(filters);

			cErrorMessage = string.Empty;
			OperationCancelled = false;
			userCancelled = false;
			cFolderErrors.Clear();
			cFileErrors.Clear();
			cProcessedBytes = 0;
			cProcessedFiles = 0;
			cProcessedFolders = 0;

			// At level 0 CopyPath neither creates target nor stamps its dates and attributes, so
			// the root target is used as it stands.
			CopyPath(source, target, 0);

			// A user cancel replaces whatever error message was recorded.
			if(userCancelled)
			{
				cErrorMessage = "User cancelled";
			}

			if(cErrorMessage.Length == 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Adds the tree under source to zip. target is the folder path inside the archive for the
		/// entries, empty meaning the archive root; zipFile is used to open sub-folders of the
		/// archive. Overwrite options and repeat answers play no part here.
		/// </summary>
		public bool TreeZip(string source, string target, Structures.FilterList filters, bool subFolders, Xceed.Zip.ZipArchive zip, Xceed.FileSystem.DiskFile zipFile)
		{
			moveMode = false;
			cSource = source;
			FilterSet(filters);

			cErrorMessage = string.Empty;
			OperationCancelled = false;
			userCancelled = false;
			cFolderErrors.Clear();
			cFileErrors.Clear();
			cProcessedBytes = 0;
			cProcessedFiles = 0;
			cProcessedFolders = 0;
			cSubFolders = subFolders;

			// The same zip and zipFile objects are passed down the whole recursion, so every
			// folder adds to one archive.
			ZipPath(source, target, 0, zip, zipFile);

			if(userCancelled)
			{
				cErrorMessage = "User cancelled";
			}

			if(cErrorMessage.Length == 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Same as TreeCopy, except that moveMode lets CopyPath delete each copied source
		/// file, and remove copied source sub-folders under the conditions it checks.
		/// </summary>
		public bool TreeMove(string source, string target, Structures.FilterList filter, bool subFolders)
		{
			// Options to influence overwrite handling
			repeatFolders = ResponseAction.None;
			repeatFiles = ResponseAction.None;

			if(this.setOverWriteFiles)
			{
				repeatFiles = ResponseAction.Overwrite;
			}

			if(this.setOverWriteFolders)
			{
				repeatFolders = ResponseAction.Overwrite;
			}

			moveMode = true;

			cSubFolders = subFolders;

			cTarget = target;
			cSource = source;
			FilterSet(filter);

			cErrorMessage = string.Empty;
			OperationCancelled = false;
			userCancelled = false;
			cFolderErrors.Clear();
			cFileErrors.Clear();
			cProcessedBytes = 0;
			cProcessedFiles = 0;
			cProcessedFolders = 0;

			// CopyPath deletes sources only after a successful copy, so files that were skipped or
			// failed stay in place.
			CopyPath(source, target, 0);

			if(userCancelled)
			{
				cErrorMessage = "User cancelled";
			}

			if(cErrorMessage.Length == 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Deletes the matching files under source and, when no name pattern is set, the emptied
		/// sub-folders. The source folder itself is not removed. Returns false with ErrorMessage
		/// set when the run stopped.
		/// </summary>
		public bool TreeDelete(string source, Structures.FilterList filter, bool subFolders)
		{
			cSubFolders = subFolders;

			FilterSet(filter);

			cTarget = string.Empty;
			cSource = source;

			cErrorMessage = string.Empty;
			OperationCancelled = false;
			userCancelled = false;
			cFolderErrors.Clear();
			cFileErrors.Clear();
			cProcessedBytes = 0;
			cProcessedFiles = 0;
			cProcessedFolders = 0;

			// The first OnFolderDelete event is raised for source itself, so a handler can decline
			// the whole run.
			DeletePath(source, 0);

			if(userCancelled)
			{
				cErrorMessage = "User cancelled";
			}

			if(cErrorMessage.Length == 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Counts folders, files and bytes under source and, inside ToFile, writes the header row
		/// and the listing. Called on its own, with outSW null, it only raises events and fills the
		/// totals.
		/// </summary>
		public bool TreeScan(string source, Structures.FilterList filter, bool subFolders)
		{
			Scanning = true;
			cSubFolders = subFolders;

			FilterSet(filter);

			cTarget = string.Empty;
			cSource = source;

			cErrorMessage = string.Empty;
			OperationCancelled = false;
			userCancelled = false;
			cFolderErrors.Clear();
			cFileErrors.Clear();
			cProcessedBytes = 0;
			cProcessedFiles = 0;
			cProcessedFolders = 0;
			cTotalBytes = 0;
			cTotalFiles = 0;
			cTotalFolders = 0;

			// depthScan is true during the sizing pass, so nothing may be written then.
			if(depthScan == false)
			{
				if(outSW != null)
				{
					// ShowPath puts the source path and the current date and time on the first
					// line of each pass that writes.
					if((cTreeListOptions & TreeListOptions.ShowPath) == TreeListOptions.ShowPath)
					{
						outSW.WriteLine(source + "\t" + DateTime.Now.ToLongDateString() + "\t" + DateTime.Now.ToLongTimeString());
						outSW.WriteLine();
					}
				}
			}

			if(depthScan == false)
			{
				if(outSW != null)
				{
					// write items on the fly, so no memory or time gobbling collections used
					if(cColumns.IndexOf(TreeListColumn.File) >= 0)
					{
						// itemCount counts the columns written so far and decides whether a tab
						// must come before the next one; the same scheme is used for every row.
						int itemCount = 0;
						// In indent mode the header is shifted by the deepest level, like the file
						// rows, and has no Folder column because folders get their own heading
						// lines.
						if((cTreeListOptions & TreeListOptions.Indent) == TreeListOptions.Indent)
						{
							int folderLevel;
							for(folderLevel = 0; folderLevel < indentLevel; folderLevel++)
							{
								outSW.Write('\t');
							}
						}
						else if(cColumns.IndexOf(TreeListColumn.Folder) >= 0)
						{
							outSW.Write("Folder");
							itemCount++;
						}

						if(itemCount > 0)
						{
							outSW.Write('\t');
						}

						outSW.Write("File");
						itemCount++;

						if(cColumns.IndexOf(TreeListColumn.Extension) >= 0)
						{
							if(itemCount > 0)
							{
								outSW.Write('\t');
							}
							itemCount++;
							outSW.Write("Ext");
						}
						if(cColumns.IndexOf(TreeListColumn.Size) >= 0)
						{
							if(itemCount > 0)
							{
								outSW.Write('\t');
							}
							itemCount++;
							outSW.Write("Size");
						}
						if(cColumns.IndexOf(TreeListColumn.Created) >= 0)
						{
							if(itemCount > 0)
							{
								outSW.Write('\t');
							}
							itemCount++;
							outSW.Write("Created");
						}
						if(cColumns.IndexOf(TreeListColumn.Accessed) >= 0)
						{
							if(itemCount > 0)
							{
								outSW.Write('\t');
							}
							itemCount++;
							outSW.Write("Accessed");
						}
						if(cColumns.IndexOf(TreeListColumn.Modified) >= 0)
						{
							if(itemCount > 0)
							{
								outSW.Write('\t');
							}
							itemCount++;
							outSW.Write("Modified");
						}
						if(cColumns.IndexOf(TreeListColumn.Attributes) >= 0)
						{
							if(itemCount > 0)
							{
								outSW.Write('\t');
							}
							itemCount++;
							outSW.Write("Attributes");
						}
						if(cColumns.IndexOf(TreeListColumn.CRC) >= 0)
						{
							if(itemCount > 0)
							{
								outSW.Write('\t');
							}
							itemCount++;
							outSW.Write("CRC");
						}
						outSW.WriteLine();
					}
				}
			}

			// Root call at level 0; the recursion does all the counting and writing.
			ScanPath(source, 0, string.Empty);

			if(userCancelled)
			{
				cErrorMessage = "User cancelled";
			}
			// Cleared before returning so events raised by later copies report Scanning as false.
			Scanning = false;
			if(cErrorMessage.Length == 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Walks the tree like TreeScan but raises a NewFile event for every file instead of
		/// writing a listing, which makes it slower on large trees.
		/// </summary>
		public bool TreeScanDetailed(string source, Structures.FilterList filter, bool subFolders)
		{
			Scanning = true;
			cSubFolders = subFolders;

			FilterSet(filter);

			cTarget = string.Empty;
			cSource = source;

			cErrorMessage = string.Empty;
			OperationCancelled = false;
			userCancelled = false;
			cFolderErrors.Clear();
			cFileErrors.Clear();
			cProcessedBytes = 0;
			cProcessedFiles = 0;
			cProcessedFolders = 0;
			cTotalBytes = 0;
			cTotalFiles = 0;
			cTotalFolders = 0;

			// This ScanPath throws all the folder and file info into
			// a super detailed event. It uses alot of time and some memory.
			ScanPathDetailed(source, 0, string.Empty);

			if(userCancelled)
			{
				cErrorMessage = "User cancelled";
			}
			Scanning = false;
			if(cErrorMessage.Length == 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}


		/// <summary>
		/// An empty Name in item makes the full overload read times, attributes and size from the
		/// source file itself.
		/// </summary>
		public bool FileCopy(string source, string target, bool overWrite, bool keepDates, bool keepAttributes)
		{
			DirHelper.DirectoryItem item = new DirHelper.DirectoryItem();
			item.Name = string.Empty;
			return FileCopy(source, target, overWrite, keepDates, keepAttributes, item);
		}

		/// <summary>
		/// Copies one file in blocks of cBufferSize, raising FileProgression after each block, then
		/// optionally restores dates and attributes. Any failure or cancel deletes the partial
		/// target and returns false with ErrorMessage set. It clears cErrorMessage and both cancel
		/// flags on entry, so when CopyPath calls it each file starts with fresh flags.
		/// </summary>
		public bool FileCopy(string source, string target, bool overWrite, bool keepDates, bool keepAttributes, DirHelper.DirectoryItem item)
		{
			cErrorMessage = string.Empty;
			OperationCancelled = false;
			userCancelled = false;
			long fileSize;
			long bytesRead;
			int bytesToRead;
			long bytesRemain;
			int bytesReadActual;

			FileStream fsSrc = null;
			FileStream fsTarget = null;

			// Without overWrite an existing target is left as it is
			if(overWrite == false && File.Exists(target))
			{
				// The existing target is untouched in this case.
				cErrorMessage = "File copy aborted.  The target file already exists.";
				return false;
			}

			try
			{
				// Make sure the target file isn't marked as readonly or whatever
				if(Common.SafeDelete(target) == false)
				{
					// Reported through the catch below as "File copy aborted.  System returned
					// File is in use."
					throw new Exception("File is in use.");
				}

				FileAttributes attr;
				DateTime tModified, tAccessed, tCreated;
				FileInfo fi;
				// A listed item supplies its metadata without another file system query; size from
				// the listing also fixes how many bytes the loop copies.
				if(item.Name.Length > 0)
				{
					tCreated = item.Created;
					tModified = item.Modified;
					tAccessed = item.Accessed;
					attr = item.Attributes;
					fileSize = item.Size;
				}
				else
				{
					fi = new FileInfo(source);
					attr = fi.Attributes;
					tCreated = fi.CreationTime;
					tModified = fi.LastWriteTime;
					tAccessed = fi.LastAccessTime;
					fileSize = fi.Length;
				}

				errorObject = source;
				// FileShare.Read lets other readers open the source during the copy while keeping
				// writers out.
				fsSrc = new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.Read, cBufferSize, FileOptions.SequentialScan);

				errorObject = target;
				// CreateNew makes the open fail if a target appears again after the delete above,
				// instead of writing into it.
				fsTarget = new FileStream(target, FileMode.CreateNew, FileAccess.Write, FileShare.None, cBufferSize, FileOptions.SequentialScan);

				byte[] bytes = new byte[cBufferSize];

				bytesRead = 0;
				// Example: a 150000-byte file with a 65536-byte buffer is read as 65536, 65536 and
				// 18928 bytes. A zero-byte file skips the loop and leaves an empty target.
				while(bytesRead < fileSize)
				{
					if(OperationCancelled)
					{
						break;
					}

					// remaining amount of file... if less than the buffer size
					// adjust the number of bytes to read accordingly
					bytesRemain = fileSize - bytesRead;
					if(bytesRemain > cBufferSize)
					{
						bytesToRead = cBufferSize;
					}
					else
					{
						bytesToRead = (int)bytesRemain;
					}

					// Read from source
					bytesReadActual = fsSrc.Read(bytes, 0, bytesToRead);

					// A short read, such as when the file shrank after it was listed, aborts the
					// copy rather than writing a shorter target.
					if(bytesReadActual != bytesToRead)
					{
						throw new Exception("Source file read error");
					}

					// Write to target
					fsTarget.Write(bytes, 0, bytesToRead);

					// record bytes processed
					bytesRead += bytesToRead;

					// report copy progress
					ProcessFileProgress(target, bytesRead);
				}

				// Both streams are closed before the dates are set, since later writes through
				// them would change the times.
				fsSrc.Close();
				fsSrc.Dispose();
				fsSrc = null;

				fsTarget.Flush();
				fsTarget.Close();
				fsTarget.Dispose();
				fsTarget = null;

				if(keepDates)
				{
					System.IO.File.SetCreationTime(target, tCreated);
					System.IO.File.SetLastAccessTime(target, tAccessed);
					System.IO.File.SetLastWriteTime(target, tModified);
				}

				// Attributes are set last so that a read-only attribute cannot block setting the
				// times above.
				if(keepAttributes)
				{
					System.IO.File.SetAttributes(target, attr);
				}
			}
			catch(Exception E)
			{
				cErrorMessage = "File copy aborted.  System returned " + E.Message;
			}

			// Reached after an exception, when one or both streams are still open.
			if(fsSrc != null)
			{
				fsSrc.Close();
				fsSrc.Dispose();
				fsSrc = null;
			}

			if(fsTarget != null)
			{
				fsTarget.Close();
				fsTarget.Dispose();
				fsTarget = null;
			}

			if(userCancelled)
			{
				cErrorMessage = "User cancelled";
			}

			// Any failure, including a cancel in the middle of the copy, removes the partial
			// target.
			if(cErrorMessage.Length > 0)
			{
				// Make sure we delete the target on the way out
				Common.SafeDelete(target);
				return false;
			}

			return true;
		}

		#endregion // Public methods

		#region Private methods

		/// <summary>
		/// Removes an empty folder using attributes already known from the listing, clearing
		/// ReadOnly and Hidden first. Directory.Delete without the recursive flag throws on a
		/// folder that still has entries, and that ends here as false.
		/// </summary>
		private bool SafeDelete(string folderName, FileAttributes attr)
		{
			bool rtn = true;

			try
			{
				// Remove read-only attribute, then delete directory
				if((attr & (FileAttributes.ReadOnly)) != 0)
				{
					System.IO.File.SetAttributes(folderName, attr & ~FileAttributes.ReadOnly);
				}

				// Remove hidden attribute, then delete folder
				if((attr & FileAttributes.Hidden) != 0)
				{
					// attr still holds ReadOnly here, so this call clears it again with Hidden.
					System.IO.File.SetAttributes(folderName, attr & ~(FileAttributes.Hidden | FileAttributes.ReadOnly));
				}
				Directory.Delete(folderName);
			}
			catch
			{
				// if exception thrown, we attempted to delete a readonly/hidden
				// folder for naught
				rtn = false;
			}
			return rtn;
		}

		/// <summary>
		/// Same as the overload above but reads the attributes itself, so a missing folder also
		/// ends as false.
		/// </summary>
		private bool SafeDelete(string folderName)
		{
			bool rtn = true;

			try
			{
				// Remove read-only attribute, then delete directory
				FileAttributes attr = System.IO.File.GetAttributes(folderName);
				if((attr & (FileAttributes.ReadOnly)) != 0)
				{
					System.IO.File.SetAttributes(folderName, attr & ~FileAttributes.ReadOnly);
				}

				// Remove hidden attribute, then delete folder
				if((attr & FileAttributes.Hidden) != 0)
				{
					System.IO.File.SetAttributes(folderName, attr & ~(FileAttributes.Hidden | FileAttributes.ReadOnly));
				}
				Directory.Delete(folderName);
			}
			catch
			{
				// if exception thrown, we attempted to delete a readonly/hidden
				// folder for naught
				rtn = false;
			}
			return rtn;
		}

		/// <summary>
		/// Deletes a file after clearing ReadOnly and Hidden, reading its attributes first; any
		/// exception along the way becomes false.
		/// </summary>
		private bool SafeDeleteFile(string fileName)
		{
			bool rtn = true;
			try
			{
				// Remove read-only attribute, then delete file
				FileAttributes attr = System.IO.File.GetAttributes(fileName);
				if((attr & FileAttributes.ReadOnly) != 0)
				{
					System.IO.File.SetAttributes(fileName, attr & ~FileAttributes.ReadOnly);
				}

				// Remove hidden attribute, then delete
				if((attr & FileAttributes.Hidden) != 0)
				{
					System.IO.File.SetAttributes(fileName, attr & ~(FileAttributes.Hidden | FileAttributes.ReadOnly));
				}
				File.Delete(fileName);
			}
			catch
			{
				// if exception thrown, we attempted to delete a readonly/hidden
				// file for naught
				rtn = false;
			}
			return rtn;
		}

		/// <summary>
		/// Uses attributes already known from the listing, saving one query per file during move
		/// and delete.
		/// </summary>
		private bool SafeDeleteFile(string fileName, FileAttributes attr)
		{
			bool rtn = true;
			try
			{
				// Remove read-only attribute, then delete file
				if((attr & FileAttributes.ReadOnly) != 0)
				{
					System.IO.File.SetAttributes(fileName, attr & ~FileAttributes.ReadOnly);
				}

				// Remove hidden attribute, then delete
				if((attr & FileAttributes.Hidden) != 0)
				{
					System.IO.File.SetAttributes(fileName, attr & ~(FileAttributes.Hidden | FileAttributes.ReadOnly));
				}
				File.Delete(fileName);
			}
			catch
			{
				// if exception thrown, we attempted to delete a readonly/hidden
				// file for naught
				rtn = false;
			}
			return rtn;
		}

		/// <summary>
		/// Handles one folder for TreeScan: raises NewFolder, loads the entries through a filtered
		/// DirHelper, recurses into sub-folders first and then walks the files, adding them to the
		/// totals and, when listing, writing one row per entry. indentLevel is this folder's depth
		/// below the source root.
		/// </summary>
		private void ScanPath(string sourcePath, int indentLevel, string sourceFolder)
		{
			// During the sizing pass in ToFile (depthScan true) this only records the deepest level
			// reached, so that file rows in the second pass can be indented by that depth.
			if(depthScan && indentLevel > this.indentLevel)
			{
				this.indentLevel = indentLevel;
			}
			// set data evt props here
			currentSource = sourcePath;
			currentTarget = string.Empty;

			// Allow user notification of creation of folder
			ResponseAction resp = ProcessFolder(sourcePath);

			// Check for cancellation
			if(OperationCancelled)
			{
				return;
			}

			// Perform skip if indicated
			if(resp == ResponseAction.Skip)
			{
				// A Skip answer to NewFolder leaves this folder and everything below it out of the
				// counts and the listing.
				return;
			}

			int n;
			bool writeCrc = false;
			// CRCs are requested from DirHelper only when a listing asks for the CRC column, since
			// computing them means reading every file.
			if(cListing)
			{
				writeCrc = cColumns.IndexOf(TreeListColumn.CRC) >= 0;
			}
			try
			{
				string ext;
				// A new DirHelper per folder carries the current filters; its CRC notifications
				// come back through DirHelperEvent.
				DirHelper d = new DirHelper();
				d.DirHelperEvent += new DirHelper.DirHelperEventDelegate(DirHelperEvent);
				d.PathName = sourcePath;
				d.SetAttrFilter(setHiddenFile, setSystemFile, setReadOnlyFile, setArchivedFile);
				d.SetDateFilter(cDateFilter, cMinDate, cMaxDate);
				d.MinSize = cMinSize;
				d.MaxSize = cMaxSize;
				d.SetFilter(cFilters);

				// Get info on this folder
				if(d.LoadDirectory(writeCrc, treeFileName) == false)
				{
					// dontStopErrors true means "don't stop": record the error and carry on
					// with what was loaded.
					if(dontStopErrors)
					{
						// If this option specified by user record the error and continue
						// on with the copy
						cFolderErrors.Add(sourcePath + ".  " + d.ErrorMessage);

						if(cMaxErrors != 0)
						{
							// Example: with MaxErrors 3, two file errors plus this third folder
							// error give 3 >= 3, so the run stops with "Max errors occured (3)."
							if(cFileErrors.Count + cFolderErrors.Count >= cMaxErrors)
							{
								throw new Exception("Max errors occured (" + cMaxErrors.ToString("#,##0") + ").");
							}
						}
					}
					else
					{
						errorObject = sourcePath;
						throw new Exception(d.ErrorMessage);
					}
				}

				int itemCount = 0;
				bool firstFile = true;

				// One DirectoryItem is filled by ref for each index and reused across both passes
				// over the entries.
				DirHelper.DirectoryItem diri = new DirHelper.DirectoryItem();
				// Recursive call to folders
				for(int i = 0; i < d.TotalEntries; i++)
				{
					if(OperationCancelled)
						break;

					d.GetDirectoryItem(i, ref diri);

					// Is this entry a folder entry
					if(diri.Folder)
					{
						// Folder rows are written only in the listing pass, and only when the
						// Folder column is wanted and NoFolderNames is not set.
						if(cListing && depthScan == false)
						{
							if(cColumns.IndexOf(TreeListColumn.Folder) >= 0 && (cTreeListOptions & TreeListOptions.NoFolderNames) == 0)
							{
								itemCount = 0;
								// In indent mode a folder row is just its name, shifted by this
								// folder's own depth.
								if((cTreeListOptions & TreeListOptions.Indent) == TreeListOptions.Indent)
								{
									for(n = 0; n < indentLevel; n++)
									{
										outSW.Write('\t');
									}
									outSW.Write(diri.Name);
								}
								else
								{
									// Relative path vs source specified
									if((cTreeListOptions & TreeListOptions.RelativePaths) == TreeListOptions.RelativePaths)
									{
										// Example: with cSource C:\Data and sourcePath
										// C:\Data\Sub, entry Docs is written as \Sub\Docs.
										outSW.Write(Path.Combine(sourcePath, diri.Name).Substring(cSource.Length));
									}
									else
									{
										outSW.Write(Path.Combine(sourcePath, diri.Name));
									}
									itemCount++;
									// No itemCount increase here: the File column stays empty for
									// folders and only its tab is written.
									if(cColumns.IndexOf(TreeListColumn.File) >= 0)
									{
										outSW.Write('\t');
									}
									if(cColumns.IndexOf(TreeListColumn.Extension) >= 0)
									{
										// The File and Extension columns are left empty for
										// folders, but their tabs keep the columns aligned.
										if(itemCount > 0)
										{
											outSW.Write('\t');
										}
										itemCount++;
									}

									if(cColumns.IndexOf(TreeListColumn.Size) >= 0)
									{
										if(itemCount > 0)
										{
											outSW.Write('\t');
										}
										itemCount++;
										// Folders show this marker in the Size column instead of a
										// byte count.
										outSW.Write("<Folder>");
									}

									if(cColumns.IndexOf(TreeListColumn.Created) >= 0)
									{
										if(itemCount > 0)
										{
											outSW.Write('\t');
										}
										itemCount++;
										// With both formats set the cell is date, a space, then
										// time; otherwise only cDateFormat is used, and an empty
										// format gives the general DateTime format.
										if(cDateFormat.Length > 0 && cTimeFormat.Length > 0)
										{
											outSW.Write(diri.Created.ToString(cDateFormat) + " " + diri.Created.ToString(cTimeFormat));
										}
										else
										{
											outSW.Write(diri.Created.ToString(cDateFormat));
										}
									}

									if(cColumns.IndexOf(TreeListColumn.Accessed) >= 0)
									{
										if(itemCount > 0)
										{
											outSW.Write('\t');
										}
										itemCount++;
										if(cDateFormat.Length > 0 && cTimeFormat.Length > 0)
										{
											outSW.Write(diri.Accessed.ToString(cDateFormat) + " " + diri.Accessed.ToString(cTimeFormat));
										}
										else
										{
											outSW.Write(diri.Accessed.ToString(cDateFormat));
										}
									}

									if(cColumns.IndexOf(TreeListColumn.Modified) >= 0)
									{
										if(itemCount > 0)
										{
											outSW.Write('\t');
										}
										itemCount++;
										if(cDateFormat.Length > 0 && cTimeFormat.Length > 0)
										{
											outSW.Write(diri.Modified.ToString(cDateFormat) + " " + diri.Modified.ToString(cTimeFormat));
										}
										else
										{
											outSW.Write(diri.Modified.ToString(cDateFormat));
										}
									}

									if(cColumns.IndexOf(TreeListColumn.Attributes) >= 0)
									{
										if(itemCount > 0)
										{
											outSW.Write('\t');
										}
										itemCount++;
										// Letters always appear in the order S, H, A, R, each only
										// when its flag is set, so a hidden read-only folder shows
										// HR.
										if((diri.Attributes & FileAttributes.System) == FileAttributes.System)
										{
											outSW.Write('S');
										}
										if((diri.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
										{
											outSW.Write('H');
										}
										if((diri.Attributes & FileAttributes.Archive) == FileAttributes.Archive)
										{
											outSW.Write('A');
										}
										if((diri.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
										{
											outSW.Write('R');
										}
									}
								}
								outSW.WriteLine();
							}
						}
						if(cSubFolders)
						{
							ScanPath(Path.Combine(sourcePath, diri.Name), indentLevel + 1, diri.Name);
						}
						// Counted even when SubFolders is off, so the totals include direct
						// sub-folders that were not entered.
						cTotalFolders += 1;
						cProcessedFolders += 1;
					}
				}

				// Now show the files that in the current folder
				firstFile = true;
				// Child calls overwrite currentSource and currentTarget, so they are restored
				// before this folder's file events.
				currentSource = sourcePath;
				currentTarget = string.Empty;

				for(int i = 0; i < d.TotalEntries; i++)
				{
					if(OperationCancelled)
						break;

					// In the sizing pass files are neither written nor counted; only folder depth
					// matters there.
					d.GetDirectoryItem(i, ref diri);

					// Is this entry a file entry
					if(diri.Folder == false && depthScan == false)
					{
						if(cListing)
						{
							if(cColumns.IndexOf(TreeListColumn.File) >= 0)
							{
								itemCount = 0;
								if((cTreeListOptions & TreeListOptions.Indent) == TreeListOptions.Indent)
								{
									// Write the relative path
									if(firstFile)
									{
										// The first file of each folder is preceded by a heading
										// line with the folder path and a blank line; heading and
										// file rows use the deepest level from the sizing pass,
										// not this folder's depth.
										for(n = 0; n < this.indentLevel; n++)
										{
											outSW.Write('\t');
										}
										// Relative path vs source specified
										if((cTreeListOptions & TreeListOptions.RelativePaths) == TreeListOptions.RelativePaths)
										{
											outSW.WriteLine(sourcePath.Substring(cSource.Length));
										}
										else
										{
											outSW.WriteLine(sourcePath);
										}
										outSW.WriteLine();
										firstFile = false;
									}

									for(n = 0; n < this.indentLevel; n++)
									{
										outSW.Write('\t');
									}
									// NoFileExension writes the name as Common.RemoveFileExt
									// returns it; the Ext column below still uses the full name.
									if((cTreeListOptions & TreeListOptions.NoFileExension) == TreeListOptions.NoFileExension)
									{
										outSW.Write(Common.RemoveFileExt(diri.Name));
									}
									else
									{
										outSW.Write(diri.Name);
									}
								}
								else
								{
									// Outside indent mode the Folder column holds the containing
									// folder's path, absolute or relative to cSource.
									if(cColumns.IndexOf(TreeListColumn.Folder) >= 0)
									{
										// Relative path vs source specified
										if((cTreeListOptions & TreeListOptions.RelativePaths) == TreeListOptions.RelativePaths)
										{
											outSW.Write(sourcePath.Substring(cSource.Length));
										}
										else
										{
											outSW.Write(sourcePath);
										}
										itemCount++;
									}
									if(itemCount > 0)
									{
										outSW.Write('\t');
									}
									if((cTreeListOptions & TreeListOptions.NoFileExension) == TreeListOptions.NoFileExension)
									{
										outSW.Write(Common.RemoveFileExt(diri.Name));
									}
									else
									{
										outSW.Write(diri.Name);
									}
								}

								itemCount++;
								if(cColumns.IndexOf(TreeListColumn.Extension) >= 0)
								{
									if(itemCount > 0)
									{
										outSW.Write('\t');
									}
									itemCount++;
									// Path.GetExtension returns ".txt" for a.txt; the dot is
									// dropped and the rest upper-cased to TXT. A name without an
									// extension gives an empty cell.
									ext = Path.GetExtension(diri.Name);
									if(ext.Length > 0)
									{
										ext = ext.Substring(1).ToUpperInvariant();
									}
									outSW.Write(ext);
								}

								if(cColumns.IndexOf(TreeListColumn.Size) >= 0)
								{
									if(itemCount > 0)
									{
										outSW.Write('\t');
									}
									itemCount++;
									// Grouped digits, e.g. 1234567 becomes 1,234,567 with the
									// current culture's separator.
									outSW.Write(diri.Size.ToString("#,##0"));
								}

								if(cColumns.IndexOf(TreeListColumn.Created) >= 0)
								{
									if(itemCount > 0)
									{
										outSW.Write('\t');
									}
									itemCount++;
									if(cDateFormat.Length > 0 && cTimeFormat.Length > 0)
									{
										outSW.Write(diri.Created.ToString(cDateFormat) + " " + diri.Created.ToString(cTimeFormat));
									}
									else
									{
										outSW.Write(diri.Created.ToString(cDateFormat));
									}
								}

								if(cColumns.IndexOf(TreeListColumn.Accessed) >= 0)
								{
									if(itemCount > 0)
									{
										outSW.Write('\t');
									}
									itemCount++;
									if(cDateFormat.Length > 0 && cTimeFormat.Length > 0)
									{
										outSW.Write(diri.Accessed.ToString(cDateFormat) + " " + diri.Accessed.ToString(cTimeFormat));
									}
									else
									{
										outSW.Write(diri.Accessed.ToString(cDateFormat));
									}
								}

								if(cColumns.IndexOf(TreeListColumn.Modified) >= 0)
								{
									if(itemCount > 0)
									{
										outSW.Write('\t');
									}
									itemCount++;

									if(cDateFormat.Length > 0 && cTimeFormat.Length > 0)
									{
										outSW.Write(diri.Modified.ToString(cDateFormat) + " " + diri.Modified.ToString(cTimeFormat));
									}
									else
									{
										outSW.Write(diri.Modified.ToString(cDateFormat));
									}
								}

								if(cColumns.IndexOf(TreeListColumn.Attributes) >= 0)
								{
									if(itemCount > 0)
									{
										outSW.Write('\t');
									}
									itemCount++;
									if((diri.Attributes & FileAttributes.System) == FileAttributes.System)
									{
										outSW.Write('S');
									}
									if((diri.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
									{
										outSW.Write('H');
									}
									if((diri.Attributes & FileAttributes.Archive) == FileAttributes.Archive)
									{
										outSW.Write('A');
									}
									if((diri.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
									{
										outSW.Write('R');
									}
								}

								if(cColumns.IndexOf(TreeListColumn.CRC) >= 0)
								{
									if(itemCount > 0)
									{
										outSW.Write('\t');
									}
									itemCount++;
									// Eight upper-case hex digits padded with zeros, e.g. 255
									// becomes 000000FF.
									outSW.Write(diri.CRC.ToString("X08"));
								}
								outSW.WriteLine();
							}
						}
						// Files are added to the run totals whether or not a listing is written.
						cTotalBytes += diri.Size;
						cProcessedBytes += diri.Size;
						cTotalFiles += 1;
						cProcessedFiles += 1;
					}
				}
				// One Progression event per folder, after its files are counted.
				ProcessDone();

				if(cListing)
				{
					if(depthScan == false)
					{
						// Each folder's block of rows ends with a blank line, even without
						// subtotals.
						outSW.WriteLine();
						if((cTreeListOptions & TreeListOptions.ShowSubTotals) == TreeListOptions.ShowSubTotals)
						{
							if((cTreeListOptions & TreeListOptions.Indent) == TreeListOptions.Indent)
							{
								for(n = 0; n < this.indentLevel; n++)
								{
									outSW.Write('\t');
								}
							}
							if((cTreeListOptions & TreeListOptions.RelativePaths) == TreeListOptions.RelativePaths)
							{
								// The root of the run is labelled Base Folder instead of by its
								// path, which would be empty in relative mode.
								if(Common.PathsEqual(sourcePath, cSource))
								{
									outSW.WriteLine("Base Folder");
								}
								else
								{
									outSW.WriteLine("Folder\t" + sourcePath.Substring(cSource.Length));
								}
							}
							else
							{
								if(Common.PathsEqual(sourcePath, cSource))
								{
									outSW.WriteLine("Base Folder");
								}
								else
								{
									outSW.WriteLine("Folder\t" + sourcePath);
								}
							}

							if((cTreeListOptions & TreeListOptions.Indent) == TreeListOptions.Indent)
							{
								for(n = 0; n < this.indentLevel; n++)
								{
									outSW.Write('\t');
								}
							}
							// Subtotals come from this folder's DirHelper, so they cover only its
							// direct entries, not those of its sub-folders.
							outSW.WriteLine("Folders: " + d.TotalFolders.ToString("#,##0") + "\tFiles: " + d.TotalFiles.ToString("#,##0") + "\tBytes: " + d.TotalBytes.ToString("#,##0"));
							outSW.WriteLine();
						}
					}
				}
			}
			catch(System.Exception e)
			{
				// Keeping only the first message preserves the error that started the unwinding;
				// later catches in parent calls leave it alone.
				if(cErrorMessage.Length == 0)
				{
					cErrorMessage = e.Message;
				}
				OperationCancelled = true;
			}
		}

		/// <summary>
		/// Same walk as ScanPath without any listing: it raises NewFolder for each folder, NewFile
		/// for each file through ProcessFile and Progression once per folder. A Skip answer to
		/// NewFile has no effect here; Cancel stops the loop. CRCs are never requested from
		/// DirHelper.
		/// </summary>
		private void ScanPathDetailed(string sourcePath, int indentLevel, string sourceFolder)
		{
			// set data evt props here
			currentSource = sourcePath;
			currentTarget = string.Empty;

			// Allow user notification of creation of folder
			ResponseAction resp = ProcessFolder(sourcePath);

			// Check for cancellation
			if(OperationCancelled)
			{
				return;
			}

			// Perform skip if indicated
			if(resp == ResponseAction.Skip)
			{
				return;
			}

			try
			{
				DirHelper d = new DirHelper();
				d.DirHelperEvent += new DirHelper.DirHelperEventDelegate(DirHelperEvent);
				d.PathName = sourcePath;
				d.SetAttrFilter(setHiddenFile, setSystemFile, setReadOnlyFile, setArchivedFile);
				d.SetDateFilter(cDateFilter, cMinDate, cMaxDate);
				d.MinSize = cMinSize;
				d.MaxSize = cMaxSize;
				d.SetFilter(cFilters);

				// Get info on this folder
				if(d.LoadDirectory(false, treeFileName) == false)
				{
					if(dontStopErrors)
					{
						// If this option specified by user record the error and continue
						// on with the copy
						cFolderErrors.Add(sourcePath + ".  " + d.ErrorMessage);

						if(cMaxErrors != 0)
						{
							if(cFileErrors.Count + cFolderErrors.Count >= cMaxErrors)
							{
								throw new Exception("Max errors occured (" + cMaxErrors.ToString("#,##0") + ").");
							}
						}
					}
					else
					{
						errorObject = sourcePath;
						throw new Exception(d.ErrorMessage);
					}
				}

				DirHelper.DirectoryItem diri = new DirHelper.DirectoryItem();
				int n;
				// Recursive call to folders
				for(n = 0; n < d.TotalEntries; n++)
				{
					if(OperationCancelled)
						break;

					d.GetDirectoryItem(n, ref diri);

					// Is this entry a folder entry
					if(diri.Folder)
					{
						if(cSubFolders)
						{
							// Depth is carried down, although this walk writes no indented output.
							ScanPathDetailed(Path.Combine(sourcePath, diri.Name), indentLevel + 1, diri.Name);
						}
						cTotalFolders += 1;
						cProcessedFolders += 1;
					}
				}

				// Now show the files that in the current folder
				currentSource = sourcePath;
				currentTarget = string.Empty;

				for(n = 0; n < d.TotalEntries; n++)
				{
					if(OperationCancelled)
						break;

					d.GetDirectoryItem(n, ref diri);
					// Is this entry a file entry
					if(diri.Folder == false)
					{
						// The file's full path is sent with its listed size.
						ProcessFile(Path.Combine(sourcePath, diri.Name), diri.Size);
						cTotalBytes += diri.Size;
						cProcessedBytes += diri.Size;
						cTotalFiles += 1;
						cProcessedFiles += 1;
					}
				}
				ProcessDone();
			}
			catch(System.Exception e)
			{
				if(cErrorMessage.Length == 0)
				{
					cErrorMessage = e.Message;
				}
				OperationCancelled = true;
			}
		}

		/// <summary>
		/// Copies one folder's sub-folders and files from sourcePath into destinationPath, deleting
		/// the sources in move mode, and returns true only when the run was not cancelled. The
		/// recursion goes depth-first, sub-folders before files, and the folder's dates and
		/// attributes are copied last.
		/// </summary>
		private bool CopyPath(string sourcePath, string destinationPath, int indentLevel)
		{
			// set data evt props here
			currentSource = sourcePath;
			currentTarget = destinationPath;

			// Never copy a folder onto itself, nor copy the target into itself
			if(Common.PathsEqual(sourcePath, destinationPath))
			{
				// Example: copying C:\A onto C:\A returns at once without raising any event.
				return false;
			}
			// When the target lies inside the source, the recursion reaches cTarget as a source
			// folder and stops there, so the copy does not copy itself.
			if(Common.PathsEqual(cTarget, sourcePath))
			{
				return false;
			}

			string source, target;
			DateTime tc, ta, tw;
			bool fileExists;

			// Allow user notification of creation of folder
			ResponseAction resp = ProcessFolder(sourcePath);

			// Check for cancellation
			if(OperationCancelled)
			{
				return false;
			}

			// Perform skip if indicated
			if(resp == ResponseAction.Skip)
			{
				return false;
			}

			try
			{
				// Only sub-levels create their target folder; the root target is used as it
				// stands.
				if(indentLevel > 0)
				{
					if(Directory.Exists(destinationPath) == false)
					{
						Directory.CreateDirectory(destinationPath);
					}
				}

				// The filters are given to the constructor and set again through SetFilter before
				// loading.
				DirHelper d = new DirHelper(sourcePath, cFilters);
				d.SetAttrFilter(setHiddenFile, setSystemFile, setReadOnlyFile, setArchivedFile);
				d.SetDateFilter(cDateFilter, cMinDate, cMaxDate);
				d.MinSize = cMinSize;
				d.MaxSize = cMaxSize;
				d.SetFilter(cFilters);

				if(d.LoadDirectory() == false)
				{
					if(dontStopErrors)
					{
						// If this option specified by user record the error and continue
						// on with the copy
						cFolderErrors.Add(sourcePath + ".  " + d.ErrorMessage);

						if(cMaxErrors != 0)
						{
							if(cFileErrors.Count + cFolderErrors.Count >= cMaxErrors)
							{
								throw new Exception("Max errors occured (" + cMaxErrors.ToString("#,##0") + ").");
							}
						}
						// The folder is abandoned but the run goes on; returning false also keeps
						// TreeMove from deleting it.
						return false;
					}
					// Unlike the scan workers, errorObject here also carries DirHelper's message.
					errorObject = sourcePath + ".  " + d.ErrorMessage;
					throw new Exception(d.ErrorMessage);
				}
				DirHelper.DirectoryItem diri = new DirHelper.DirectoryItem();

				if(cSubFolders)
				{
					// Recursive call to folders
					for(int n = 0; n < d.TotalEntries; n++)
					{
						d.GetDirectoryItem(n, ref diri);

						// Is this entry a folder entry
						if(diri.Folder)
						{
							source = Path.Combine(sourcePath, diri.Name);
							target = Path.Combine(destinationPath, diri.Name);
							// Case-insensitive guard against a sub-folder mapping onto itself.
							if(string.Compare(source, target, true) != 0)
							{
								// Check for housekeeping of destination directory
								resp = ResponseAction.Overwrite;
								if(Directory.Exists(target))
								{
									if(repeatFolders != ResponseAction.None)
									{
										resp = repeatFolders;
									}
									else
									{
										resp = ProcessFolderExists(target);
									}
								}

								if(resp == ResponseAction.Overwrite)
								{
									// When moving, remove the copied source folder
									if(CopyPath(source, target, indentLevel + 1) &&
									   moveMode &&
									   noFileFilter &&
									   noFolderFilter)
									{
										// The run's own source root and target root are never
										// removed, even when they are reached as children.
										if(Common.PathsEqual(source, cSource) == false && Common.PathsEqual(source, cTarget) == false)
										{
											// Since we are deleting the source folder, we don't
											// want a hidden or read-only attribute to interfere with
											// the complete deletion of the source path
											if(SafeDelete(source, diri.Attributes) == false)
											{
												// A failed folder delete is listed but never stops
												// the move or counts toward MaxErrors, since no
												// limit check follows it.
												cFolderErrors.Add(source + ".\tSource Folder delete failed.");
											}
										}
									}

									// If we have any cancellations exit out.
									if(OperationCancelled)
									{
										break;
									}
								}
								// Counted and reported even when the folder was skipped.
								cProcessedFolders += 1;
								ProcessDone();
							}

							// If we have any cancellations exit out.
							if(OperationCancelled)
							{
								break;
							}
						}
					}
				}

				// EndFolder is raised after the sub-folders and before the files of this folder; a
				// Cancel answer here stops before any file is copied.
				resp = ProcessFolderEnd(sourcePath);

				bool doFile;
				if(OperationCancelled == false)
				{
					// Now copy the files that are in the current folder
					for(int n = 0; n < d.TotalEntries; n++)
					{
						d.GetDirectoryItem(n, ref diri);

						// Is this entry a file entry
						if(diri.Folder == false)
						{
							source = Path.Combine(sourcePath, diri.Name);
							target = Path.Combine(destinationPath, diri.Name);

							doFile = true;
							// Allow user notification of file exists status
							resp = ProcessFile(source, diri.Size);
							// A Skip answer to NewFile leaves the file alone, though it still
							// counts as processed below.
							if(resp != ResponseAction.Skip)
							{
								// A target that does not exist is copied without asking.
								resp = ResponseAction.Overwrite;
								// Check for housekeeping of destination file
								fileExists = File.Exists(target);
								if(fileExists)
								{
									if(repeatFiles != ResponseAction.None)
									{
										resp = repeatFiles;
									}
									else
									{
										resp = ProcessFileExists(target);
									}
								}

								// None, or any action not listed here, leaves doFile true, so the
								// file is copied.
								switch(resp)
								{
									case ResponseAction.Skip:
										doFile = false;
										break;
									case ResponseAction.Cancel:
										OperationCancelled = true;
										break;
									case ResponseAction.Overwrite:
										doFile = true;
										break;
								}

								// If we have any cancellations exit out.
								if(OperationCancelled)
								{
									break;
								}

								if(doFile)
								{
									// If the file already exists, be sure we can delete it
									if(fileExists && SafeDeleteFile(target) == false && dontStopErrors == false)
									{
										// With dontStopErrors on, a failed delete falls through to
										// FileCopy; because it opens with CreateNew, a target that
										// still exists ends as a copy failure there.
										errorObject = destinationPath;
										throw new Exception("File exists, and is read-only [" + target + "].");
									}

									// Copy the file
									if(FileCopy(source, target, true, cKeepDates, cKeepAttrs, diri) == false)
									{
										// Record this failure if user requested, otherwise fail
										if(dontStopErrors)
										{
											// Only the source path is kept in the list; the reason
											// from FileCopy is dropped.
											cFileErrors.Add(source + ".\tCopy failure.");
											// The failure is kept in the list, not in the message
											// that the next FileCopy would clear anyway.
											cErrorMessage = string.Empty;
											// Same combined limit as for folder errors: for
											// example, with MaxErrors 5, the fifth recorded error
											// throws.
											if(cMaxErrors != 0)
											{
												if(cFileErrors.Count + cFolderErrors.Count >= cMaxErrors)
												{
													throw new Exception("Max errors occured (" + cMaxErrors.ToString("#,##0") + ").");
												}
											}
										}
										else
										{
											// Without dontStopErrors the message from FileCopy
											// stays in cErrorMessage and the run stops after this
											// file.
											errorObject = source;
											OperationCancelled = true;
										}
									}
									// When moving, remove the copied source file
									else if(moveMode && SafeDeleteFile(source, diri.Attributes) == false)
									{
										// In move mode the source file is deleted only after a
										// successful copy; a failed delete is listed but does not
										// stop the run, whatever dontStopErrors says.
										cFileErrors.Add(source + ".\tSource File delete failed.");
									}
								}
							}

							// If we have any cancellations exit out.
							if(OperationCancelled)
							{
								break;
							}

							// update all concerned, or none
							cProcessedFiles += 1;
							cProcessedBytes += diri.Size;
							// Progress counts cover copied, skipped and failed files alike.
							ProcessDone();

						} // end if Folder
					} // end for TotalEntries
				} // end if OperationCancelled == false
			} // end try
			catch(System.Exception e)
			{
				// The first error message is kept; this catch also handles the Max errors
				// exception thrown above.
				if(cErrorMessage.Length == 0)
				{
					cErrorMessage = e.Message;
				}
				OperationCancelled = true;
			}

			// Check file/folder copy on return from each folder
			if(indentLevel > 0 && OperationCancelled == false)
			{
				// Preserve the created date from the source folder
				if(cKeepDates)
				{
					// Folder times are copied after the contents, since adding files to the target
					// folder would change its times again.
					tc = Directory.GetCreationTime(sourcePath);
					ta = Directory.GetLastAccessTime(sourcePath);
					tw = Directory.GetLastWriteTime(sourcePath);

					// Set the target folders r/w dates
					Directory.SetCreationTime(destinationPath, tc);
					Directory.SetLastAccessTime(destinationPath, ta);
					Directory.SetLastWriteTime(destinationPath, tw);
				}
				if(cKeepAttrs)
				{
					// Attributes are copied from the source folder last, so a read-only flag does
					// not block the writes above.
					File.SetAttributes(destinationPath, File.GetAttributes(sourcePath));
				}
			}
			return OperationCancelled == false;
		}

		/// <summary>
		/// Adds one folder's files to the archive and recurses into its sub-folders.
		/// destinationPath is the folder path inside the archive, empty for the root. Unlike
		/// CopyPath it has no overwrite questions and no return value.
		/// </summary>
		private void ZipPath(string sourcePath, string destinationPath, int indentLevel, ZipArchive zipItem, DiskFile diskArchive)
		{
			// Checked before any event so a cancelled run raises no NewFolder for the remaining
			// siblings.
			if(OperationCancelled)
			{
				return;
			}

			// set data evt props here
			currentSource = sourcePath;
			currentTarget = destinationPath;
			string source, target;
			// Allow user notification of creation of folder
			ResponseAction resp = ProcessFolder(sourcePath);

			// Check for cancellation
			if(OperationCancelled)
			{
				return;
			}

			// Perform skip if indicated
			if(resp == ResponseAction.Skip)
			{
				return;
			}

			try
			{
				DirHelper d = new DirHelper(sourcePath, cFilters);
				d.SetAttrFilter(setHiddenFile, setSystemFile, setReadOnlyFile, setArchivedFile);
				d.SetDateFilter(cDateFilter, cMinDate, cMaxDate);

				d.MinSize = cMinSize;
				d.MaxSize = cMaxSize;
				d.SetFilter(cFilters);

				if(d.LoadDirectory() == false)
				{
					if(dontStopErrors)
					{
						// If this option specified by user record the error and continue
						// on with the copy
						cFolderErrors.Add(sourcePath + ".  " + d.ErrorMessage);

						if(cMaxErrors != 0)
						{
							if(cFileErrors.Count + cFolderErrors.Count >= cMaxErrors)
							{
								throw new Exception("Max errors occured (" + cMaxErrors.ToString("#,##0") + ").");
							}
						}
						// The folder is left out of the archive while the run goes on.
						return;
					}

					errorObject = sourcePath + ".  " + d.ErrorMessage;
					throw new Exception(d.ErrorMessage);
				}
				DirHelper.DirectoryItem diri = new DirHelper.DirectoryItem();

				if(cSubFolders)
				{
					// Recursive call to folders
					for(int n = 0; n < d.TotalEntries; n++)
					{
						d.GetDirectoryItem(n, ref diri);

						// Is this entry a folder entry
						if(diri.Folder)
						{
							source = Path.Combine(sourcePath, diri.Name);
							// Example: at the root, folder docs maps to docs; inside it, img maps
							// to docs, the directory separator, then img.
							if(destinationPath.Length == 0)
							{
								target = diri.Name;
							}
							else
							{
							   target = destinationPath + Path.DirectorySeparatorChar + diri.Name;
							}
							ZipPath(source, target, indentLevel + 1, zipItem, diskArchive);
							cProcessedFolders += 1;
							// Progression is raised after each sub-folder is done; the answer
							// itself is not used, only the cancel flag.
							resp = ProcessDone();
							if(OperationCancelled)
							{
								break;
							}
						}
					}
				}
				resp = ProcessFolderEnd(sourcePath);

				// update all concerned, or none
				if(OperationCancelled == false)
				{
					ZippedFolder zippedFolder = null;
					// The archive root needs no folder object; files there go straight into
					// zipItem.
					if(destinationPath.Length > 0)
					{
						zippedFolder = new ZippedFolder(diskArchive, destinationPath);
					}
					// Now add the files that are in the current folder
					for(int n = 0; n < d.TotalEntries; n++)
					{
						d.GetDirectoryItem(n, ref diri);
						// Is this entry a file entry
						if(diri.Folder == false)
						{
							source = Path.Combine(sourcePath, diri.Name);
							// Counted before the NewFile event, so skipped files are included in
							// the progress counts.
							cProcessedFiles += 1;
							resp = ProcessFile(source, diri.Size);
							if(resp != ResponseAction.Skip)
							{
								// The source file is wrapped as a Xceed DiskFile so it can be
								// copied into the archive.
								DiskFile file = new DiskFile(source);

								// Files of sub-folders go into the ZippedFolder for
								// destinationPath, root files into the archive itself.
								if(destinationPath.Length > 0)
								{
									file.CopyTo(zippedFolder, true);
								}
								else
								{
									file.CopyTo(zipItem, true);
								}
							}
							cProcessedBytes += diri.Size;
							resp = ProcessDone();
							if(OperationCancelled)
							{
								break;
							}
						} // end if Folder
					} // end for TotalEntries
				} // end if OperationCancelled == false
			} // end try
			catch(System.Exception e)
			{
				if(cErrorMessage.Length == 0)
				{
					cErrorMessage = e.Message;
				}
				OperationCancelled = true;
			}
		}

		/// <summary>
		/// Deletes one folder's matching files and, depth-first, its sub-folders. Sub-folders are
		/// removed after their contents only when no name pattern is set; the folder passed in is
		/// never removed here.
		/// </summary>
		private void DeletePath(string sourcePath, int indentLevel)
		{
			// set data evt props here
			currentSource = sourcePath;
			currentTarget = string.Empty;

			// Allow user notification of folder delete action
			ResponseAction resp = ProcessDelete(sourcePath, false);

			// Perform skip if indicated
			if(resp == ResponseAction.Skip)
			{
				// Skip is tested before the cancel flag; a folder the handler declines keeps all
				// its contents.
				return;
			}

			// Check for cancellation
			if(OperationCancelled)
			{
				return;
			}

			try
			{
				string source;
				DirHelper d = new DirHelper(sourcePath, cFilters);
				d.SetAttrFilter(setHiddenFile, setSystemFile, setReadOnlyFile, setArchivedFile);
				d.SetDateFilter(cDateFilter, cMinDate, cMaxDate);
				d.MinSize = cMinSize;
				d.MaxSize = cMaxSize;
				d.SetFilter(cFilters);

				if(d.LoadDirectory() == false)
				{
					if(dontStopErrors)
					{
						// If this option specified by user record the error and continue
						// on with the delete
						cFolderErrors.Add(d.PathName + ".  " + d.ErrorMessage);

						if(cMaxErrors != 0)
						{
							if(cFileErrors.Count + cFolderErrors.Count >= cMaxErrors)
							{
								throw new Exception("Max errors occured (" + cMaxErrors.ToString("#,##0") + ").");
							}
						}
						return;
					}

					throw new Exception(d.ErrorMessage);
				}

				DirHelper.DirectoryItem diri = new DirHelper.DirectoryItem();

				if(cSubFolders)
				{
					// The entry loop runs only when the listing holds at least one folder.
					if(d.TotalFolders > 0)
					{
						// Recursive call to folders
						for(int n = 0; n < d.TotalEntries; n++)
						{
							d.GetDirectoryItem(n, ref diri);

							// Is this entry a folder entry
							if(diri.Folder)
							{
								source = Path.Combine(sourcePath, diri.Name);
								DeletePath(source, indentLevel + 1);

								// Remove the emptied folder when no filters are active
								if(noFileFilter && noFolderFilter)
								{
									// Directory.Delete removes only an empty folder, so one that
									// still holds skipped or undeletable files stays and is listed
									// as Delete failed.
									if(SafeDelete(source, diri.Attributes) == false)
									{
										cFolderErrors.Add(source + ".\tDelete failed.");
									}
								}
								cProcessedFolders += 1;
								ProcessDone();
								if(OperationCancelled)
								{
									break;
								}
							}
						}
					}
				}

				// Checked against DirHelper's file count so a folder with only sub-folders skips
				// this loop.
				if(d.TotalFiles > 0)
				{
					// Now delete the files that are in the current folder
					for(int n = 0; n < d.TotalEntries; n++)
					{
						d.GetDirectoryItem(n, ref diri);

						// Is this entry a file entry
						if(diri.Folder == false)
						{
							// Each file raises OnFileDelete, and a handler can clear Delete to
							// keep it. The counts and the Progression event come before the answer
							// is acted on, so kept files count as processed.
							resp = ProcessDelete(Path.Combine(sourcePath, diri.Name), true);
							cProcessedFiles++;
							cProcessedBytes += diri.Size;
							ProcessDone();
							if(OperationCancelled)
							{
								break;
							}

							if(resp != ResponseAction.Skip)
							{
								source = Path.Combine(sourcePath, diri.Name);
								// Deleted with the listed attributes; ReadOnly and Hidden are
								// cleared first so they do not block the delete.
								if(SafeDeleteFile(source, diri.Attributes) == false)
								{
									// Record this failure if user requested, otherwise fail
									if(dontStopErrors)
									{
										cFileErrors.Add(source + ".\tDelete failed.");
										if(cMaxErrors != 0)
										{
											if(cFileErrors.Count + cFolderErrors.Count >= cMaxErrors)
											{
												throw new Exception("Max errors occured (" + cMaxErrors.ToString("#,##0") + ").");
											}
										}
									}
									else
									{
										// Without dontStopErrors the first failed delete ends the
										// whole run with this path in ErrorObject.
										errorObject = source;
										throw new Exception("File delete failed.");
									}
								}
							}
						} // end if Folder
					} // end for TotalEntries
				}
			} // end try
			catch(System.Exception e)
			{
				// The first message is kept as parent calls unwind through their own catches.
				if(cErrorMessage.Length == 0)
				{
					cErrorMessage = e.Message;
				}
				OperationCancelled = true;
			}
		}

		/// <summary>
		/// Copies the four patterns into the shared cFilters and records whether any file or folder
		/// pattern is set; null and empty both count as unset.
		/// </summary>
		private void FilterSet(Structures.FilterList filter)
		{
			cFilters.ExcludeFiles = filter.ExcludeFiles;
			cFilters.ExcludeFolders = filter.ExcludeFolders;
			cFilters.IncludeFiles = filter.IncludeFiles;
			cFilters.IncludeFolders = filter.IncludeFolders;
			this.noFileFilter = (String.IsNullOrEmpty(cFilters.ExcludeFiles)) && (String.IsNullOrEmpty(cFilters.IncludeFiles));
			noFolderFilter = (String.IsNullOrEmpty(cFilters.ExcludeFolders)) && (string.IsNullOrEmpty(cFilters.IncludeFolders));
		}

		/// <summary>
		/// Builds fileName with a five-digit sequence number and returns the first candidate not
		/// found as a file under parentPath. Example: counter 7, "a.txt", pre-sequence gives
		/// 00007_a.txt, otherwise a.txt_00007; the counter then moves to 8.
		/// </summary>
		private string GetUniqueName(string fileName, string parentPath)
		{
			bool found = false;
			while(found == false)
			{
				if(cPreSequence)
				{
					sb.Length = 0;
					sb.Append(cAutoCounter.ToString("00000")).Append('_').Append(fileName);
				}
				else
				{
					sb.Length = 0;
					sb.Append(fileName).Append('_').Append(cAutoCounter.ToString("00000"));
				}
				++cAutoCounter;
				// After 99999 the counter goes back to 1, so 00000 is produced only if the counter
				// starts at 0.
				if(cAutoCounter == 100000)
				{
					cAutoCounter = 1;
				}
				// Only File.Exists is tested, so a folder with the candidate name does not stop
				// its use.
				if(File.Exists(Path.Combine(parentPath, sb.ToString())) == false)
				{
					found = true;
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Raises NewFolder and returns the handler's answer, or None without a subscriber. Name is
		/// the last path segment, or the whole path for a root such as C:\, where Path.GetFileName
		/// returns an empty string.
		/// </summary>
		private ResponseAction ProcessFolder(string folderName)
		{
			ResponseAction rsp = ResponseAction.None;
			if(treeHelperEventDelegate != null)
			{
				TreeHelperEventArgs e = new TreeHelperEventArgs();
				e.Scanning = Scanning;
				e.EventType = TreeHelperEventType.NewFolder;
				e.FolderName = folderName;
				e.Name = Path.GetFileName(folderName);
				if(e.Name.Length == 0)
				{
					e.Name = folderName;
				}
				e.Action = ResponseAction.None;
				e.SourcePath = currentSource;
				e.TargetPath = currentTarget;

				treeHelperEventDelegate(e);

				if(e.Action == ResponseAction.Cancel)
				{
					OperationCancelled = true;
					userCancelled = true;
				}
				rsp = e.Action;
			}
			return rsp;
		}

		/// <summary>
		/// Raises EndFolder; same naming and cancel handling as ProcessFolder, returning None
		/// without a subscriber.
		/// </summary>
		private ResponseAction ProcessFolderEnd(string folderName)
		{
			ResponseAction rsp = ResponseAction.None;
			if(treeHelperEventDelegate != null)
			{
				TreeHelperEventArgs e = new TreeHelperEventArgs();
				e.Scanning = Scanning;
				e.EventType = TreeHelperEventType.EndFolder;
				e.FolderName = folderName;
				e.Name = Path.GetFileName(folderName);
				if(e.Name.Length == 0)
				{
					e.Name = folderName;
				}
				e.Action = ResponseAction.None;
				e.SourcePath = currentSource;
				e.TargetPath = currentTarget;

				treeHelperEventDelegate(e);

				if(e.Action == ResponseAction.Cancel)
				{
					OperationCancelled = true;
					userCancelled = true;
				}
				rsp = e.Action;
			}
			return rsp;
		}

		/// <summary>
		/// Raises NewFile with the file's size and returns the handler's answer; CopyPath and
		/// ZipPath treat Skip as leaving the file out.
		/// </summary>
		private ResponseAction ProcessFile(string fileName, long fileSize)
		{
			ResponseAction rsp = ResponseAction.None;
			if(treeHelperEventDelegate != null)
			{
				TreeHelperEventArgs e = new TreeHelperEventArgs();
				e.Action = ResponseAction.None;
				e.EventType = TreeHelperEventType.NewFile;
				e.FileName = fileName;
				e.Name = Path.GetFileName(fileName);
				e.Action = ResponseAction.None;
				e.Size = fileSize;
				e.SourcePath = currentSource;
				e.TargetPath = currentTarget;
				e.Scanning = Scanning;

				treeHelperEventDelegate(e);

				if(e.Action == ResponseAction.Cancel)
				{
					OperationCancelled = true;
					userCancelled = true;
				}
				rsp = e.Action;
			}
			return rsp;
		}

		/// <summary>
		/// ProcessedBytes is the run total before this file is added, while fileBytes is how far
		/// into the current file the copy is, e.g. 131072 after two 65536-byte blocks.
		/// </summary>
		private ResponseAction ProcessFileProgress(string fileName, long fileBytes)
		{
			ResponseAction rsp = ResponseAction.None;
			if(treeHelperEventDelegate != null)
			{
				TreeHelperEventArgs e = new TreeHelperEventArgs();
				e.Action = ResponseAction.None;
				e.EventType = TreeHelperEventType.FileProgression;
				e.Scanning = Scanning;
				e.FileName = fileName;
				e.Name = Path.GetFileName(fileName);
				e.ProcessedBytes = cProcessedBytes;
				e.ProcessedFiles = cProcessedFiles;
				e.ProcessedFolders = cProcessedFolders;
				e.ProcessedFileBytes = fileBytes;
				e.SourcePath = currentSource;
				e.TargetPath = currentTarget;

				treeHelperEventDelegate(e);

				if(e.Action == ResponseAction.Cancel)
				{
					OperationCancelled = true;
					userCancelled = true;
				}
				rsp = e.Action;
			}
			return rsp;
		}

		/// <summary>
		/// Raises OnFileDelete or OnFolderDelete with Delete preset to true; the path goes into
		/// FileName or FolderName accordingly, and Name stays unset.
		/// </summary>
		private ResponseAction ProcessDelete(string name, bool isFile)
		{
			ResponseAction rsp = ResponseAction.None;
			if(treeHelperEventDelegate != null)
			{
				TreeHelperEventArgs e = new TreeHelperEventArgs();
				if(isFile)
				{
					e.FileName = name;
					e.EventType = TreeHelperEventType.OnFileDelete;
				}
				else
				{
					e.FolderName = name;
					e.EventType = TreeHelperEventType.OnFolderDelete;
				}
				e.Scanning = Scanning;
				e.Delete = true;
				e.SourcePath = currentSource;
				e.TargetPath = currentTarget;
				e.Action = ResponseAction.None;
				treeHelperEventDelegate(e);

				if(e.Action == ResponseAction.Cancel)
				{
					OperationCancelled = true;
					userCancelled = true;
				}
				else
				{
					// Clearing Delete becomes Skip, unless the handler also answered Cancel.
					if(e.Delete == false)
					{
						e.Action = ResponseAction.Skip;
					}
				}
				rsp = e.Action;
			}
			return rsp;
		}

		/// <summary>
		/// Raises Progression with the running counters; the workers call it after each folder and
		/// each file.
		/// </summary>
		private ResponseAction ProcessDone()
		{
			ResponseAction rsp = ResponseAction.None;
			if(treeHelperEventDelegate != null)
			{
				TreeHelperEventArgs e = new TreeHelperEventArgs();
				e.Action = ResponseAction.None;
				e.Scanning = Scanning;
				e.EventType = TreeHelperEventType.Progression;
				e.ProcessedBytes = cProcessedBytes;
				e.ProcessedFiles = cProcessedFiles;
				e.ProcessedFolders = cProcessedFolders;
				e.SourcePath = currentSource;
				e.TargetPath = currentTarget;
				treeHelperEventDelegate(e);

				if(e.Action == ResponseAction.Cancel)
				{
					OperationCancelled = true;
					userCancelled = true;
				}
				rsp = e.Action;
			}
			return rsp;
		}

		/// <summary>
		/// Asks what to do with an existing target file. The answer defaults to Overwrite both
		/// without a subscriber and when the handler leaves Action alone.
		/// </summary>
		private ResponseAction ProcessFileExists(string target)
		{
			ResponseAction rsp = ResponseAction.Overwrite;
			if(treeHelperEventDelegate != null)
			{
				TreeHelperEventArgs e = new TreeHelperEventArgs();
				e.EventType = TreeHelperEventType.FileExists;
				e.FileName = target;
				e.Scanning = Scanning;
				e.Name = Path.GetFileName(target);
				e.Action = ResponseAction.Overwrite;
				e.SourcePath = currentSource;
				e.TargetPath = currentTarget;
				treeHelperEventDelegate(e);

				if(e.Action == ResponseAction.Cancel)
				{
					OperationCancelled = true;
					userCancelled = true;
				}
				// Remember the answer for the remaining files
				if(e.RepeatAll)
				{
					// The stored answer also applies to later conflicts in the same run without
					// raising FileExists, until the next TreeCopy or TreeMove resets it.
					repeatFiles = e.Action;
				}
				rsp = e.Action;
			}
			return rsp;
		}

		/// <summary>
		/// Asks what to do with an existing target folder; as with files, Overwrite is the default,
		/// and a root path is used as Name when GetFileName returns an empty string.
		/// </summary>
		private ResponseAction ProcessFolderExists(string target)
		{
			ResponseAction rsp = ResponseAction.Overwrite;
			if(treeHelperEventDelegate != null)
			{
				TreeHelperEventArgs e = new TreeHelperEventArgs();
				e.EventType = TreeHelperEventType.FolderExists;
				e.FolderName = target;
				e.Scanning = Scanning;
				e.Name = Path.GetFileName(target);
				if(e.Name.Length == 0)
				{
					e.Name = target;
				}
				e.Action = ResponseAction.Overwrite;
				e.SourcePath = currentSource;
				e.TargetPath = currentTarget;
				treeHelperEventDelegate(e);

				if(e.Action == ResponseAction.Cancel)
				{
					OperationCancelled = true;
					userCancelled = true;
				}
				// Remember the answer for the remaining folders
				if(e.RepeatAll)
				{
					// Later existing folders in the same run reuse this answer without raising
					// FolderExists.
					repeatFolders = e.Action;
				}
				rsp = e.Action;
			}
			return rsp;
		}

		#endregion // Private methods

	}
}

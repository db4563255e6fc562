/*
 * Lists the entries of one folder, either on disk or inside a zip archive, into an in-memory list
 * of DirectoryItem records. Entries are filtered by attributes, wildcard masks, size, date and an
 * optional list of names, then ordered by CompareDirectoryItems. A caller sets the path, filters
 * and sort options, calls a LoadDirectory overload, then reads or edits entries by index through
 * the Get and Set methods, or searches them with FindFirst and FindNext. A load also keeps totals
 * of files, folders and bytes, and on disk it can compute a checksum for each file through
 * CalcCRC. Progress goes out through DirHelperEvent, and load failures come back as a false return
 * with the text in ErrorMessage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xceed.Zip;
using Xceed.FileSystem;
using Xceed.Compression;

namespace BririLor
{
	/// <summary>
	/// Instance state is shared across calls: each load clears items and resets every total,
	/// FindNext resumes from the stored findIndex, and CalcCRC works on the shared crc register.
	/// </summary>
	public class DirHelper
	{
		/// <summary>
		/// Used for the checksum read buffer and as the FileStream buffer size, unless BufferSize
		/// replaces it.
		/// </summary>
		private const int DefaultBufferSize = 65536;

		/// <summary>
		/// Reset to false at the start of each load and overwritten after every progress event with
		/// the handler's StopProcess value; the disk load checks it before each entry.
		/// </summary>
		private bool stopProcess;
		/// <summary>
		/// Bytes of the listed files only, since folders are stored with Size 0; kept in step by
		/// the loads and DeleteItem.
		/// </summary>
		private long totalBytes;
		private int totalFiles;
		private int totalFolders;
		/// <summary>
		/// After a load this equals items.Count, which is why the loads can use it as the index of
		/// the slot just appended.
		/// </summary>
		private int totalEntries;
		private string pathName;
		private string errorMessage;
		private DirHelper.SortMethod sortMethod;
		private bool filesFirst;
		private bool sortFolders;
		private bool onlyFiles;
		private bool onlyFolders;
		/// <summary>
		/// The three disk figures are filled only by a disk load with diskStats set, and are zero
		/// in every other case.
		/// </summary>
		private ulong totalFree;
		private ulong userFree;
		private ulong capacity;
		/// <summary>
		/// Holds names upper-cased by SetFileList; an empty list places no restriction on file
		/// names in InFileList.
		/// </summary>
		private List<string> fileList;
		/// <summary>
		/// The four selection totals change only through SetSelected and are reset to zero by each
		/// load.
		/// </summary>
		private int selectedFiles;
		private int selectedFolders;
		private long selectedBytes;
		private int selectedEntries;
		private bool sortPriority;
		private List<DirHelper.DirectoryItem> items;
		private bool diskStats;
		private string findPattern;
		/// <summary>
		/// Index of the last match; -1 before any search, and FindNext always starts one past it.
		/// </summary>
		private int findIndex;
		private Constants.FindMethod findMethod;
		private int bufferSize;
		/// <summary>
		/// Running checksum register, set to all ones by CalcCRC and folded forward by UpdateCrc.
		/// </summary>
		private uint crc;
		/// <summary>
		/// Mask lists read by PassesFilter: an empty include list accepts every name, while each
		/// exclude mask that matches rejects the entry.
		/// </summary>
		private List<string> includeFiles;
		private List<string> includeFolders;
		private List<string> excludeFiles;
		private List<string> excludeFolders;
		private bool allowHidden;
		private bool allowSystem;
		private bool allowArchive;
		private bool allowReadOnly;
		/// <summary>
		/// Zero in minSize or maxSize means that bound is not applied.
		/// </summary>
		private long minSize;
		private long maxSize;
		private DateTime minDate;
		private DateTime maxDate;
		private Constants.DateFilter dateFilterType;
		/// <summary>
		/// Lookup table built once in Initialize and read by UpdateCrc, one entry for each possible
		/// byte value.
		/// </summary>
		private uint[] crcTable;

		public DirHelper()
		{
			Initialize();
			pathName = string.Empty;
		}

		public DirHelper( string pathName )
		{
			Initialize();
			this.pathName = pathName;
		}

		/// <summary>
		/// Filters are applied through SetFilter after Initialize, so they replace the empty mask
		/// lists it creates.
		/// </summary>
		public DirHelper( string pathName, Structures.FilterList filters )
		{
			Initialize();
			this.pathName = pathName;
		    SetFilter(filters);

		}

		/// <summary>
		/// A handler receives the current file name and the bytes processed so far; setting
		/// StopProcess to true makes the disk load stop before its next entry.
		/// </summary>
		public delegate void DirHelperEventDelegate( DirHelperEventArgs eventArgs );
		public event DirHelperEventDelegate DirHelperEvent;

		/// <summary>
		/// Sets defaults in which every attribute is allowed, no date or size bound applies and
		/// sorting is ascending by name, then builds the checksum table.
		/// </summary>
		private void Initialize()
		{
			bufferSize = DefaultBufferSize;

			items = new List<DirHelper.DirectoryItem>();
			includeFiles = new List<string>();
			includeFolders = new List<string>();
			excludeFiles = new List<string>();
			excludeFolders = new List<string>();
			allowHidden = true;
			allowSystem = true;
			allowArchive = true;
			allowReadOnly = true;
			dateFilterType = Constants.DateFilter.None;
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
			sortMethod = DirHelper.SortMethod.AscName;
			errorMessage = string.Empty;
			filesFirst = false;
			sortPriority = false;
			diskStats = false;
			findMethod = Constants.FindMethod.Any;
			findIndex = -1;
			findPattern = string.Empty;

			// For each byte value the loop shifts right eight times, XORing in the polynomial
			// whenever the bit shifted out is 1; i = 0 never has a set bit, so entry 0 stays 0.
			uint polynomial = 0xedb88320;
			crcTable = new uint[256];
			uint n = 0;
			for ( uint i = 0; i < 256; i++ )
			{
				n = i;

				for ( int j = 8; j > 0; j-- )
				{
					if ( ( n & 1 ) == 1 )
					{
						n = ( n >> 1 ) ^ polynomial;
					}
					else
					{
						n >>= 1;
					}
				}

				crcTable[ i ] = n;
			}
		}

		public string FileFilter
		{
			set
			{
				// Tab-separated masks replace the include list and also empty the exclude list; an
				// empty string splits into one empty mask, which MatchMask treats as matching
				// every name.
				string[] searchMasks = value.Split( '\t' );
				includeFiles.Clear();
				excludeFiles.Clear();
				foreach ( string mask in searchMasks )
				{
					includeFiles.Add( mask );
				}
			}
		}

		public string FolderFilter
		{
			set
			{
				// Same rule as FileFilter, applied to the folder lists.
				string[] searchMasks = value.Split( '\t' );
				includeFolders.Clear();
				excludeFolders.Clear();
				foreach ( string mask in searchMasks )
				{
					includeFolders.Add( mask );
				}
			}
		}

		public int BufferSize
		{
			get { return bufferSize; }
			set
			{
				// Both bounds are exclusive, so 1024 itself is refused; any refused value is
				// dropped silently and the previous size stays.
				if ( value > 1024 && value < 100000000 )
				{
					bufferSize = value;
				}
			}
		}

		public string ErrorMessage
		{
			get { return errorMessage; }
		}

		public bool SortPriority
		{
			get { return sortPriority; }
			set { sortPriority = value; }
		}

		public Int64 TotalFree
		{
			// The disk figures are stored unsigned and cast to long for callers.
			get { return ( long )totalFree; }
		}

		public Int64 UserFree
		{
			get { return ( long )userFree; }
		}

		public Int64 Capacity
		{
			get { return ( long )capacity; }
		}

		public bool OnlyFiles
		{
			get { return onlyFiles; }
			set { onlyFiles = value; }
		}

		public bool OnlyFolders
		{
			get { return onlyFolders; }
			set { onlyFolders = value; }
		}

		public bool SortFolders
		{
			get { return sortFolders; }
			set { sortFolders = value; }
		}

		public bool FilesFirst
		{
			get { return filesFirst; }
			set { filesFirst = value; }
		}

		public Int64 TotalBytes
		{
			get { return totalBytes; }
		}

		public int TotalFiles
		{
			get { return totalFiles; }
		}

		public int TotalFolders
		{
			get { return totalFolders; }
		}

		public int TotalEntries
		{
			get { return totalEntries; }
		}

		public string PathName
		{
			get { return pathName; }
			set { pathName = value; }
		}

		public DirHelper.SortMethod SortingMethod
		{
			get { return sortMethod; }
			set { sortMethod = value; }
		}

		public bool DiskStats
		{
			get { return diskStats; }
			set { diskStats = value; }
		}

		public long MinSize
		{
			get { return minSize; }
			set { minSize = value; }
		}

		public long MaxSize
		{
			get { return maxSize; }
			set { maxSize = value; }
		}

		/// <summary>
		/// Writes each list back as one tab-joined string, the same form SetFilter splits; an empty
		/// list becomes an empty string.
		/// </summary>
		public void GetFilters( ref Structures.FilterList filter )
		{
			filter.ExcludeFiles = JoinList( excludeFiles );
			filter.ExcludeFolders = JoinList( excludeFolders );
			filter.IncludeFiles = JoinList( includeFiles );
			filter.IncludeFolders = JoinList( includeFolders );
		}

		/// <summary>
		/// All four lists are cleared first, so a field that is null or empty leaves its list
		/// empty; for example, IncludeFiles "*.TXT\t*.DOC" gives two include masks.
		/// </summary>
		public void SetFilter( Structures.FilterList filter )
		{
			includeFiles.Clear();
			excludeFiles.Clear();
			includeFolders.Clear();
			excludeFolders.Clear();
			if ( !string.IsNullOrEmpty( filter.IncludeFiles ) )
			{
				string[] strs = filter.IncludeFiles.Split( '\t' );
				foreach ( string str in strs )
				{
					includeFiles.Add( str );
				}
			}
			if ( !string.IsNullOrEmpty( filter.IncludeFolders ) )
			{
				string[] strs = filter.IncludeFolders.Split( '\t' );
				foreach ( string str in strs )
				{
					includeFolders.Add( str );
				}
			}
			if ( !string.IsNullOrEmpty( filter.ExcludeFiles ) )
			{
				string[] strs = filter.ExcludeFiles.Split( '\t' );
				foreach ( string str in strs )
				{
					excludeFiles.Add( str );
				}
			}
			if ( !string.IsNullOrEmpty( filter.ExcludeFolders ) )
			{
				string[] strs = filter.ExcludeFolders.Split( '\t' );
				foreach ( string str in strs )
				{
					excludeFolders.Add( str );
				}
			}
		}

		/// <summary>
		/// Returns false with ErrorMessage set on any failure, and calcCrc is then 0. The file is
		/// opened with FileShare.ReadWrite, so a file that another process has open for writing can
		/// still be read.
		/// </summary>
		public bool CalcCRC( string fileName, out uint calcCrc )
		{
			bool success = false;
			errorMessage = string.Empty;
			// The register starts at all ones and is inverted at the end; an empty file skips the
			// loop and yields ~0xffffffff, which is 0.
			crc = 0xffffffff;
			calcCrc = 0;

			FileStream fsInput = null;

			try
			{
				fsInput = new FileStream( fileName, FileMode.Open, FileAccess.Read,
										  FileShare.ReadWrite, bufferSize );

				byte[] buffer = new byte[ bufferSize ];
				// The loop reads the length taken at open time; a short read, as when the file
				// shrinks, is an error, so no stale buffer bytes reach the checksum.
				long numBytesToRead = fsInput.Length;
				long bytes = 0;

				// A 150,000-byte file with a 65,536-byte buffer is read as 65,536, 65,536 and
				// 18,928 bytes, and progress reports the running totals 65,536, 131,072 and
				// 150,000.
				while ( numBytesToRead != 0 )
				{
					if ( numBytesToRead >= bufferSize )
					{
						if ( fsInput.Read( buffer, 0, bufferSize ) != bufferSize )
						{
							throw new EndOfStreamException();
						}
						UpdateCrc( buffer, bufferSize );
						numBytesToRead -= bufferSize;
						bytes += bufferSize;
					}
					else
					{
						if ( fsInput.Read( buffer, 0, ( int )numBytesToRead ) != numBytesToRead )
						{
							throw new EndOfStreamException();
						}
						UpdateCrc( buffer, ( int )numBytesToRead );
						bytes += numBytesToRead;
						numBytesToRead = 0;
					}
					// Progress carries the cumulative byte count, not the size of this chunk.
					RaiseProgress( Path.GetFileName( fileName ), bytes );
				}
				calcCrc = ~crc;
				success = true;
			}
			catch ( Exception ex )
			{
				errorMessage = "Error occured when calculating CRC - " + ex.Message;
			}
			// Reached whether or not an exception occurred, so the stream is closed on both paths.
			if ( fsInput != null )
			{
				fsInput.Close();
				fsInput.Dispose();
				fsInput = null;
			}
			return success;
		}

		/// <summary>
		/// True lets entries carrying that attribute through; false makes PassesFilter reject any
		/// entry that has it.
		/// </summary>
		public void SetAttrFilter( bool hidden, bool system, bool readOnly, bool archive )
		{
			allowHidden = hidden;
			allowSystem = system;
			allowReadOnly = readOnly;
			allowArchive = archive;
		}

		/// <summary>
		/// Each attribute that is absent from attr becomes forbidden; passing only
		/// FileAttributes.Hidden allows hidden entries but rejects system, read-only and archive
		/// ones.
		/// </summary>
		public void SetAttrFilter( FileAttributes attr )
		{
			allowHidden = ( ( attr & FileAttributes.Hidden ) ==
												FileAttributes.Hidden );
			allowSystem = ( ( attr & FileAttributes.System ) ==
												FileAttributes.System );
			allowReadOnly = ( ( attr & FileAttributes.ReadOnly ) ==
												FileAttributes.ReadOnly );
			allowArchive = ( ( attr & FileAttributes.Archive ) ==
												FileAttributes.Archive );
		}

		/// <summary>
		/// Only files are checked against dates. Type None turns the check off, and a bound equal
		/// to Common.NoDate() is left open.
		/// </summary>
		public void SetDateFilter( Constants.DateFilter type, DateTime minDate,
									DateTime maxDate )
		{
			dateFilterType = type;
			this.minDate = minDate;
			this.maxDate = maxDate;
		}

		public int FindFirst( Constants.FindMethod method, string pattern )
		{
			return FindFirst( method, pattern, 0 );
		}

		/// <summary>
		/// An empty pattern returns -1 and leaves the earlier search state untouched. findIndex is
		/// set one below startIndex because FindNext increments it before scanning, so startIndex 0
		/// begins the scan at item 0.
		/// </summary>
		public int FindFirst( Constants.FindMethod method, string pattern, int startIndex )
		{
			if ( string.IsNullOrEmpty( pattern ) )
			{
				return -1;
			}
			findPattern = pattern;
			findIndex = startIndex - 1;
			findMethod = method;

			return FindNext();
		}

		public int FindNext()
		{
			// After FindFirst stores a pattern, each call continues one past the previous match,
			// so repeated calls walk through the matches in list order.
			if ( string.IsNullOrEmpty( findPattern ) )
			{
				return -1;
			}
			++findIndex;
			// A negative start from FindFirst, or a search already at the end, returns -1 without
			// scanning.
			if ( findIndex < 0 || findIndex >= items.Count )
			{
				return -1;
			}
			DirectoryItem directoryItem;
			bool skip;

			for ( int i = findIndex; i < items.Count; ++i )
			{
				directoryItem = items[ i ];
				skip = false;
				// FindMethod.Files skips folders and FindMethod.Folders skips files; any other
				// method considers both kinds.
				if ( directoryItem.Folder && findMethod == Constants.FindMethod.Files )
				{
					skip = true;
				}
				if ( !directoryItem.Folder && findMethod == Constants.FindMethod.Folders )
				{
					skip = true;
				}
				if ( !skip )
				{
					if ( MatchMask( findPattern, directoryItem.Name ) )
					{
						// Storing the hit here is what lets the next FindNext resume after it.
						findIndex = i;
						return i;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Copies each field of the stored entry into the caller's struct; a bad index throws like
		/// the other accessors.
		/// </summary>
		public void GetDirectoryItem( int idx, ref DirectoryItem item )
		{
			if ( idx < 0 || idx >= items.Count )
			{
				throw new System.ArgumentException( "Index out of range" );
			}
			DirectoryItem tempItem = items[ idx ];
			item.Accessed = tempItem.Accessed;
			item.Attributes = tempItem.Attributes;
			item.Created = tempItem.Created;
			item.Folder = tempItem.Folder;
			item.Modified = tempItem.Modified;
			item.Name = tempItem.Name;
			item.Priority = tempItem.Priority;
			item.Selected = tempItem.Selected;
			item.Size = tempItem.Size;
			item.CRC = tempItem.CRC;
		}

		/// <summary>
		/// An out-of-range index is ignored here, unlike the accessors, which throw; folder and
		/// file counts and the byte total are kept in step with the removal.
		/// </summary>
		public void DeleteItem( int idx )
		{
			if ( idx < 0 || idx >= items.Count )
			{
				return;
			}
			DirectoryItem item = items[ idx ];
			if ( item.Folder )
			{
				--totalEntries;
				--totalFolders;
			}
			else
			{
				--totalEntries;
				--totalFiles;
				totalBytes -= item.Size;
			}
			items.RemoveAt( idx );
		}

		/// <summary>
		/// A new comparer is built from the current options on every call, so changes to
		/// SortingMethod, FilesFirst, SortFolders or SortPriority take effect at the next sort.
		/// </summary>
		public void Sort()
		{
			IComparer<DirectoryItem> compare = new CompareDirectoryItems( 
				sortMethod,
				filesFirst,
				sortFolders,
				sortPriority );
			items.Sort( compare );
		}

		public void Sort( DirHelper.SortMethod method )
		{
			sortMethod = method;
			Sort();
		}

		public void SetPriority( int idx, Int16 priority )
		{
			if ( idx < 0 || idx >= items.Count )
			{
				throw new System.ArgumentException( "Index out of range" );
			}
			// DirectoryItem is a struct, so the indexer returns a copy that must be written back
			// after the change.
			DirectoryItem directoryItem = items[ idx ];
			directoryItem.Priority = priority;
			items[ idx ] = directoryItem;
		}

		public void SetSelected( int idx, bool selected )
		{
			if ( idx < 0 || idx >= items.Count )
			{
				throw new System.ArgumentException( "Index out of range" );
			}
			DirectoryItem directoryItem = items[ idx ];
			// Only an actual change updates the totals, so selecting an entry twice does not count
			// it twice.
			if ( directoryItem.Selected != selected )
			{
				directoryItem.Selected = selected;
				items[ idx ] = directoryItem;
				if ( directoryItem.Selected )
				{
					// Folders add their Size as well, which the loads always store as 0.
					selectedBytes += directoryItem.Size;
					if ( directoryItem.Folder )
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
					selectedBytes -= directoryItem.Size;
					if ( directoryItem.Folder )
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

		public bool GetSelected( int idx )
		{
			if ( idx < 0 || idx >= items.Count )
			{
				throw new System.ArgumentException( "Index out of range" );
			}
			return items[ idx ].Selected;
		}

		public Int16 GetPriority( int idx )
		{
			if ( idx < 0 || idx >= items.Count )
			{
				throw new System.ArgumentException( "Index out of range" );
			}
			return items[ idx ].Priority;
		}

		public DateTime GetAccessed( int idx )
		{
			if ( idx < 0 || idx >= items.Count )
			{
				throw new System.ArgumentException( "Index out of range" );
			}
			return items[ idx ].Accessed;
		}

		public DateTime GetModified( int idx )
		{
			if ( idx < 0 || idx >= items.Count )
			{
				throw new System.ArgumentException( "Index out of range" );
			}
			return items[ idx ].Modified;
		}

		public DateTime GetCreated( int idx )
		{
			if ( idx < 0 || idx >= items.Count )
			{
				throw new System.ArgumentException( "Index out of range" );
			}
			return items[ idx ].Created;
		}

		public bool IsFolder( int idx )
		{
			if ( idx < 0 || idx >= items.Count )
			{
				throw new System.ArgumentException( "Index out of range" );
			}
			return items[ idx ].Folder;
		}

		public long GetSize( int idx )
		{
			if ( idx < 0 || idx >= items.Count )
			{
				throw new System.ArgumentException( "Index out of range" );
			}
			return items[ idx ].Size;
		}

		public FileAttributes GetAttributes( int idx )
		{
			if ( idx < 0 || idx >= items.Count )
			{
				throw new System.ArgumentException( "Index out of range" );
			}
			return items[ idx ].Attributes;
		}

		public string GetName( int idx )
		{
			if ( idx < 0 || idx >= items.Count )
			{
				throw new System.ArgumentException( "Index out of range" );
			}
			return items[ idx ].Name;
		}

		public string GetNameNoExt( int idx )
		{
			if ( idx < 0 || idx >= items.Count )
			{
				throw new System.ArgumentException( "Index out of range" );
			}
			return Path.GetFileNameWithoutExtension( items[ idx ].Name );
		}

		public string GetExt( int idx )
		{
			if ( idx < 0 || idx >= items.Count )
			{
				throw new System.ArgumentException( "Index out of range" );
			}
			return Path.GetExtension( items[ idx ].Name );
		}

		public string GetNameU( int idx )
		{
			if ( idx < 0 || idx >= items.Count )
			{
				throw new System.ArgumentException( "Index out of range" );
			}
			// Upper-cased with the invariant culture, the same form used by SetFileList and
			// MatchMask.
			return items[ idx ].Name.ToUpperInvariant();
		}

		public string GetFullName( int idx )
		{
			if ( idx < 0 || idx >= items.Count )
			{
				throw new System.ArgumentException( "Index out of range" );
			}
			DirectoryItem tempItem = items[ idx ];
			// After a disk load, pathName holds the absolute form resolved from the current
			// directory, so this returns a full path.
			return Path.Combine( pathName, tempItem.Name );
		}

		/// <summary>
		/// Names are upper-cased so that InFileList matches regardless of case; a null list just
		/// clears it, which removes the name restriction.
		/// </summary>
		public void SetFileList( List<string> fileList )
		{
			this.fileList.Clear();
			if ( fileList != null )
			{
				foreach ( string item in fileList )
				{
					this.fileList.Add( item.ToUpperInvariant() );
				}
			}
		}

		public void SetFileList( string oneFile )
		{
			fileList.Clear();
			fileList.Add( oneFile.ToUpperInvariant() );
		}

		/// <summary>
		/// Loads from disk with no checksums and no entry left out by path.
		/// </summary>
		public bool LoadDirectory()
		{
			return LoadDirectory( false, string.Empty );
		}

		/// <summary>
		/// Lists the immediate folders and then the files of folder inside zipFile, applying the
		/// same filters as the disk load but computing no checksums. Disk figures stay zero, and a
		/// timestamp the archive does not carry stays Common.NoDate().
		/// </summary>
		public bool LoadDirectory( string folder, ZipArchive zip, DiskFile zipFile )
		{
			stopProcess = false;
			errorMessage = string.Empty;
			bool success = true;
			DirectoryItem directoryItem = new DirectoryItem();
			totalFree = 0;
			userFree = 0;
			capacity = 0;
			items.Clear();
			try
			{
				ZippedFolder zippedFolder = new ZippedFolder( zipFile, folder );

				AbstractFile[] list = zippedFolder.GetFiles( false );
				AbstractFolder[] folderList = zippedFolder.GetFolders( false );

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

				DirectoryItem tempItem;
				bool skip;
				foreach ( AbstractFolder f in folderList )
				{
					directoryItem.Name = f.Name;
					directoryItem.Attributes = f.Attributes;
					skip = false;
					// Device, offline and reparse-point entries are skipped before any other
					// filter.
					if ( ( directoryItem.Attributes & FileAttributes.Device ) != 0 )
					{
						skip = true;
					}
					if ( ( directoryItem.Attributes & FileAttributes.Offline ) != 0 )
					{
						skip = true;
					}
					if ( ( directoryItem.Attributes & FileAttributes.ReparsePoint ) != 0 )
					{
						skip = true;
					}
					if ( !skip )
					{
						directoryItem.Modified = Common.NoDate();
						directoryItem.Created = Common.NoDate();
						directoryItem.Accessed = Common.NoDate();
						directoryItem.Folder = true;

						if ( f.HasCreationDateTime )
						{
							directoryItem.Created = f.CreationDateTime;
						}
						if ( f.HasLastAccessDateTime )
						{
							directoryItem.Accessed = f.LastAccessDateTime;
						}
						if ( f.HasLastWriteDateTime )
						{
							directoryItem.Modified = f.LastWriteDateTime;
						}
						directoryItem.Size = 0;
						directoryItem.Selected = false;
						// Folders are added only when OnlyFiles is off and they pass PassesFilter;
						// the file name list never applies to folders.
						if ( !onlyFiles )
						{
							if ( PassesFilter( ref directoryItem ) )
							{
								// A blank item is appended and then filled at index totalEntries,
								// which equals the new last slot because totalEntries tracks
								// items.Count; the struct copy has to be written back.
								items.Add( new DirectoryItem() );
								tempItem = items[ totalEntries ];
								tempItem.Accessed = directoryItem.Accessed;
								tempItem.Attributes = directoryItem.Attributes;
								tempItem.Created = directoryItem.Created;
								tempItem.Folder = directoryItem.Folder;
								tempItem.Modified = directoryItem.Modified;
								tempItem.Name = directoryItem.Name;
								tempItem.Priority = directoryItem.Priority;
								tempItem.Selected = directoryItem.Selected;
								tempItem.Size = directoryItem.Size;
								tempItem.CRC = 0;
								items[ totalEntries++ ] = tempItem;
								++totalFolders;
							}
						}
					}
				}

				foreach ( AbstractFile f in list )
				{
					directoryItem.Name = f.Name;
					directoryItem.Attributes = f.Attributes;
					skip = false;
					if ( ( directoryItem.Attributes & FileAttributes.Device ) != 0 )
					{
						skip = true;
					}
					if ( ( directoryItem.Attributes & FileAttributes.Offline ) != 0 )
					{
						skip = true;
					}
					if ( ( directoryItem.Attributes & FileAttributes.ReparsePoint ) != 0 )
					{
						skip = true;
					}
					if ( !skip )
					{
						directoryItem.Modified = Common.NoDate();
						directoryItem.Created = Common.NoDate();
						directoryItem.Accessed = Common.NoDate();
						if ( f.HasCreationDateTime )
						{
							directoryItem.Created = f.CreationDateTime;
						}
						if ( f.HasLastAccessDateTime )
						{
							directoryItem.Accessed = f.LastAccessDateTime;
						}
						if ( f.HasLastWriteDateTime )
						{
							directoryItem.Modified = f.LastWriteDateTime;
						}
						directoryItem.Folder = false;
						directoryItem.Size = (long)f.Size;
						directoryItem.Selected = false;

						if ( !onlyFolders )
						{
							skip = false;
							// A file must both appear in the name list, when one is set, and pass
							// PassesFilter.
							if ( !InFileList( directoryItem.Name ) )
							{
								skip = true;
							}
							if ( !PassesFilter( ref directoryItem ) )
							{
								skip = true;
							}
							if ( !skip )
							{
								items.Add( new DirectoryItem() );
								tempItem = items[ totalEntries ];
								tempItem.Accessed = directoryItem.Accessed;
								tempItem.Attributes = directoryItem.Attributes;
								tempItem.Created = directoryItem.Created;
								tempItem.Folder = directoryItem.Folder;
								tempItem.Modified = directoryItem.Modified;
								tempItem.Name = directoryItem.Name;
								tempItem.Priority = directoryItem.Priority;
								tempItem.Selected = directoryItem.Selected;
								tempItem.Size = directoryItem.Size;
								tempItem.CRC = 0;
								items[ totalEntries++ ] = tempItem;
								totalBytes += directoryItem.Size;
								++totalFiles;
							}
						}
					}
				}
				// The list is sorted only after a successful read; on an exception, whatever was
				// added before the failure stays unsorted.
				Sort();
			}
			catch ( Xceed.FileSystem.ItemDoesNotExistException )
			{
				errorMessage = "Can't find path folder name : " + folder;
				success = false;
			}
			catch ( Exception ex )
			{
				success = false;
			    errorMessage = ex.Message;
			}
			return success;
		}

		/// <summary>
		/// calcCrc computes a checksum for each accepted file; fileStream is a full path to leave
		/// out of the listing, compared without regard to case, and an empty string turns that off.
		/// Enumeration runs relative to the current directory, which is changed to pathName and
		/// restored afterwards; because the current directory belongs to the whole process,
		/// relative paths used elsewhere resolve against pathName until then.
		/// </summary>
		public bool LoadDirectory( bool calcCrc, string fileStream )
		{
			stopProcess = false;
			errorMessage = string.Empty;
			bool success = true;
			DirectoryItem directoryItem = new DirectoryItem();
			totalFree = 0;
			userFree = 0;
			capacity = 0;
			items.Clear();
			string dir = string.Empty;
			bool skip;
			IntPtr searchHandle = new IntPtr( -1 );
			IntPtr invalidHandleValue = new IntPtr( -1 );
			bool checkResidual = fileStream.Length > 0;
			try
			{
                // Throwing here reaches the catch below while dir is still empty, so the current
                // directory is not touched.
                if (!System.IO.Directory.Exists(pathName))
				{
					throw new System.ArgumentException( "Path : " + pathName + " doesn't exist" );
				}
                dir = System.IO.Directory.GetCurrentDirectory();
                System.IO.Directory.SetCurrentDirectory( pathName );
                // Reading the directory back replaces pathName with its absolute form, which
                // GetFullName and the fileStream comparison then use.
                pathName = System.IO.Directory.GetCurrentDirectory();

				if ( diskStats )
				{
					// A failed disk query ends the load with "Can't get disk information" as the
					// error.
					if ( !WinAPI.GetDiskFreeSpaceEx( pathName, out userFree,
													  out capacity, out totalFree ) )
					{
						throw new Exception( "Can't get disk information" );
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
				selectedEntries = 0;
				selectedFiles = 0;
				selectedFolders = 0;

				WinAPI.WIN32_FIND_DATA win32FindData = new WinAPI.WIN32_FIND_DATA();
				// The pattern is relative, so it lists the current directory, which now is
				// pathName.
				searchHandle = WinAPI.FindFirstFile( @"*.*", ref win32FindData );
				// When nothing is found, this returns early with the working directory restored as
				// at the end.
				if ( searchHandle == invalidHandleValue )
				{
					System.IO.Directory.SetCurrentDirectory( dir );
					return true;
				}

				int returnResult;
				WinAPI.FILETIME searchFileLocalTime = new WinAPI.FILETIME();
				WinAPI.SYSTEMTIME searchFileSysTime = new WinAPI.SYSTEMTIME();
				DirectoryItem tempItem;

				do
				{
					// Checked before each entry, so a handler that sets StopProcess during
					// checksum progress stops the load at the next entry with "Cancelled by user".
					if ( stopProcess )
					{
						throw new Exception( "Cancelled by user" );
					}

					// The "." and ".." entries are left out of the listing.
					if ( !( win32FindData.cFileName.Equals( @"." ) ||
						win32FindData.cFileName.Equals( @".." ) ) )
					{
						directoryItem.Name = win32FindData.cFileName;
						directoryItem.Attributes = ( FileAttributes )win32FindData.dwFileAttributes;
						skip = false;
						if ( ( directoryItem.Attributes & FileAttributes.Device ) != 0 )
						{
							skip = true;
						}
						if ( ( directoryItem.Attributes & FileAttributes.Offline ) != 0 )
						{
							skip = true;
						}
						if ( ( directoryItem.Attributes & FileAttributes.ReparsePoint ) != 0 )
						{
							skip = true;
						}
						if ( checkResidual )
						{
							// For example, with pathName C:\DATA and fileStream c:\data\out.zip,
							// the entry OUT.ZIP is skipped.
							if ( string.Compare( Path.Combine( pathName, win32FindData.cFileName ),
												fileStream, StringComparison.OrdinalIgnoreCase ) == 0 )
							{
								skip = true;
							}
						}
						if ( !skip )
						{
							directoryItem.Modified = Common.NoDate();
							directoryItem.Created = Common.NoDate();
							directoryItem.Accessed = Common.NoDate();

							// Each timestamp is converted from UTC file time to local time and
							// then split into calendar fields; if either conversion fails, the
							// field keeps Common.NoDate().
							if ( WinAPI.FileTimeToLocalFileTime( ref win32FindData.ftLastWriteTime, out searchFileLocalTime ) )
							{
								if ( WinAPI.FileTimeToSystemTime( ref searchFileLocalTime, out searchFileSysTime ) )
								{
									directoryItem.Modified = new DateTime( searchFileSysTime.wYear,
																			searchFileSysTime.wMonth,
																			searchFileSysTime.wDay,
																			searchFileSysTime.wHour,
																			searchFileSysTime.wMinute,
																			searchFileSysTime.wSecond,
																			searchFileSysTime.wMilliseconds,
																			System.DateTimeKind.Local );
								}
							}
							if ( WinAPI.FileTimeToLocalFileTime( ref win32FindData.ftLastAccessTime, out searchFileLocalTime ) )
							{
								if ( WinAPI.FileTimeToSystemTime( ref searchFileLocalTime, out searchFileSysTime ) )
								{
									directoryItem.Accessed = new DateTime( searchFileSysTime.wYear,
																			searchFileSysTime.wMonth,
																			searchFileSysTime.wDay,
																			searchFileSysTime.wHour,
																			searchFileSysTime.wMinute,
																			searchFileSysTime.wSecond,
																			searchFileSysTime.wMilliseconds,
																			System.DateTimeKind.Local );
								}
							}
							if ( WinAPI.FileTimeToLocalFileTime( ref win32FindData.ftCreationTime, out searchFileLocalTime ) )
							{
								if ( WinAPI.FileTimeToSystemTime( ref searchFileLocalTime, out searchFileSysTime ) )
								{
									directoryItem.Created = new DateTime( searchFileSysTime.wYear,
																			searchFileSysTime.wMonth,
																			searchFileSysTime.wDay,
																			searchFileSysTime.wHour,
																			searchFileSysTime.wMinute,
																			searchFileSysTime.wSecond,
																			searchFileSysTime.wMilliseconds,
																			System.DateTimeKind.Local );
								}
							}
							directoryItem.Folder = ( ( ( directoryItem.Attributes ) & FileAttributes.Directory ) != 0 );
							if ( directoryItem.Folder )
							{
								directoryItem.Size = 0;
							}
							else
							{
								// The size arrives as two 32-bit halves; a high part of 1 and a
								// low part of 5 give 4,294,967,301 bytes.
								directoryItem.Size = ( ( ( long )( win32FindData.nFileSizeHigh ) ) << 32 ) + win32FindData.nFileSizeLow;
							}

							directoryItem.Selected = false;
							// Folders are listed only when OnlyFiles is off, and files only when
							// OnlyFolders is off.
							if ( directoryItem.Folder && !onlyFiles )
							{
								if ( PassesFilter( ref directoryItem ) )
								{
									items.Add( new DirectoryItem() );
									tempItem = items[ totalEntries ];
									tempItem.Accessed = directoryItem.Accessed;
									tempItem.Attributes = directoryItem.Attributes;
									tempItem.Created = directoryItem.Created;
									tempItem.Folder = directoryItem.Folder;
									tempItem.Modified = directoryItem.Modified;
									tempItem.Name = directoryItem.Name;
									tempItem.Priority = directoryItem.Priority;
									tempItem.Selected = directoryItem.Selected;
									tempItem.Size = directoryItem.Size;
									tempItem.CRC = 0;
									items[ totalEntries++ ] = tempItem;
									++totalFolders;
								}
							}
							else if ( !directoryItem.Folder && !onlyFolders )
							{
								skip = false;
								if ( !InFileList( directoryItem.Name ) )
								{
									skip = true;
								}
								if ( !PassesFilter( ref directoryItem ) )
								{
									skip = true;
								}
								if ( !skip )
								{
									items.Add( new DirectoryItem() );
									tempItem = items[ totalEntries ];
									tempItem.Accessed = directoryItem.Accessed;
									tempItem.Attributes = directoryItem.Attributes;
									tempItem.Created = directoryItem.Created;
									tempItem.Folder = directoryItem.Folder;
									tempItem.Modified = directoryItem.Modified;
									tempItem.Name = directoryItem.Name;
									tempItem.Priority = directoryItem.Priority;
									tempItem.Selected = directoryItem.Selected;
									tempItem.Size = directoryItem.Size;
									tempItem.CRC = 0;
									if ( calcCrc )
									{
										// A zero-byte progress event is raised first, then CalcCRC
										// reports the running byte count after each chunk.
										RaiseProgress( directoryItem.Name, 0 );
										// A failed checksum ends the load with its error.
										if ( !CalcCRC( Path.Combine( pathName, tempItem.Name ),
												out tempItem.CRC ) )
										{
											throw new Exception( errorMessage );
										}
									}
									items[ totalEntries++ ] = tempItem;
									totalBytes += directoryItem.Size;
									++totalFiles;
								}
							}
						}
					}
					// FindNextFile returns 0 when no entries remain, which ends the loop.
					returnResult = WinAPI.FindNextFile( searchHandle, ref win32FindData );
				} while ( returnResult != 0 );

				WinAPI.FindClose( searchHandle );
				// Marking the handle invalid keeps the catch from closing it a second time if
				// sorting throws.
				searchHandle = invalidHandleValue;
				IComparer<DirectoryItem> compare = new CompareDirectoryItems( sortMethod,
																					filesFirst,
																					sortFolders,
																					sortPriority );
				items.Sort( compare );
			}
			catch ( Exception ex )
			{
				// Closes the search handle only if it is still open when the exception occurs.
				if ( searchHandle != invalidHandleValue )
				{
					WinAPI.FindClose( searchHandle );
				}
				success = false;
				errorMessage = ex.Message;
			}

			// dir is set only after the path check passes, so the directory is restored exactly
			// when it was changed.
			if ( dir.Length > 0 )
			{
			    System.IO.Directory.SetCurrentDirectory( dir );
			}
			return success;
		}

		/// <summary>
		/// entries is cleared and then refilled with the file names when files is true, or the
		/// folder names otherwise, in the current sorted order.
		/// </summary>
		public void GetList( bool files, List<string> entries )
		{
			entries.Clear();
			for ( int pos = 0; pos < items.Count; ++pos )
			{
				if ( IsFolder( pos ) )
				{
					if ( !files )
					{
						entries.Add( GetName( pos ) );
					}
				}
				else
				{
					if ( files )
					{
						entries.Add( GetName( pos ) );
					}
				}
			}
		}

		private void RaiseProgress( string fileName, long bytes )
		{
			if ( DirHelperEvent != null )
			{
				DirHelperEventArgs eventArgs = new DirHelperEventArgs();
				eventArgs.ByteCount = bytes;
				eventArgs.FileName = fileName;
				// StopProcess starts false for each event, so a later event whose handler leaves
				// it alone clears an earlier request to stop.
				eventArgs.StopProcess = false;
				DirHelperEvent( eventArgs );
				stopProcess = eventArgs.StopProcess;
			}
		}

		/// <summary>
		/// With no list set, every name passes; otherwise only an exact, case-insensitive match
		/// passes, with no wildcards.
		/// </summary>
		private bool InFileList( string name )
		{
			if ( fileList.Count == 0 )
			{
				return true;
			}
			if ( fileList.IndexOf( name.ToUpperInvariant() ) >= 0 )
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Checks run in order: attributes, then for folders the include masks, or for files the
		/// dates, sizes and include masks, and finally the exclude masks. For example, include
		/// "*.TXT" with exclude "README.TXT" keeps NOTES.TXT and drops README.TXT. The item is only
		/// read.
		/// </summary>
		private bool PassesFilter( ref DirectoryItem item )
		{
			if ( !allowHidden )
			{
				if ( ( item.Attributes & FileAttributes.Hidden ) != 0 )
				{
					return false;
				}
			}

			if ( !allowSystem )
			{
				if ( ( item.Attributes & FileAttributes.System ) != 0 )
				{
					return false;
				}
			}

			if ( !allowArchive )
			{
				if ( ( item.Attributes & FileAttributes.Archive ) != 0 )
				{
					return false;
				}
			}

			if ( !allowReadOnly )
			{
				if ( ( item.Attributes & FileAttributes.ReadOnly ) != 0 )
				{
					return false;
				}
			}

			if ( ( item.Attributes & FileAttributes.Offline ) != 0 )
			{
				return false;
			}

			if ( item.Folder )
			{
				// An empty include list counts as a match, so every folder passes this step.
				bool found = ( includeFolders.Count == 0 );
				foreach ( string mask in includeFolders )
				{
					if ( MatchMask( mask, item.Name ) )
					{
						found = true;
						break;
					}
				}
				if ( !found )
				{
					return false;
				}
			}
			else
			{
				DateTime tempTime;
				if ( dateFilterType != Constants.DateFilter.None )
				{
					if ( dateFilterType == Constants.DateFilter.Accessed )
					{
						tempTime = item.Accessed;
					}
					else if ( dateFilterType == Constants.DateFilter.Created )
					{
						tempTime = item.Created;
					}
					else
					{
						tempTime = item.Modified;
					}
					// While a date filter is active, a file with no value in the chosen field is
					// rejected.
					if ( tempTime == Common.NoDate() )
					{
						return false;
					}
					if ( minDate != Common.NoDate() )
					{
						if ( tempTime < minDate )
						{
							return false;
						}
					}
					if ( maxDate != Common.NoDate() )
					{
						if ( tempTime > maxDate )
						{
							return false;
						}
					}
				}

				// Both size bounds are inclusive: with MinSize 100, a file of exactly 100 bytes
				// passes.
				if ( minSize != 0 )
				{
					if ( item.Size < minSize )
					{
						return false;
					}
				}
				if ( maxSize != 0 )
				{
					if ( item.Size > maxSize )
					{
						return false;
					}
				}

				bool found = ( includeFiles.Count == 0 );
				foreach ( string mask in includeFiles )
				{
					if ( MatchMask( mask, item.Name ) )
					{
						found = true;
						break;
					}
				}
				if ( !found )
				{
					return false;
				}
			}

			if ( item.Folder )
			{
				foreach ( string mask in excludeFolders )
				{
					if ( MatchMask( mask, item.Name ) )
					{
						return false;
					}
				}
			}
			else
			{
				foreach ( string mask in excludeFiles )
				{
					if ( MatchMask( mask, item.Name ) )
					{
						return false;
					}
				}
			}
			return true;
		}

		private bool MatchMask( string mask, string name )
		{
			// These masks match every name, even when a '!' mask is checked elsewhere; "!*" is not
			// among them, so it strips to "*" and matches nothing.
			if ( mask.Equals( @"*" ) ||
				mask.Equals( @"*.*" ) ||
				mask.Length == 0 )
			{
				return true;
			}
			bool reverse;
			// A leading '!' inverts the result and is removed, so "!*.TMP" leaves out the ".TMP"
			// names.
			if ( mask.Substring( 0, 1 ).Equals( @"!" ) )
			{
				reverse = true;
				mask = mask.Substring( 1 );
			}
			else
			{
				reverse = false;
			}

			name = name.ToUpperInvariant();
			mask = mask.ToUpperInvariant();

			int nameLength = name.Length;
			int maskLength = mask.Length;

			// A mask without a '.' is matched against the whole name, ignoring case, and a leading
			// '!' still inverts the result.
			int extOffset = mask.LastIndexOf( '.' );
			if ( extOffset < 0 )
			{
				return MatchPart( mask, name ) != reverse;
			}

			string maskNoExt;
			// A mask is split at its last '.' into a base and an extension, and the name is split
			// the same way below; both parts must match.
			if ( extOffset == 0 )
			{
				maskNoExt = string.Empty;
			}
			else
			{
				maskNoExt = mask.Substring( 0, extOffset );
			}

			string maskExt;
			if ( extOffset == maskLength - 1 )
			{
				maskExt = string.Empty;
			}
			else
			{
				maskExt = mask.Substring( extOffset + 1 );
			}

			// A name with no '.' gets an empty extension, so "*.TXT" fails against README while
			// "*." matches it, because an empty mask part matches only an empty name part.
			extOffset = name.LastIndexOf( '.' );
			string nameNoExt;
			string nameExt;
			if ( extOffset < 0 )
			{
				nameNoExt = name;
				nameExt = string.Empty;
			}
			else
			{
				if ( extOffset == 0 )
				{
					nameNoExt = string.Empty;
				}
				else
				{
					nameNoExt = name.Substring( 0, extOffset );
				}
				if ( extOffset == nameLength - 1 )
				{
					nameExt = string.Empty;
				}
				else
				{
					nameExt = name.Substring( extOffset + 1 );
				}
			}

			// For example, "*.TXT" against README.TXT compares "*" with README and "TXT" with TXT;
			// both match.
			if ( MatchPart( maskNoExt, nameNoExt ) )
			{
				if ( MatchPart( maskExt, nameExt ) )
				{
					if ( reverse )
					{
						return false;
					}
					return true;
				}
			}
			if ( reverse )
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Matches one mask part against one name part, with '?' matching any single character;
		/// both are already upper-cased by MatchMask.
		/// </summary>
		private bool MatchPart( string mask, string name )
		{
			int starCount = 0;
			int starIndex = 0;
			int maskLength = mask.Length;
			int nameLength = name.Length;
			int i;
			int j;

			// Counts the stars and remembers where the last one is, which selects the branch
			// below.
			for ( i = 0; i < maskLength; ++i )
			{
				if ( mask[ i ] == '*' )
				{
					starIndex = i;
					++starCount;
				}
			}

			// A mask that begins and ends with '*' becomes a substring search for the text in
			// between as written, so "*AB*" matches XABY.
			if ( maskLength > 2 )
			{
				if ( mask[ 0 ] == '*' && mask[ maskLength - 1 ] == '*' )
				{
					return ( name.IndexOf( mask.Substring( 1, maskLength - 2 ) ) >= 0 );
				}
			}

			// With two or more stars that are not both at the ends, the name must equal the mask
			// character for character; "A*B*C" matches only the literal text A*B*C.
			if ( starCount > 1 )
			{
				return ( string.Compare( name, mask, StringComparison.Ordinal ) == 0 );
			}

			// Without a star, the lengths must be equal and each position must match or be '?';
			// "R?AD" matches READ but not READS.
			if ( starCount == 0 )
			{
				if ( maskLength != nameLength )
				{
					return false;
				}
				for ( i = 0; i < maskLength; ++i )
				{
					if ( mask[ i ] != '?' )
					{
						if ( mask[ i ] != name[ i ] )
						{
							return false;
						}
					}
				}
				return true;
			}
			if ( maskLength == 1 )
			{
				return true;
			}

			// Leading star: the mask is compared with the end of the name, right to left; "*AB"
			// matches XAB, and against B it runs out of name and fails.
			if ( starIndex == 0 )
			{
				i = maskLength - 1;
				j = nameLength - 1;
				while ( mask[ i ] != '*' )
				{
					if ( j < 0 )
					{
						return false;
					}
					if ( mask[ i ] != '?' )
					{
						if ( mask[ i ] != name[ j ] )
						{
							return false;
						}
					}
					--i;
					--j;
				}
				return true;
			}
			// Trailing star: the mask is compared with the start of the name, left to right; "AB*"
			// fails against A once i reaches the name length.
			if ( starIndex == maskLength - 1 )
			{
				i = 0;
				j = name.Length;
				while ( mask[ i ] != '*' )
				{
					if ( i == j )
					{
						return false;
					}
					if ( mask[ i ] != '?' )
					{
						if ( mask[ i ] != name[ i ] )
						{
							return false;
						}
					}
					++i;
				}
				return true;
			}
			// Star in the middle: the tail and the head are checked separately, so "A*Z" matches
			// "AZ" and "ABZ"; a name too short for both is refused, so the checks never overlap.
			if ( nameLength < maskLength - 1 )
			{
				return false;
			}
			// The part after the star is checked from the right end, and then the part before it
			// from the left end.
			i = maskLength - 1;
			j = nameLength - 1;
			while ( mask[ i ] != '*' )
			{
				if ( j < 0 )
				{
					return false;
				}
				if ( mask[ i ] != '?' && mask[ i ] != name[ j ] )
				{
					return false;
				}
				--i;
				--j;
			}
			i = 0;
			j = name.Length;
			while ( mask[ i ] != '*' )
			{
				if ( i == j )
				{
					return false;
				}
				if ( mask[ i ] != '?' )
				{
					if ( mask[ i ] != name[ i ] )
					{
						return false;
					}

				}
				++i;
			}
			return true;
		}

		/// <summary>
		/// Folds the first 'size' bytes of data into the running crc using the table, one byte
		/// per step. The caller sets the start value to 0xffffffff and inverts the result when
		/// done.
		/// </summary>
		private void UpdateCrc( byte[] data, int size )
		{
			for ( int i = 0; i < size; ++i )
			{
				// The low byte of the register XORed with the data byte selects the table entry,
				// which is XORed into the register shifted right by one byte.
				byte index = ( byte )( ( crc & 0xff ) ^ data[ i ] );
				crc = ( crc >> 8 ) ^ crcTable[ index ];
			}
		}

		/// <summary>
		/// Tab-joins the masks as SetFilter expects; an empty list, or one holding a single empty
		/// mask, becomes an empty string, and both are read back as no restriction.
		/// </summary>
		private string JoinList( List<string> list )
		{
			System.Text.StringBuilder res = new System.Text.StringBuilder();
			for ( int i = 0; i < list.Count; ++i )
			{
				if ( i != 0 )
				{
					res.Append( '\t' );
				}
				res.Append( list[ i ] );
			}
			return res.ToString();
		}

		/// <summary>
		/// A value type, so reading it from the list yields a copy and every change has to be
		/// stored back by index. CRC stays 0 unless the disk load computed it, and Priority 0 sorts
		/// after every nonzero priority.
		/// </summary>
		public struct DirectoryItem
		{
			public bool Folder;
			public string Name;
			public Int64 Size;
			public DateTime Created;
			public DateTime Modified;
			public DateTime Accessed;
			public FileAttributes Attributes;
			public bool Selected;
			public uint CRC;
			public Int16 Priority;
		}

		/// <summary>
		/// Ascending and descending pairs for each key; AscName is the default set by Initialize.
		/// </summary>
		public enum SortMethod
		{
			AscName = 0, DecName, AscType, DecType, AscSize, DecSize,
			AscModified, DecModified, AscCreated, DecCreated, AscAccessed, DecAccessed
		}

		/// <summary>
		/// Orders entries in stages: folders and files apart first, then priority when enabled,
		/// then the chosen key, with a tie on the key falling back to ascending name.
		/// </summary>
		private class CompareDirectoryItems : IComparer<DirectoryItem>
		{
			private DirHelper.SortMethod method;
			private bool filesFirst;
			private bool sortFolders;
			private bool sortPriority;

			public CompareDirectoryItems( DirHelper.SortMethod method, bool filesFirst,
										bool sortFolders, bool sortPriority )
			{
				this.filesFirst = filesFirst;
				this.method = method;
				this.sortFolders = sortFolders;
				this.sortPriority = sortPriority;
			}

			public int Compare( DirectoryItem x, DirectoryItem y )
			{
				DirHelper.SortMethod theMethod = method;
				int res = 0;
				bool same = false;

				// Folders come before files unless filesFirst is set, and then files come first.
				if ( x.Folder )
				{
					if ( !y.Folder )
					{
						if ( filesFirst )
						{
							return 1;
						}
						return -1;
					}
				}
				if ( y.Folder )
				{
					if ( !x.Folder )
					{
						if ( filesFirst )
						{
							return -1;
						}
						return 1;
					}
				}

				// Nonzero priorities come before zero, higher values first; priorities 3, 0 and 7
				// sort as 7, 3, 0.
				if ( sortPriority )
				{
					if ( x.Priority != y.Priority )
					{
						if ( x.Priority == 0 )
						{
							return 1;
						}
						if ( y.Priority == 0 )
						{
							return -1;
						}
						if ( x.Priority > y.Priority )
						{
							return -1;
						}
						if ( x.Priority < y.Priority )
						{
							return 1;
						}
						return 0;
					}
				}
				// Unless sortFolders is set, two folders always sort by ascending name, even under
				// DecName or DecSize.
				if ( x.Folder && y.Folder )
				{
					if ( !sortFolders )
					{
						same = true;
					}
				}
				// AscName and DecName have no case here and are resolved by the name comparison
				// after the switch.
				switch ( method )
				{
					case DirHelper.SortMethod.AscSize:
						if ( x.Size == y.Size )
						{
							same = true;
						}
						else if ( x.Size < y.Size )
						{
							res = -1;
						}
						else
						{
							res = 1;
						}
						break;

					case DirHelper.SortMethod.DecSize:
						// Folders all have Size 0, so two folders sorted by size tie and fall back
						// to name.
						if ( x.Size == y.Size )
						{
							same = true;
						}
						else if ( x.Size > y.Size )
						{
							res = -1;
						}
						else
						{
							res = 1;
						}
						break;

					case DirHelper.SortMethod.AscModified:
						if ( x.Modified.Equals( y.Modified ) )
						{
							same = true;
						}
						else if ( x.Modified < y.Modified )
						{
							res = -1;
						}
						else
						{
							res = 1;
						}
						break;

					case DirHelper.SortMethod.DecModified:
						if ( x.Modified.Equals( y.Modified ) )
						{
							same = true;
						}
						else if ( x.Modified > y.Modified )
						{
							res = -1;
						}
						else
						{
							res = 1;
						}
						break;

					case DirHelper.SortMethod.AscCreated:
						if ( x.Created.Equals( y.Created ) )
						{
							same = true;
						}
						else if ( x.Created < y.Created )
						{
							res = -1;
						}
						else
						{
							res = 1;
						}
						break;

					case DirHelper.SortMethod.DecCreated:
						if ( x.Created.Equals( y.Created ) )
						{
							same = true;
						}
						else if ( x.Created > y.Created )
						{
							res = -1;
						}
						else
						{
							res = 1;
						}
						break;

					case DirHelper.SortMethod.AscAccessed:
						if ( x.Accessed.Equals( y.Accessed ) )
						{
							same = true;
						}
						else if ( x.Accessed < y.Accessed )
						{
							res = -1;
						}
						else
						{
							res = 1;
						}
						break;

					case DirHelper.SortMethod.DecAccessed:
						if ( x.Accessed.Equals( y.Accessed ) )
						{
							same = true;
						}
						else if ( x.Accessed > y.Accessed )
						{
							res = -1;
						}
						else
						{
							res = 1;
						}
						break;

					// Extensions are taken with Path.GetExtension, so a name without one sorts by
					// an empty extension; equal extensions fall back to ascending name.
					case DirHelper.SortMethod.AscType:
					case DirHelper.SortMethod.DecType:
						string xExt = Path.GetExtension( x.Name );
						string yExt = Path.GetExtension( y.Name );

						if ( xExt.Equals( yExt ) )
						{
							same = true;
						}
						else
						{
							res = string.Compare( xExt, yExt );
							if ( res < 0 )
							{
								if ( theMethod == DirHelper.SortMethod.DecType )
								{
									res = 1;
								}
								else
								{
									res = -1;
								}
							}
							else if ( res > 0 )
							{
								if ( theMethod == DirHelper.SortMethod.DecType )
								{
									res = -1;
								}
								else
								{
									res = 1;
								}
							}
						}
						break;
				}
				// Any tie on the chosen key, including ties under descending methods, is broken by
				// ascending name.
				if ( same )
				{
					theMethod = DirHelper.SortMethod.AscName;
				}
				if ( theMethod == DirHelper.SortMethod.AscName )
				{
					// The name comparison result is reduced to -1, 0 or 1, and the DecName branch
					// below flips its sign.
					res = string.Compare( x.Name, y.Name );
					if ( res < 0 )
					{
						res = -1;
					}
					else if ( res > 0 )
					{
						res = 1;
					}
				}
				else if ( theMethod == DirHelper.SortMethod.DecName )
				{
					res = string.Compare( x.Name, y.Name );
					if ( res > 0 )
					{
						res = -1;
					}
					else if ( res < 0 )
					{
						res = 1;
					}
				}
				return res;
			}
		}
	}
}

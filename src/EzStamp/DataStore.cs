using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Threading;
using System.Drawing;
using EzSP;

namespace EzStamp {
	public class DataStore {
		public enum StorageType { Generic = 0, DefaultGrades, CustomFields, StringList, 
			Configuration, ImageList, GradeGroups, PowerSearch, FieldProfile, ReportProfile,
			TextData, PrinterConfig, WFID, SQL, Category, FDCMaker, ListCache, PWL,
			ColorGuide, Dealers, WaterMarks, Envelopes, LocSearchProfile, GlobalCache, 
			Schema, PatchFile, ReportSettings, FromToProfile, ReportCache, RapidMultiEntry,
			LicKeys, SnapShot, AdvFromToProfile, FeatureKD, Volumes, Features, VID_CID,
			FieldFilter, OneFieldProfile, ScottTypeRanges, KeyWordProfile, GridFields,
			PNCSearch, PNBSearch, FDCSearch, GRDSearch, SPriceProfile, ChangeHistory,
			GlobalData, CountrySelect, GradeCompProfile, GTReport, GTFieldProfile,
			GTFindProfile, GridFieldsCust, CustomReportMenus, QVDataCache, ImportExport,
			ToolButtons, MenuKeys, RMEProfile, BackupControl, FormSettings, QuickHelp,
			MasterUPM, MasterUPC, Blob, Extender, UpdateControl, SearchCache, TipsOfDay,
			ScottCache, EzSetup, HelpXRef, ExpPSD1, ExpPSD2, LineItemMaster, LineItemReport,
			LIFieldProfile, LineItemSettings, ViewCache, ReportTempSettings, PathList,
			CloudKey, CloudSettings, CloudControl, Blob64, PatchFile64};

		/// <summary>
		/// Header layout: 7-byte tag at 0, version int at 7, effective date at 11 (short year plus
		/// four bytes for month, day, hour and minute), checksum uint at 17, storage type int at
		/// 21. 7+4+6+4+4 = 25, so data starts at 25.
		/// </summary>
		public const int HEADER_SIZE = 25;

		private const int BUFFER_SIZE = 65536;
		private const string EZTAG="EZSTAMP";

		private string fileName;
		private string errorMessage;
		private bool opened;
		private FileStream dataFile;
		private int bufferSize;
		private bool readOnly;
		private uint[] crcTab;
		private uint crc;
		private int version;
		private bool enableCheck;

		private StorageType type;
		private EzEncrypt enc;

		private int ddYear;
		private int ddMonth;
		private int ddDay;
		private int ddHour;
		private int ddMinute;
		private int datePos;

		/// <summary>
		/// Only one encryption context per store. A second call throws until Close releases the
		/// first.
		/// </summary>
		public void SetVec(string eKey, string eVec, bool encrypt) {
			if (enc!=null) {
				throw new Exception("CTO already set.");
			}
			enc=new EzEncrypt();
			enc.SetKeys(eKey, eVec);
			if (!enc.InitCTO(encrypt)) {
				throw new Exception(enc.ErrorMessage);
			}
		}

		public int Version {
			get { return version; }
		}

		public FileStream DataFile {
			get { return dataFile; }
		}

		/// <summary>
		/// Rereads the date from disk and restores the caller's position. The time is dropped, and
		/// the cached dd fields are refreshed for CompareBuild.
		/// </summary>
		public DateTime EffectiveDate {
			get {
				if (!opened) {
					throw new Exception("Data store not opened.");
				}
				long pos;
				pos=dataFile.Position;
				dataFile.Position=datePos;
				ddYear=ReadShort();
				ddMonth=ReadByte();
				ddDay=ReadByte();
				ddHour=ReadByte();
				ddMinute=ReadByte();
				dataFile.Position=pos;
				return new DateTime(ddYear, ddMonth, ddDay, 0, 0, 0);
			}
		}

		/// <summary>
		/// Unlike EffectiveDate, this leaves the position just after the date field, not where the
		/// caller had it.
		/// </summary>
		public DateTime EffectiveDateTime {
			get {
				if (!opened) {
					throw new Exception("Data store not opened.");
				}
				dataFile.Position=datePos;
				ddYear=ReadShort();
				ddMonth=ReadByte();
				ddDay=ReadByte();
				ddHour=ReadByte();
				ddMinute=ReadByte();
				return new DateTime(ddYear, ddMonth, ddDay, ddHour, ddMinute, 0);
			}
		}

		/// <summary>
		/// Check file integrity before reading (for most stores)
		/// </summary>
		public bool EnableCRC {
			get { return enableCheck; }
			set { enableCheck=value; }
		}

		public string ErrorMessage {
			get { return errorMessage; }
		}

		public long Position {
			get {
				if (!opened) {
					throw new Exception("Data store not opened.");
				}
				return dataFile.Position;
			}
			set {
				if (!opened) {
					throw new Exception("Data store not opened.");
				}
				dataFile.Position=value;
			}
		}

		public long Size {
			get {
				if (!opened) {
					throw new Exception("Data store not opened.");
				}
				return dataFile.Length;
			}
		}
		
		public bool Opened {
			get { return opened; }
		}

		public bool ReadOnly {
			get { return readOnly; }
		}

		public string FileName {
			get { return fileName; }
			set { fileName=value; }
		}

		public StorageType FileType {
			get { return type; }
			set { type=value; }
		}

		/// <summary>
		/// Initialize object, specify name of data file and buffer size.
		/// </summary>
		public DataStore(string fileName, StorageType type, int bufferSize) {
			InitializeClass(fileName, type, bufferSize);
		}

		/// <summary>
		/// Initialize object, specify name of data file.
		/// </summary>
		public DataStore(string fileName, StorageType type) {
			InitializeClass(fileName, type, BUFFER_SIZE);
		}

		/// <summary>
		/// Creates a store with no file name, usable for the string conversions (NS2ES, ES2NS,
		/// IsESV) without opening a file.
		/// </summary>
		public DataStore(string eKey, string eVec, bool encrypt) {
			InitializeClass(string.Empty, StorageType.Generic, BUFFER_SIZE);
			enc=new EzEncrypt();
			enc.SetKeys(eKey, eVec);
			if (!enc.InitCTO(encrypt)) {
				throw new Exception(enc.ErrorMessage);
			}
		}

		/// <summary>
		/// Builds the lookup table for the reflected CRC-32 polynomial 0xEDB88320, so
		/// UpdateCheckSum can fold in one byte per table lookup. Entry 0 is 0 and entry 1 is
		/// 0x77073096. The running value starts at 0xFFFFFFFF and is stored inverted.
		/// </summary>
		private void InitializeClass(string fileName, StorageType type, int bufferSize) {		
			enc=null;
			crc=0xFFFFFFFF;
			uint uiPattern=0xEDB88320;
			crcTab=new uint[256];
			uint uiTemp=0;
			this.type=type;
			version=GetVersion(type);
			enableCheck=false;
			// Each entry is the index shifted right eight times, XORing in the polynomial whenever
			// the bit shifted out is 1.
			for (int iTable=0; iTable<256; iTable++) {
				uiTemp=(uint)iTable;
				for (int iBit=8; iBit>0; iBit--) {
					if ((uiTemp & 1)==1) {
						uiTemp=((uiTemp>>1) ^ uiPattern);
					} else {
						uiTemp>>=1;
					}
				}
				crcTab[iTable]=uiTemp;
			}
			dataFile=null;
			this.fileName=fileName;
			errorMessage=string.Empty;
			opened=false;
			this.bufferSize=bufferSize;
		}

		/// <summary>
		/// Resets deep seek position to the beginning of the file.
		/// </summary>
		public void Rewind() {
			if (!opened) {
				return;
			}
			dataFile.Position=HEADER_SIZE;
		}

		/// <summary>
		/// Open file and perform data integrity check.
		/// </summary>
		public bool Open() {
			return Open(false, false);
		}

		public bool Open(bool write, bool noCheck) {

			string s;
			bool retVal=false;
			uint fileCRC;
			long saveSize;
			byte[] buffer;
			bool opOpen;
			int iRetry;

			errorMessage=string.Empty;
			enableCheck=false;
			crc=0xFFFFFFFF;

			try {
				
				opOpen=false;
				iRetry=10;
				if (opened) {
					throw new Exception("File is already open.");
				}

				// Up to 10 attempts, 500 ms apart, so a file briefly held by another handle can
				// still be opened. Only the last exception message is kept.
				while(!opOpen && iRetry>0) {
					try {
						if (!write) {
							// Read mode shares reading with other readers. Write mode takes
							// exclusive access, so no one else can read while the checksum is
							// being rewritten.
							dataFile = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read, bufferSize);
							readOnly=true;
						} else {
							dataFile = new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None, bufferSize);
							readOnly=false;
						}
						opOpen=true;
					} catch (Exception ex) {
						iRetry-=1;
						Thread.Sleep(500);
						errorMessage=ex.Message;
					}
				}

				if (!opOpen) {
					opened=false;
					errorMessage="DataOpenError on "+fileName+": "+errorMessage;
					return false;
				}
				// Set before the header reads because every Read method refuses to run unless
				// opened is true.
				opened=true;

				s=ReadPString(EZTAG.Length);
				if (!s.Equals(EZTAG)) {
					throw new Exception("File format isn't valid.");
				}
				version=ReadInteger();
				// A file may have an equal or older version, but never a newer one than this build
				// defines for the type.
				if (version>GetVersion(type)) {
					throw new Exception("A newer version of EzStamp is required to open this file.");
				}

				// Remembered so EffectiveDate and SetDate can seek back to the date field later.
				datePos=(int)dataFile.Position;
				ddYear=ReadShort();
				ddMonth=ReadByte();
				ddDay=ReadByte();
				ddHour=ReadByte();
				ddMinute=ReadByte();

				fileCRC=ReadUint();
				// Counts every byte after the checksum field, from offset 21 to the end. Length
				// minus 7, 6, 4 and 4 is length minus 21, which is the storage type and all data.
				// The tag, version, date and checksum are never part of the checksum, so the date
				// can be rewritten without invalidating the file.
				saveSize=(dataFile.Length-EZTAG.Length-6-4-4);
				if (saveSize<=0) {
					throw new Exception("File size error.");
				}
				buffer=new byte[BUFFER_SIZE];

				// Skipping the check leaves enableCheck false, so nothing is accumulated during
				// later reads or writes on this handle.
				if (noCheck || saveSize>100000000) {		//ignore files over 100MB, time consuming to check
					enableCheck=false;
				} else {
					enableCheck=true;
					while (saveSize>0) {
						if (saveSize>=BUFFER_SIZE) {
							dataFile.Read(buffer, 0, BUFFER_SIZE);
							UpdateCheckSum(buffer, BUFFER_SIZE);
							saveSize-=BUFFER_SIZE;
						} else {
							dataFile.Read(buffer, 0, (int)saveSize);
							UpdateCheckSum(buffer, (int)saveSize);
							saveSize=0;
						}			
					}
					// The stored value is the inverted running CRC, matching what Close writes.
					if (~crc!=fileCRC) {
						throw new Exception("File is corrupted and can't be read.");
					}				
				}

				// Offset 21 = tag 7 + version 4 + date 6 + checksum 4, which is where the storage
				// type sits. This seek is needed because the checksum pass left the position at
				// end of file.
				dataFile.Position=EZTAG.Length+4+6+4;
				StorageType defType=(StorageType)ReadInteger();
				if (type != defType) {
					throw new Exception("The file being opened is not the expected format type.");
				}
 				retVal=true;

			} catch (Exception ex) {
				// On any failure the stream is released and the store is left closed, so Open can
				// be called again.
				opened=false;
				errorMessage="DataOpenError on "+fileName+": "+ex.Message;
				if (dataFile!=null) {
					dataFile.Close();
					dataFile.Dispose();
					dataFile=null;
				}
			}
			return retVal;

		}

		/// <summary>
		/// Like Open(false,false), but always verifies the checksum and accepts either patch
		/// storage type, switching this store's type to whichever the file holds. The version test
		/// still uses the type set before the call.
		/// </summary>
		public bool OpenPatch() {

			string s;
			bool retVal=false;
			uint fileCRC;
			long saveSize;
			byte[] buffer;
			bool opOpen;
			int iRetry;

			errorMessage=string.Empty;
			enableCheck=false;
			crc=0xFFFFFFFF;

			try {
				
				opOpen=false;
				iRetry=10;
				if (opened) {
					throw new Exception("File is already open.");
				}

				while(!opOpen && iRetry>0) {
					try {
						dataFile = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read, bufferSize);
						readOnly=true;
						opOpen=true;
					} catch (Exception ex) {
						iRetry-=1;
						Thread.Sleep(500);
						errorMessage=ex.Message;
					}
				}

				if (!opOpen) {
					opened=false;
					errorMessage="DataOpenError on "+fileName+": "+errorMessage;
					return false;
				}
				opened=true;

				s=ReadPString(EZTAG.Length);
				if (!s.Equals(EZTAG)) {
					throw new Exception("File format isn't valid.");
				}
				version=ReadInteger();
				if (version>GetVersion(type)) {
					throw new Exception("A newer version of EzStamp is required to open this file.");
				}

				datePos=(int)dataFile.Position;
				ddYear=ReadShort();
				ddMonth=ReadByte();
				ddDay=ReadByte();
				ddHour=ReadByte();
				ddMinute=ReadByte();

				fileCRC=ReadUint();
				saveSize=(dataFile.Length-EZTAG.Length-6-4-4);
				if (saveSize<=0) {
					throw new Exception("File size error.");
				}
				buffer=new byte[BUFFER_SIZE];

				// Unlike Open, there is no size cutoff: a patch is always fully verified.
				enableCheck=true;
				while (saveSize>0) {
					if (saveSize>=BUFFER_SIZE) {
						dataFile.Read(buffer, 0, BUFFER_SIZE);
						UpdateCheckSum(buffer, BUFFER_SIZE);
						saveSize-=BUFFER_SIZE;
					} else {
						dataFile.Read(buffer, 0, (int)saveSize);
						UpdateCheckSum(buffer, (int)saveSize);
						saveSize=0;
					}			
				}
				if (~crc!=fileCRC) {
					throw new Exception("File is corrupted and can't be read.");
				}				

				dataFile.Position=EZTAG.Length+4+6+4;
				StorageType defType=(StorageType)ReadInteger();
				if (defType==StorageType.PatchFile64) type=StorageType.PatchFile64;	
				else if (defType==StorageType.PatchFile) type=StorageType.PatchFile;
				else throw new Exception("The file being opened is not the expected format type.");
 				retVal=true;

			} catch (Exception ex) {
				opened=false;
				errorMessage="DataOpenError on "+fileName+": "+ex.Message;
				if (dataFile!=null) {
					dataFile.Close();
					dataFile.Dispose();
					dataFile=null;
				}
			}
			return retVal;

		}

		/// <summary>
		/// Opens Blob or Blob64 files without verifying the checksum. The stored value is read only
		/// to move past it, and enableCheck stays false, so writes through this handle do not
		/// accumulate a checksum.
		/// </summary>
		public bool OpenBlob(bool write) {

			string s;
			bool retVal=false;
			long saveSize;
			bool opOpen;
			int iRetry;

			errorMessage=string.Empty;
			enableCheck=false;
			crc=0xFFFFFFFF;

			try {
				
				opOpen=false;
				iRetry=10;
				if (opened) {
					throw new Exception("File is already open.");
				}

				while(!opOpen && iRetry>0) {
					try {
						if (!write) {
							dataFile = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read, bufferSize);
							readOnly=true;
						} else {
							dataFile = new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None, bufferSize);
							readOnly=false;
						}
						opOpen=true;
					} catch (Exception ex) {
						iRetry-=1;
						Thread.Sleep(500);
						errorMessage=ex.Message;
					}
				}

				if (!opOpen) {
					opened=false;
					errorMessage="DataOpenError on "+fileName+": "+errorMessage;
					return false;
				}
				opened=true;

				s=ReadPString(EZTAG.Length);
				if (!s.Equals(EZTAG)) {
					throw new Exception("File format isn't valid.");
				}
				version=ReadInteger();
				if (version>GetVersion(type)) {
					throw new Exception("A newer version of EzStamp is required to open this file.");
				}

				datePos=(int)dataFile.Position;
				ddYear=ReadShort();
				ddMonth=ReadByte();
				ddDay=ReadByte();
				ddHour=ReadByte();
				ddMinute=ReadByte();
				// Skips the stored checksum so the position stays aligned with the header layout.
				ReadUint();
				saveSize=(dataFile.Length-EZTAG.Length-6-4-4);
				if (saveSize<=0) {
					throw new Exception("File size error.");
				}
				enableCheck=false;

				dataFile.Position=EZTAG.Length+4+6+4;
				StorageType defType=(StorageType)ReadInteger();
				if (defType==StorageType.Blob) type=defType;
				else if (defType==StorageType.Blob64) type=defType;
				else throw new Exception("The file being opened is not the expected format type.");
 				retVal=true;

			} catch (Exception ex) {
				opened=false;
				errorMessage="DataOpenError on "+fileName+": "+ex.Message;
				if (dataFile!=null) {
					dataFile.Close();
					dataFile.Dispose();
					dataFile=null;
				}
			}
			return retVal;

		}

		/// <summary>
		/// Probes an unknown file, reporting its type, version and effective date instead of
		/// requiring a match. There is no version limit and no retry loop. The out values keep
		/// their defaults (Generic, 0, NoDate) when opening fails.
		/// </summary>
		public bool Open(out StorageType type, out int fileVersion, out DateTime effective, bool noCrc) {

			string s;
			bool retVal=false;
			uint fileCRC;
			long saveSize;
			byte[] buffer;

			errorMessage=string.Empty;
			enableCheck=false;
			crc=0xFFFFFFFF;
			fileVersion=0;
			effective=Common.NoDate();
			type=StorageType.Generic;

			try {
				
				if (opened) {
					throw new Exception("File is already open.");
				}
				dataFile = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read, bufferSize);
				readOnly=true;
				opened=true;

				s=ReadPString(EZTAG.Length);
				if (!s.Equals(EZTAG)) {
					throw new Exception("File format isn't valid.");
				}
				version=ReadInteger();
				fileVersion=version;

				datePos=(int)dataFile.Position;
				ddYear=ReadShort();
				ddMonth=ReadByte();
				ddDay=ReadByte();
				ddHour=ReadByte();
				ddMinute=ReadByte();
				// Unlike EffectiveDate, this keeps hour and minute. An invalid stored date throws
				// here and makes the open fail.
				effective=new DateTime(ddYear, ddMonth, ddDay, ddHour, ddMinute, 0);

				fileCRC=ReadUint();
				// Casting Length to int limits this overload to files under 2 GB.
				saveSize=(int)dataFile.Length-EZTAG.Length-6-4-4;
				if (saveSize<=0) {
					throw new Exception("File size error.");
				}
				buffer=new byte[BUFFER_SIZE];

				if (noCrc || saveSize>100000000) {		//ignore files over 100MB, time consuming to check
					enableCheck=false;
				} else {		//check file integrity if requested
					enableCheck=true;
					while (saveSize>0) {
						if (saveSize>=BUFFER_SIZE) {
							dataFile.Read(buffer, 0, BUFFER_SIZE);
							UpdateCheckSum(buffer, BUFFER_SIZE);
							saveSize-=BUFFER_SIZE;
						} else {
							dataFile.Read(buffer, 0, (int)saveSize);
							UpdateCheckSum(buffer, (int)saveSize);
							saveSize=0;
						}			
					}
					if (~crc!=fileCRC) {
						throw new Exception("File is corrupted and can't be read.");
					}				
				}

				dataFile.Position=EZTAG.Length+4+6+4;
				this.type=(StorageType)ReadInteger();
				type=this.type;
 				retVal=true;

			} catch (Exception ex) {
				opened=false;
				errorMessage="DataOpenError on "+fileName+": "+ex.Message;
				if (dataFile!=null) {
					dataFile.Close();
					dataFile.Dispose();
					dataFile=null;
				}
			}
			return retVal;

		}

 		public bool Create(bool overWrite) {
			return Create(overWrite, true);
		}

		/// <summary>
		/// Writes a fresh header. The version and date are written while the check is off, and it
		/// is turned on just before the storage type, so the checksum covers exactly the type and
		/// data, matching what Open verifies.
		/// </summary>
		public bool Create(bool overWrite, bool enableCRC) {

			bool retVal=false;
			DateTime now;

			errorMessage=string.Empty;
			enableCheck=false;
			crc=0xFFFFFFFF;

			try {
				
				// With overWrite false an existing file is rejected. Otherwise it is deleted
				// first, because CreateNew fails on an existing path.
				if (!overWrite && File.Exists(fileName)) {
					throw new Exception("File name already exists.");
				}
				if (opened) {
					throw new Exception("File is already open.");
				}
				if (!Common.SafeDelete(fileName)) {
					throw new Exception("Unable to delete file "+fileName+".");
				}

				dataFile = new FileStream(fileName, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None, bufferSize);
				readOnly=false;
				opened=true;

				WritePString(EZTAG, false);
				WriteInteger(version);

				datePos=(int)dataFile.Position;
				now=DateTime.Now;
				ddYear=now.Year;
				ddMonth=now.Month;
				ddDay=now.Day;
				ddHour=now.Hour;
				ddMinute=now.Minute;
				WriteShort((short)now.Year);
				WriteByte((byte)now.Month);
				WriteByte((byte)now.Day);
				WriteByte((byte)now.Hour);
				WriteByte((byte)now.Minute);

				// Placeholder only. With the check on, Close overwrites it with the final inverted checksum.
				WriteUint(crc);
				enableCheck=enableCRC;
				WriteInteger((int)type);
				dataFile.Position=dataFile.Length;

 				retVal=true;

			} catch (Exception ex) {
				opened=false;
				errorMessage="DataCreateError on "+fileName+": "+ex.Message;
				if (dataFile!=null) {
					dataFile.Close();
					dataFile.Dispose();
					dataFile=null;
				}
			}
			return retVal;

		}

		/// <summary>
		/// Rewrites the date in place with the check off, because the date lies outside the
		/// checksummed region. The position is left just after the date field, so callers must seek
		/// before writing data again.
		/// </summary>
		public void SetDate(DateTime value) {
			if (!opened || readOnly) {
				throw new Exception("Can't set effective date if the file isn't open for write.");
			}
			dataFile.Position=datePos;
			bool restoreEnable;
			restoreEnable=enableCheck;
			enableCheck=false;
			WriteShort((short)value.Year);
			WriteByte((byte)value.Month);
			WriteByte((byte)value.Day);
			WriteByte((byte)value.Hour);
			WriteByte((byte)value.Minute);
			enableCheck=restoreEnable;
		}

		/// <summary>
		/// Moves to end of file only when not already there.
		/// </summary>
		public void SetAppend() {
			if (dataFile.Position!=dataFile.Length) {
				dataFile.Seek(0, SeekOrigin.End);
			}
		}
		
		/// <summary>
		/// Closes file and writes the data integrity check value, unless the check was off, when
		/// nothing was summed and the stored value is kept. A failure is left in ErrorMessage, and
		/// the file is closed even when the value can't be written.
		/// </summary>
		public void Close() {

			byte[] b;

			if (opened) {
				errorMessage=string.Empty;
				if (enc!=null) {
					enc.FreeCTO();
					enc=null;
				}
				try {
					if (!readOnly && enableCheck) {
						dataFile.Position=EZTAG.Length+4+6;
						b=BitConverter.GetBytes(~crc);
						dataFile.Write(b, 0, b.Length);
					}
				} catch (Exception ex) {
					errorMessage="DataCloseError on "+fileName+": "+ex.Message;
				}
				try {
					if (dataFile!=null) {
						dataFile.Close();
						dataFile.Dispose();
						dataFile=null;
					}
				} catch (Exception ex) {
					errorMessage="DataCloseError on "+fileName+": "+ex.Message;
				}
				opened=false;
			}

		}

		/// <summary>
		/// Lists all configuration data file types and their respective version numbers in two forms, and enum/integer array.
		/// </summary>
		public static void GetAllStores(List<DataStore.StorageType> types, List<int> versions) {
			types.Clear();
			versions.Clear();
			foreach (StorageType st in Enum.GetValues(typeof(StorageType))) {
				types.Add(st);
				versions.Add(GetVersion(st));
			}
		}

		/// <summary>
		/// Gets specific datastore version number.
		/// </summary>
		public static int GetVersion(DataStore.StorageType type) {
			switch(type) {
				case StorageType.GridFields:
				case StorageType.ImportExport:
				case StorageType.LineItemMaster:
					return 101;
				default:
					return 100;
			}
		}

		/// <summary>
		/// Empty strings pass through without touching enc. Any other input requires an encryption
		/// context.
		/// </summary>
		public string ES2NS(string data) {
			if (data.Length==0) {
				return data;
			}
			return enc.DecString(data);
		}

		/// <summary>
		/// An empty string counts as valid. Otherwise the string is valid only when decryption
		/// reports no error.
		/// </summary>
		public bool IsESV(string data) {
			if (data.Length==0) {
				return true;
			}
			enc.DecString(data);
			if (enc.Error) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Uses the same table as the file checksum but resets the shared running value, so it must
		/// not be called while a checksummed write is in progress. Each character is truncated to
		/// its low byte.
		/// </summary>
		public uint GC32(string data) {
			crc=0xFFFFFFFF;
			byte crcByte;
			for (int i=0; i<data.Length; i++) {
				crcByte=(byte)((crc&0xFF) ^ data[i]);
				crc=(crc>>8)^crcTab[crcByte];
			}
			return ~crc;
		}

		/// <summary>
		/// Compares datastore creation date to that specified. -1=DSTS prior, 0=DSTS match, 1=DSTS after
		/// </summary>
		public int CompareBuild(DateTime value) {
			if (value.Year < ddYear) return -1;
			else if (value.Year > ddYear) return 1;
			if (value.Month < ddMonth) return -1;
			else if (value.Month > ddMonth) return 1;
			if (value.Day < ddDay) return -1;
			else if (value.Day > ddDay) return 1;
			if (value.Hour < ddHour) return -1;
			else if (value.Hour > ddHour) return 1;
			if (value.Minute < ddMinute) return -1;
			else if (value.Minute > ddMinute) return 1;
			return 0;
		}

		#region Read Methods

		/// <summary>
		/// Reads string stored as Pascal string (first 4 bytes contain length of string, followed by string).
		/// </summary>
		public string ReadPString() {
			return ReadPString(0);
		}

		/// <summary>
		/// A readLen of 0 means a 4-byte length prefix is read first. A zero or negative length
		/// gives an empty string. Bytes are decoded as code page 1252.
		/// </summary>
		public string ReadPString(int readLen) {

			byte[] b;
			string s;

			errorMessage=string.Empty;
			CheckDataStore(false);
			if (readLen==0) {
				b=new byte[4];
				dataFile.Read(b, 0, 4);
				readLen=BitConverter.ToInt32(b, 0);
			}
			if (readLen<=0) {
				return string.Empty;
			}
			b=new byte[readLen];
			dataFile.Read(b, 0, readLen);
			s=Encoding.GetEncoding(1252).GetString(b);		//ansi
			return s;

		}

		public string ReadUString() {
			return ReadUString(0);
		}

		/// <summary>
		/// Same framing as ReadPString, but the length counts UTF-8 bytes, not characters.
		/// </summary>
		public string ReadUString(int readLen) {

			byte[] b;
			string s;

			errorMessage=string.Empty;
			CheckDataStore(false);
			if (readLen==0) {
				b=new byte[4];
				dataFile.Read(b, 0, 4);
				readLen=BitConverter.ToInt32(b, 0);
			}
			if (readLen<=0) {
				return string.Empty;
			}
			b=new byte[readLen];
			dataFile.Read(b, 0, readLen);
			s=Encoding.UTF8.GetString(b);
			return s;
		}

		/// <summary>
		/// Field order must match WriteFont: face, size as double, bold, italic.
		/// </summary>
		public Font ReadFont() {
			string face = ReadPString();
			float pts = (float)ReadDouble();
			bool bold=ReadBool();
			bool italic=ReadBool();
			if (bold) {
				if (italic) {
					return new Font(face, pts, FontStyle.Bold|FontStyle.Italic);
				}
			} else if (italic) { 
				return new Font(face, pts, FontStyle.Italic);
			}
			if (bold) {
				return new Font(face, pts, FontStyle.Bold);
			}
			return new Font(face, pts, FontStyle.Regular);
		}

		public string ReadAString(bool encrypt) {
			if (encrypt) {
				return ReadEString();
			}
			return ReadUString();
		}

		/// <summary>
		/// Reads encrypted string stored as Pascal string.
		/// Requires encryption CTO.
		/// </summary>
		public string ReadEString() {
			
			byte[] b;
			string data;
			int dLen;

			errorMessage=string.Empty;
			CheckDataStore(false);
			b=new byte[4];
			dataFile.Read(b, 0, 4);
			dLen=BitConverter.ToInt32(b, 0);
			if (dLen<=0) {
				return string.Empty;
			}
			b=new byte[dLen];
			dataFile.Read(b, 0, dLen);
			data=Encoding.GetEncoding(1252).GetString(b);		//ansi
			data=enc.DecString(data);

			return data;
		}

		/// <summary>
		/// Read fixed-length integer (4bytes/32bits).
		/// </summary>
		public int ReadInteger() {
			CheckDataStore(false);
			byte[] intByte=new byte[4];
			dataFile.Read(intByte, 0, 4);
			return BitConverter.ToInt32(intByte, 0);
		}

		/// <summary>
		/// Read byte value.
		/// </summary>
		public byte ReadByte() {
			CheckDataStore(false);
			byte[] intByte=new byte[1];
			dataFile.Read(intByte, 0, 1);
			return intByte[0];
		}

		/// <summary>
		/// Read byte array (from saved buffer)
		/// </summary>
		public void ReadBytes(byte[] data, int len) {
			CheckDataStore(false);
			int size;
			size=dataFile.Read(data, 0, len);
			if (size != len) {
				throw new Exception("Data store read error.");
			}
		}

		/// <summary>
		/// Read short integer (2 byte/16bits).
		/// </summary>
		public short ReadShort() {
			CheckDataStore(false);
			byte[] shortByte=new byte[2];
			dataFile.Read(shortByte, 0, 2);
			return BitConverter.ToInt16(shortByte, 0);
		}

		public long ReadLong() {
			CheckDataStore(false);
			byte[] longByte = new byte[8];
			dataFile.Read(longByte, 0, 8);
			return BitConverter.ToInt64(longByte, 0);
		}

		/// <summary>
		/// Read boolean (1 byte) value.
		/// </summary>
		public bool ReadBool() {
			CheckDataStore(false);
			byte[] boolByte=new byte[1];
			dataFile.Read(boolByte, 0, 1);
			return BitConverter.ToBoolean(boolByte, 0);
		}

		/// <summary>
		/// Read double-floating precision value (8 bytes).
		/// </summary>
		public double ReadDouble() {
			CheckDataStore(false);
			byte[] dblByte=new byte[8];
			dataFile.Read(dblByte, 0, 8);
			return BitConverter.ToDouble(dblByte, 0);
		}

		/// <summary>
		/// Read unsigned integer (4 bytes).
		/// </summary>
		public uint ReadUint() {
			CheckDataStore(false);
			byte[] uintByte=new byte[4];
			dataFile.Read(uintByte, 0, 4);
			return BitConverter.ToUInt32(uintByte, 0);
		}

		/// <summary>
		/// The 4-byte length prefix is followed by BinaryReader's 16-byte decimal encoding,
		/// mirroring WriteDecimal.
		/// </summary>
		public decimal ReadDecimal() {
			CheckDataStore(false);
			byte[] lenByte = new byte[4];
			dataFile.Read(lenByte, 0, 4);

			int len = BitConverter.ToInt32(lenByte, 0);
			byte[] dBytes = new byte[len];
			dataFile.Read(dBytes, 0, len);

			using (MemoryStream m=new MemoryStream(dBytes)) {
				using (BinaryReader reader=new BinaryReader(m)) {
					return reader.ReadDecimal();
				}
			}
		}

		/// <summary>
		/// Read date/time
		/// </summary>
		public DateTime ReadDateTime() {
			CheckDataStore(false);
			int year=ReadShort();
			if (year<0) {
				return Common.NoDate();
			}
			int month=ReadByte();
			int day=ReadByte();
			int hour=ReadByte();
			int minute=ReadByte();
			int second=ReadByte();
			ReadShort();
			DateTimeKind kind;
			byte kindByte=ReadByte();
			if (kindByte==1) kind=DateTimeKind.Local;
			else if (kindByte==2) kind=DateTimeKind.Utc;
			else kind=DateTimeKind.Unspecified;
			return new DateTime(year, month, day, hour, minute, second, kind);
		}

		/// <summary>
		/// Read a system color.
		/// </summary>
		public Color ReadColor() {
			string s=ReadPString();
			if (s.StartsWith("KC:")) {
				s=s.Substring(3);
				return Color.FromName(s);
			} else if (s.StartsWith("RGB:")) {
				s=s.Substring(4);
				string[] sa=s.Split(new char[] {','});
				return Color.FromArgb(int.Parse(sa[0]), int.Parse(sa[1]), int.Parse(sa[2]));
			} else {
				throw new Exception("Unknown storage format for a system color.");
			}
		}

		#endregion

		#region Write Methods

		public void WriteFont(Font data) {
			WritePString(data.Name);
			WriteDouble(data.SizeInPoints);
			WriteBool(data.Bold);
			WriteBool(data.Italic);
		}

		/// <summary>
		/// Write Pascal string to store (first 4 bytes contain length of the string data, followed by the string).
		/// </summary>
		public void WritePString(string data) {
			WritePString(data, true);
		}

		/// <summary>
		/// The length prefix is the character count. Code page 1252 gives one byte per character,
		/// so it equals the byte count. Without writeLen, the reader must pass the exact length, as
		/// Open does for the tag.
		/// </summary>
		public void WritePString(string data, bool writeLen) {
			CheckDataStore(true);
			byte[] b;
			if (writeLen) {
				b=BitConverter.GetBytes(data.Length);
				dataFile.Write(b, 0, b.Length);
				UpdateCheckSum(b, b.Length);
			}
			if (data.Length>0) {
				b=Encoding.GetEncoding(1252).GetBytes(data);		//ANSI
				dataFile.Write(b, 0, b.Length);
				UpdateCheckSum(b);
			}
		}

		public void WriteAString(bool encrypt, string data) {
			if (encrypt) {
				WriteEString(data);
			} else {
				WriteUString(data, true);
			}
		}

		/// <summary>
		/// Write UTF8 Pascal string.
		/// </summary>
		public void WriteUString(string data) {
			WriteUString(data, true);
		}

		/// <summary>
		/// The prefix is the UTF-8 byte count, which can exceed data.Length. For example, "é" gives
		/// 2.
		/// </summary>
		public void WriteUString(string data, bool writeLen) {

			CheckDataStore(true);
			byte[] b, l;
			int dLen=0;

			if (data.Length>0) { 
				b=Encoding.UTF8.GetBytes(data);
				dLen=b.Length;
			} else {
				b=new byte[0];
			}
			if (writeLen) {
				l=BitConverter.GetBytes(dLen);
				dataFile.Write(l, 0, l.Length);
				UpdateCheckSum(l, l.Length);
			}
			if (data.Length>0) {
				dataFile.Write(b, 0, b.Length);
				UpdateCheckSum(b);
			}

		}

		/// <summary>
		/// Write encrypted string as Pascal string (first 4 bytes containing length followed by string).
		/// Requires encryption CTO.
		/// </summary>
		public void WriteEString(string data) {

			byte[] b;

			// Empty strings are written as a bare zero length without needing an encryption
			// context, and ReadEString returns them without decrypting.
			if (data.Length==0) {
				WritePString(data, true);
				return;
			}
			CheckDataStore(true);
			data=enc.EncString(data);
			b=BitConverter.GetBytes(data.Length);
			dataFile.Write(b, 0, b.Length);
			UpdateCheckSum(b, b.Length);
			b=Encoding.GetEncoding(1252).GetBytes(data);		//ansi
			dataFile.Write(b, 0, b.Length);
			UpdateCheckSum(b);

		}

		public string NS2ES(string data) {
			if (data.Length==0) {
				return data;
			}
			return enc.EncString(data);
		}

		/// <summary>
		/// Write fixed length integer (4 bytes).
		/// </summary>
		public void WriteInteger(int data) {
			CheckDataStore(true);
			byte[] b=BitConverter.GetBytes(data);
			dataFile.Write(b, 0, b.Length);
			UpdateCheckSum(b);
		}

		/// <summary>
		/// Write byte value.
		/// </summary>
		public void WriteByte(byte data) {
			CheckDataStore(true);
			byte[] intByte=new byte[1];
			intByte[0]=data;
			dataFile.Write(intByte, 0, 1);
			UpdateCheckSum(intByte);
		}

		/// <summary>
		/// Writes a 4-byte length before the bytes.
		/// </summary>
		public void WriteBytes(byte[] data) {
			CheckDataStore(true);
			this.WriteInteger(data.Length);
			dataFile.Write(data, 0, data.Length);
			UpdateCheckSum(data);
		}

		public void WriteBytes(byte[] data, int len) {
			CheckDataStore(true);
			this.WriteInteger(len);
			dataFile.Write(data, 0, len);
			UpdateCheckSum(data, len);
		}

		/// <summary>
		/// Just bytes, no length field saved !!
		/// </summary>
		public void WriteJustBytes(byte[] data, int len) {
			CheckDataStore(true);
			dataFile.Write(data, 0, len);
			UpdateCheckSum(data, len);
		}

		/// <summary>
		/// Write unsigned integer (4 bytes).
		/// </summary>
		public void WriteUint(uint data) {
			CheckDataStore(true);
			byte[] uintByte=BitConverter.GetBytes(data);
			dataFile.Write(uintByte, 0, uintByte.Length);
			UpdateCheckSum(uintByte);
		}

		/// <summary>
		/// Write long integer (8 bytes)
		/// </summary>
		public void WriteLong(long data) {
			CheckDataStore(true);
			byte[] longByte = BitConverter.GetBytes(data);
			dataFile.Write(longByte, 0, longByte.Length);
			UpdateCheckSum(longByte);
		}

		/// <summary>
		/// Write short integer (2 bytes).
		/// </summary>
		public void WriteShort(short data) {
			CheckDataStore(true);
			byte[] shortByte=BitConverter.GetBytes(data);
			dataFile.Write(shortByte, 0, shortByte.Length);
			UpdateCheckSum(shortByte);
		}

		/// <summary>
		/// Write boolean value (1 byte).
		/// </summary>
		public void WriteBool(bool data) {
			CheckDataStore(true);
			byte[] boolByte=BitConverter.GetBytes(data);
			dataFile.Write(boolByte, 0, boolByte.Length);
			UpdateCheckSum(boolByte);
		}

		/// <summary>
		/// Write double-floating point value (8 bytes).
		/// </summary>
		public void WriteDouble(double data) {
			CheckDataStore(true);
			byte[] dblByte=BitConverter.GetBytes(data);
			dataFile.Write(dblByte, 0, dblByte.Length);
			UpdateCheckSum(dblByte);
		}

		public void WriteDecimal(decimal data) {
			CheckDataStore(true);
			using (MemoryStream ms = new MemoryStream()) {
				using (BinaryWriter writer = new BinaryWriter(ms)) {
					writer.Write(data);
					byte[] dbytes = ms.ToArray();
					int len = dbytes.Length;
					byte[] lenbytes = BitConverter.GetBytes(len);
					dataFile.Write(lenbytes, 0, lenbytes.Length);
					UpdateCheckSum(lenbytes);
					dataFile.Write(dbytes, 0, dbytes.Length);
					UpdateCheckSum(dbytes);
				}
			}
		}

		/// <summary>
		/// Write date/time
		/// </summary>
		public void WriteDateTime(DateTime data) {
			// NoDate is stored as a year of -1 with nothing following, which ReadDateTime
			// recognises.
			if (data==Common.NoDate()) {
				WriteShort(-1);
				return;
			}
			short value=(short)data.Year;
			WriteShort(value);
			byte tinyByte;
			tinyByte=(byte)data.Month;
			WriteByte(tinyByte);
			tinyByte=(byte)data.Day;
			WriteByte(tinyByte);
			tinyByte=(byte)data.Hour;
			WriteByte(tinyByte);
			tinyByte=(byte)data.Minute;
			WriteByte(tinyByte);
			tinyByte=(byte)data.Second;
			WriteByte(tinyByte);
			value=(short)data.Millisecond;
			WriteShort(value);
			if (data.Kind==DateTimeKind.Local) WriteByte(1);
			else if (data.Kind==DateTimeKind.Utc) WriteByte(2);
			else WriteByte(0);
		}

		public void WriteColor(Color data) {
			if (data.IsKnownColor) {
				WritePString("KC:"+data.Name);
			} else {
				int r=data.R, g=data.G, b=data.B;
				WritePString(string.Format("RGB:{0},{1},{2}", r, g, b));
			}
		}

		#endregion

		#region Private Methods

		private void UpdateCheckSum(byte[] buffer) {
			UpdateCheckSum(buffer, buffer.Length);
		}

		/// <summary>
		/// Folds bytes into the running CRC only while enableCheck is set. Nothing written or read
		/// while it is off is counted.
		/// </summary>
		private void UpdateCheckSum(byte[] buffer, int size) {

			if (!enableCheck) return;

			byte crcByte;
			for (int i=0; i<size; i++) {
				crcByte=(byte)((crc&0xFF) ^ buffer[i]);
				crc=(crc>>8)^crcTab[crcByte];
			}

		}

		/// <summary>
		/// Every typed read or write goes through here. Reads need an open store, and writes also
		/// need one that is not read-only.
		/// </summary>
		private void CheckDataStore(bool writeMode) {
			if (!opened) {
				throw new Exception("Data store is not opened.");
			}
			if (readOnly && writeMode) {
				throw new Exception("Data store not opened for write.");
			}
		}

		#endregion

	}
}

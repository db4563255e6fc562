/*
 * Reads ZIP archive structure straight from a FileStream, one field at a time. Open must come
 * first. ScanZip walks the local headers from offset 0 until it reaches the central directory,
 * then reads the central records from that same position to rebuild the entries list, so the two
 * loops depend on the stream being left at the directory start. IsEzImport runs the same scan and
 * then tests every entry's extension. FixAB32 walks the headers again and rewrites version fields
 * in place, which needs the file opened for writing. Failures become a false result plus
 * ErrorMessage.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace EzStamp
{

    ////////////////////////////////////////////
    //
    // ZipLib Routines (similar to SharpZipLib)
    //
    ////////////////////////////////////////////
    public class ZipLib
    {
        #region Local Struct Definitions

        /// <summary>
        /// The field offsets mirror the 30-byte local file header on disk. The struct is filled
        /// field by field through the Read helpers, not by marshaling raw bytes.
        /// </summary>
        [StructLayoutAttribute(LayoutKind.Explicit)]
        public struct LocalHeader{
            [FieldOffsetAttribute(0)]  public uint   Signature;	    // 4 - signature
            [FieldOffsetAttribute(4)]  public ushort VersionNeeded;   // 2 - normally valid version needed to unzip
            [FieldOffsetAttribute(6)]  public ushort BitFlags;	    // 2 - Bit level flags.
            [FieldOffsetAttribute(8)]  public ushort Compression;    // 2 - how file is compressed.
            [FieldOffsetAttribute(10)] public ushort LastModTime;    // 2 - DOS time format
            [FieldOffsetAttribute(12)] public ushort LastModDate;    // 2 - DOS date format
            [FieldOffsetAttribute(14)] public uint   CRC32;	    // 4 - crc 32 bits
            [FieldOffsetAttribute(18)] public uint   SizeCompressed;  // 4 - file size if compressed.
            [FieldOffsetAttribute(22)] public uint   SizeNormal;      // 4 - actual file size.
            [FieldOffsetAttribute(26)] public ushort NameLength;      // 2 - length of name in file.
            [FieldOffsetAttribute(28)] public ushort ExtraLength;     // 2 - length of extra field.
        };

        /// <summary>
        /// When bit 3 of BitFlags is set, this record follows the entry's data. It may be preceded
        /// by its own 4-byte signature.
        /// </summary>
        [StructLayoutAttribute(LayoutKind.Explicit)]
        public struct DataDescriptor
        {
            [FieldOffsetAttribute(0)] public uint    CRC32;	    // 4  crc 32 bits
            [FieldOffsetAttribute(4)] public uint    SizeCompressed;  // 4  file size if compressed.
            [FieldOffsetAttribute(8)] public uint    SizeNormal;      // 4  actual file size.
        };

        /// <summary>
        /// The offsets mirror the 46-byte fixed part of a central directory record. The name, extra
        /// field and comment follow it.
        /// </summary>
        [StructLayoutAttribute(LayoutKind.Explicit)]
        public struct CentralHeader
        {
            [FieldOffsetAttribute(0)]  public uint   Signature;	    // 4 - signature 0x0201014B
            [FieldOffsetAttribute(4)]  public ushort VersionMadeBy;   // 2 - Made by version high nibble type,low nibble version
            [FieldOffsetAttribute(6)]  public ushort VersionNeeded;   // 2 - normally valid version needed to unzip
            [FieldOffsetAttribute(8)]  public ushort BitFlags;	    // 2 - Bit level flags.
            [FieldOffsetAttribute(10)] public ushort Compression;     // 2 - how file is compressed.
            [FieldOffsetAttribute(12)] public ushort LastModTime;     // 2 - DOS time format
            [FieldOffsetAttribute(14)] public ushort LastModDate;     // 2 - DOS date format
            [FieldOffsetAttribute(16)] public uint   CRC32;	    // 4 - crc 32 bits
            [FieldOffsetAttribute(20)] public uint   SizeCompressed;  // 4 - file size if compressed.
            [FieldOffsetAttribute(24)] public uint   SizeNormal;      // 4 - actual file size.
            [FieldOffsetAttribute(28)] public ushort NameLength;      // 2 - length of name in file.
            [FieldOffsetAttribute(30)] public ushort ExtraLength;     // 2 - length of extra field.
            [FieldOffsetAttribute(32)] public ushort CommentLength;   // 2 - length of file comment.
            [FieldOffsetAttribute(34)] public ushort DiskStart;       // 2 - Disk number for start (normally 0). 
            [FieldOffsetAttribute(36)] public ushort InternalFileAttributes;// 2 - internal attributes, 0-binary,1-ascii
            [FieldOffsetAttribute(38)] public uint   ExternalFileAttributes;// 4 - external attributes, OS dependent
            [FieldOffsetAttribute(42)] public uint   LocalOffset;     // 4 - offset within zip of local header.
        };

        /// <summary>
        /// An in-memory summary of one entry. ScanZip fills Name, sizes, Modified and Offset from
        /// the central records.
        /// </summary>
        public struct ZipEntry
        {
            public long Offset; // offset of local header, used to find local header.
            public string Name; // File name also the entry name
            public Boolean Folder; // whether or not it is a folder
            public DateTime Modified; // date the file was modified
            public long Size; // The uncompressed file size
            public long CSize; // The compressed zip file size
            public System.IO.FileAttributes Attributes; // Host based file attributes
        };

        // constants for quick header comparisons, could be lethal on some BE machines.
        private const uint ZIP32_LOCAL_SIG      = 0x04034B50;
        /// <summary>
        /// These are the standard ZIP signatures as little-endian uints, for example the bytes
        /// 'P','K',3,4 read as 0x04034B50.
        /// </summary>
        private const uint ZIP32_DATADES_SIG    = 0x08074B50;
        private const uint ZIP32_CENTRAL_SIG_START = 0x02014B50;
        private const uint ZIP32_CENTRAL_SIG_END = 0x06054B50;
        /// <summary>
        /// This is the digital-signature record that can follow the last central record;
        /// ReadCentralHeader treats it like the end record.
        /// </summary>
        private const uint ZIP32_CENTRAL_SIG_SIGN = 0x05054B50;
        /// <summary>
        /// Bit 3 of the general-purpose flags: the CRC and sizes in the local header may be zero,
        /// and the real values follow the data.
        /// </summary>
        private const ushort BFLAGS_DATADES     = 0x0008;

        // ZIP header bit flags
        public enum Flags:ushort {
            Encrypted       = 0x0001, // Bit 0
            SlideDict8K     = 0x0002, // Bit 1, Compression Method 6 (Imploded)
            ShannonFano3    = 0x0004  // Bit 1 & 2, 3 - tree files (used by PKZip v1 implode)
        };

	    // System codes
        public enum MadeBy:byte {
            /// <summary>
            /// The values run consecutively from 0; the ZIP format stores this code in the upper
            /// byte of VersionMadeBy.
            /// </summary>
            MSDOS           = 00, 
            Amiga             , 
            OpenVMS           , 
            UNIX              , 
            VM_CMS            ,
            AtariST           , 
            OS2               , 
            Mac               , 
            ZSystem           ,
            CP_M              , 
            NTFS              , 
            MVS               , 
            VSE               , 
            Acorn             , 
            VFAT              ,
            AltMVS            ,                 
            BeOS              , 
            Tandem            , 
            OS400             , 
            OS_X              ,
            Unused
        };

        #endregion Local Struct Definitions


        #region Local Class Data
        /// <summary>
        /// Rebuilt from the central records by each ScanZip or IsEzImport call, and cleared first.
        /// </summary>
        private List<ZipEntry> entries;
        /// <summary>
        /// Null means no archive is open. Every read and write helper uses it without checking, so
        /// they only run after a successful Open.
        /// </summary>
        private System.IO.FileStream zipFile;

        private string errorMessage;
        private bool readOnly;
        /// <summary>
        /// Passed to the FileStream constructor as its internal buffer size.
        /// </summary>
        private int bufferSize;

        public string ErrorMessage {
            get { return errorMessage;}
        }
        public ZipLib()
        {
            bufferSize = 32000;
            zipFile = null;

            entries = new List<ZipEntry>();
            errorMessage = string.Empty;
        }

        /// <summary>
        /// Does nothing when no archive is open. Afterwards Open can be called again, since it
        /// refuses only while the field is non-null.
        /// </summary>
        public void Close()
        {
            if (zipFile != null) {
                zipFile.Close();
                zipFile.Dispose();
                zipFile = null;
            }
        }

        /// <summary>
        /// The zipFile parameter hides the field, hence this.zipFile. FileMode.Open requires the
        /// file to exist. Read-only mode lets others read the file too; write mode locks out all
        /// other access. The return value is true only when no error text was set.
        /// </summary>
        public bool Open(string zipFile, bool readOnly)
        {
            this.readOnly = readOnly;
            errorMessage = string.Empty;
            try {
                if (this.zipFile != null)
                    throw new Exception("File is already open.");
                    
                if (readOnly) {
                    this.zipFile = new System.IO.FileStream(zipFile, FileMode.Open, FileAccess.Read,
                                                                       FileShare.Read, bufferSize);
                } else {
                    // Don't allow any other access when writing
                    this.zipFile = new System.IO.FileStream(zipFile, FileMode.Open, FileAccess.ReadWrite,
                                                                       FileShare.None, bufferSize);
                }
            } catch (Exception eTmp) {
                // This also catches the deliberate "already open" exception, so a second Open
                // leaves the first stream untouched and returns false.
                errorMessage = "Open Error:" + eTmp.Message;
            }
            return (errorMessage.Length == 0);
        }

        public bool ScanZip()
        {
            int i = 0;

            LocalHeader   localRecord    = new LocalHeader();
            CentralHeader centralRecord  = new CentralHeader();
            ZipEntry      entry          = new ZipEntry();
            errorMessage = string.Empty;

            try {
                entries.Clear();

                if (zipFile == null)
                    throw new Exception("Zip file is not open.");

                // The local walk has to start at the first header, whatever a previous scan or fix
                // left the position at.
                zipFile.Position = 0;

                // scan the local entries
                while(ReadLocalHeader(ref localRecord, ref entry))
                    ;

                // scan the central entries (build an actual list of entries and their name).
                // the id's should merge, but we just copy them over for now.
                while(ReadCentralHeader(ref centralRecord, ref entry)) {
                    // Offset here holds where the central record began, because ReadCentralHeader
                    // overwrites entry.Offset with its own start position.
                    entries.Add(new ZipEntry());
                    ZipEntry retEntry = entries[i];
                    retEntry.Attributes = entry.Attributes;
                    retEntry.CSize = entry.CSize;
                    retEntry.Folder = entry.Folder;
                    retEntry.Modified = entry.Modified;
                    retEntry.Name = entry.Name;
                    retEntry.Offset = entry.Offset;
                    retEntry.Size = entry.Size;
                    entries[i++] = retEntry;
                }

            } catch (Exception eTmp) {
                // Entries added before the failure stay in the list. The message nests the
                // helper's prefix, for example "ScanZip Failed: ReadLocalHeader: Not a valid ZIP
                // file format."
                errorMessage = "ScanZip Failed: " + eTmp.Message;
            }
            return (errorMessage.Length == 0);
        }

        /// <summary>
        /// Returns true only when the archive has at least two entries, every extension from
        /// Common.GetFileExt is "EX" followed by more text that is "1", "3" or passes
        /// Common.AllDigits, and both EX1 and EX3 occur. For example, EX1, EX3 and EX7 pass, but
        /// EX1 with EX2 fails because EX3 is missing.
        /// </summary>
        public bool IsEzImport()
        {
            int i = 0;

            LocalHeader localRecord = new LocalHeader();
            CentralHeader centralRecord = new CentralHeader();
            ZipEntry entry = new ZipEntry();
            errorMessage = string.Empty;

            try
            {
                entries.Clear();

                if (zipFile == null)
                    throw new Exception("Zip file is not open.");

                zipFile.Position = 0;

                // scan the local entries
                while (ReadLocalHeader(ref localRecord, ref entry))
                    ;

                // scan the central entries (build an actual list of entries and their name).
                // the id's should merge, but we just copy them over for now.
                while (ReadCentralHeader(ref centralRecord, ref entry))
                {
                    entries.Add(new ZipEntry());
                    ZipEntry retEntry = entries[i];
                    retEntry.Attributes = entry.Attributes;
                    retEntry.CSize = entry.CSize;
                    retEntry.Folder = entry.Folder;
                    retEntry.Modified = entry.Modified;
                    retEntry.Name = entry.Name;
                    retEntry.Offset = entry.Offset;
                    retEntry.Size = entry.Size;
                    entries[i++] = retEntry;
                }

                // Zero or one entry gives false with ErrorMessage left empty. Only an exception
                // sets the message, so callers can tell "not this format" from "unreadable".
                if (entries.Count <= 1)
                    return false;

                Boolean ex1 = false;
                Boolean ex3 = false;
                for(i = 0; i < entries.Count; i++)
                {
                    entry = entries[i];
                    string fileExt = Common.GetFileExt(entry.Name);
                    // A bare "EX" extension, or any other extension, rejects the whole archive on
                    // the first such entry.
                    if (fileExt.StartsWith("EX") && !fileExt.Equals("EX"))
                    {
                        fileExt = fileExt.Substring(2);
                        if (fileExt.Equals("1"))
                            ex1 = true;
                        else if (fileExt.Equals("3"))
                            ex3 = true;
                        else
                        {
                            if (!Common.AllDigits(fileExt))
                                return false;
                        }
                    }
                    else
                        return false;
                }
                // Digits alone are not enough; both the 1 and 3 extensions must be present.
                if (ex1 == false || ex3 == false)
                    return false;

                return true;
            }
            catch (Exception eTmp)
            {
                // The catch also covers GetFileExt and AllDigits, so their exceptions are reported
                // the same way.
                errorMessage = "ScanZip Failed: " + eTmp.Message;
                return false;
            }
        }

        // This function attempts to fix affected headers, it should only be called when ScanZip fails.
        // The headers are scanned again and the required fixes occur in the FixLocalHeader and
        // FixCentralHeader routines.
        public bool FixAB32()
        {
            errorMessage = string.Empty;
            try {
                if (zipFile == null)
                    throw new Exception("Zip file is not open.");

                // Both fix loops follow the same order as ScanZip: local headers from offset 0,
                // then central records from where the local walk stopped. If the archive was
                // opened read-only, the first header that needs a write throws, and this returns
                // false with the message set.
                zipFile.Position = 0;

                // fix the local entries
                while(FixLocalHeader())
                    ;
    
                // fix the central entries
                while(FixCentralHeader())
                    ;

            } catch (Exception eTmp) {
                errorMessage = "Archive Error: " + eTmp.Message;
            }
            return (errorMessage.Length == 0);
        }
        
        //////////////////////////////////////////////
        // Zip Read Routines
        //////////////////////////////////////////////

        private bool ReadLocalHeader(ref LocalHeader record, ref ZipEntry entry)
        {
            try {

                // Saved so the position can be rewound onto the signature, and so CentralSize can
                // match this header to its central record.
                entry.Offset = zipFile.Position; // save offset

                // signature is the only safe way to check field integrity
                record.Signature = ReadUint(); 
                // An archive with no entries starts with its end record, which the central scan
                // then reads as its end.
                if (record.Signature == ZIP32_CENTRAL_SIG_START
                    || (record.Signature == ZIP32_CENTRAL_SIG_END && entry.Offset == 0)) {
                    // Rewinding leaves the stream on the signature, so the central loop in the
                    // caller reads it again as a full record.
                    zipFile.Position = entry.Offset;
                    return false;
                }

                // An end record at any offset other than 0 means the local headers ran straight
                // into the end with no central records between.
                if (record.Signature == ZIP32_CENTRAL_SIG_END)
                    throw new Exception("Unexpected end of central directory.");
                    
                if (record.Signature != ZIP32_LOCAL_SIG)
                    throw new Exception("Not a valid ZIP file format.");
                    
                record.VersionNeeded   = ReadUshort();
                record.BitFlags        = ReadUshort();
                record.Compression     = ReadUshort();
                record.LastModTime     = ReadUshort();
                record.LastModDate     = ReadUshort();
                record.CRC32           = ReadUint();
                record.SizeCompressed  = ReadUint();
                record.SizeNormal      = ReadUint();
                record.NameLength      = ReadUshort();
                record.ExtraLength     = ReadUshort();

                // Nothing checks that NameLength bytes remain. A short read leaves the missing
                // bytes zero, as the Read helpers do.
                entry.Name = ReadString(record.NameLength);

                if (record.ExtraLength > 0)
                    zipFile.Position += record.ExtraLength;

                entry.Size = record.SizeNormal;
                entry.CSize = record.SizeCompressed;

                // With bit 3 the header sizes may be zero and the descriptor follows the data, so
                // the data is skipped by the compressed size in the central record, then the
                // descriptor.
                if ((record.BitFlags & BFLAGS_DATADES) == BFLAGS_DATADES) {
                    // Example: a bit-3 header at offset 0 with a 5-byte name ends at 35; the
                    // central record gives a compressed size of 100, so the descriptor is read
                    // from offset 135.
                    zipFile.Position += CentralSize(entry.Offset);
                    DataDescriptor desc = new DataDescriptor();
                    desc.CRC32 = ReadUint();
                    // The descriptor's signature is optional. If the first word equals it, the
                    // real CRC is the next word; otherwise the first word was already the CRC.
                    if (desc.CRC32 == ZIP32_DATADES_SIG)
                        desc.CRC32 = ReadUint();
                    desc.SizeCompressed  = ReadUint();
                    desc.SizeNormal      = ReadUint();
                } else {
                    // Without bit 3, the header's own compressed size skips the data and lands on
                    // the next header.
                    zipFile.Position += record.SizeCompressed;
                }
                return true;

            } catch (Exception eTmp) {
                // The original exception is replaced by one whose message carries this method's
                // name in front, and ScanZip then adds its own prefix.
                throw new Exception("ReadLocalHeader: " + eTmp.Message);
            }
        }

        /// <summary>
        /// Compressed size of the entry whose local header starts at localOffset, read from its
        /// central record; the stream position is kept.
        /// </summary>
        private uint CentralSize(long localOffset)
        {
            CentralHeader record = new CentralHeader();
            ZipEntry entry = new ZipEntry();
            long pos = zipFile.Position;
            // The end record is searched for backwards, past any archive comment; 16 bytes into it
            // is the offset of the central directory.
            long end = zipFile.Length - 22;
            // The end record has at least 22 bytes. Example: in a 1000-byte file with no archive
            // comment, the search starts at 978 and matches at once; a 10-byte comment moves it
            // back 10 steps to 968.
            zipFile.Position = end;
            // If no end signature is found, end drops below zero and setting a negative Position
            // throws, which the calling header reader wraps.
            while (ReadUint() != ZIP32_CENTRAL_SIG_END)
                zipFile.Position = --end;
            // Bytes 16 to 19 of the end record hold the offset of the first central record.
            zipFile.Position = end + 16;
            zipFile.Position = ReadUint();
            // The whole directory is walked from its start for each bit-3 entry, matching on the
            // local-header offset stored in each central record.
            do {
                // Reaching the end record before a match means no central record points at this
                // local header.
                if (!ReadCentralHeader(ref record, ref entry))
                    throw new Exception("Central directory entry not found.");
            } while (record.LocalOffset != localOffset);
            // Restores the position that was just past the local header's extra field, so the
            // caller's skip can be applied from there.
            zipFile.Position = pos;
            return record.SizeCompressed;
        }

        private bool ReadCentralHeader(ref CentralHeader record, ref ZipEntry entry)
        {
            try {
                entry.Offset = zipFile.Position; // save offset of entry
                record.Signature = ReadUint(); 
                
                // The stream is left 4 bytes past the stopping signature, and entry.Offset points
                // at it.
                if (record.Signature == ZIP32_CENTRAL_SIG_END || record.Signature == ZIP32_CENTRAL_SIG_SIGN)
                    return false;

                if (record.Signature != ZIP32_CENTRAL_SIG_START) 
                    throw new Exception("Central directory entry not found.");

                record.VersionMadeBy          = ReadUshort();
                record.VersionNeeded          = ReadUshort();
                record.BitFlags               = ReadUshort();
                record.Compression            = ReadUshort();
                record.LastModTime            = ReadUshort();
                record.LastModDate            = ReadUshort();
                record.CRC32                  = ReadUint();
                record.SizeCompressed         = ReadUint();
                record.SizeNormal             = ReadUint();
                record.NameLength             = ReadUshort();
                record.ExtraLength            = ReadUshort();
                record.CommentLength          = ReadUshort();
                record.DiskStart              = ReadUshort();
                record.InternalFileAttributes = ReadUshort();
                record.ExternalFileAttributes = ReadUint();
                // The local header's offset, which CentralSize matches against.
                record.LocalOffset            = ReadUint();
                
                // The name is decoded with code page 1252, as in the local header reader.
                entry.Name = ReadString(record.NameLength);    

                if (record.ExtraLength > 0) // nothing to fix here
                    zipFile.Position += record.ExtraLength;
                    
                if (record.CommentLength > 0) // nothing to fix here
                    zipFile.Position += record.CommentLength;

                entry.Size = record.SizeNormal;
                entry.CSize = record.SizeCompressed;
                // Modified is set only here, from the central record's DOS date and time.
                entry.Modified = Common.Dos2DateTime(record.LastModDate, record.LastModTime);

                return true;
            } catch (Exception eTmp) {
                throw new Exception("ReadCentralHeader: " + eTmp.Message);
            }
        }

        //////////////////////////////////////////////
        // Zip Read & Fix Routines
        //////////////////////////////////////////////

        private bool FixLocalHeader()
        {
            // Walks each local header exactly as ReadLocalHeader does, then patches the header in
            // place before moving on.
            LocalHeader record = new LocalHeader();
            ZipEntry entry = new ZipEntry();

            try {

                entry.Offset = zipFile.Position; // save offset

                // signature is the only safe way to check field integrity
                record.Signature = ReadUint(); 
                if (record.Signature == ZIP32_CENTRAL_SIG_START
                    || (record.Signature == ZIP32_CENTRAL_SIG_END && entry.Offset == 0)) {
                    zipFile.Position = entry.Offset;
                    return false;
                }

                if (record.Signature == ZIP32_CENTRAL_SIG_END)
                    throw new Exception("Unexpected end of central directory.");
                    
                if (record.Signature != ZIP32_LOCAL_SIG)
                    throw new Exception("Not a valid ZIP file format.");
                    
                record.VersionNeeded   = ReadUshort();
                record.BitFlags        = ReadUshort();
                record.Compression     = ReadUshort();
                record.LastModTime     = ReadUshort();
                record.LastModDate     = ReadUshort();
                record.CRC32           = ReadUint();
                record.SizeCompressed  = ReadUint();
                record.SizeNormal      = ReadUint();
                record.NameLength      = ReadUshort();
                record.ExtraLength     = ReadUshort();

                entry.Name = ReadString(record.NameLength);

                if (record.ExtraLength > 0)
                    zipFile.Position += record.ExtraLength;

                entry.Size = record.SizeNormal;
                entry.CSize = record.SizeCompressed;

                if ((record.BitFlags & BFLAGS_DATADES) == BFLAGS_DATADES) {
                    zipFile.Position += CentralSize(entry.Offset);
                    DataDescriptor desc = new DataDescriptor();
                    desc.CRC32 = ReadUint();
                    if (desc.CRC32 == ZIP32_DATADES_SIG)
                        desc.CRC32 = ReadUint();
                    desc.SizeCompressed  = ReadUint();
                    desc.SizeNormal      = ReadUint();
                } else {
                    zipFile.Position += record.SizeCompressed;
                }

                // Saves the start of the next header so the walk can continue after writing.
                long currentPos = zipFile.Position; // save offset

                // Only stored entries (Compression 0) whose version needed is 10 are changed.
                // Offset+4 is VersionNeeded in the local header, so for a header at 512 the bytes
                // at 516 and 517 become 20 and 0.
                if (record.VersionNeeded == 10 && record.Compression == 0)
                {
                    zipFile.Position = entry.Offset + 4;
                    WriteUshort(20); // fix version needed to extract
                }

                // Writing moved the position back inside the header, so the walk resumes from the
                // saved spot.
                zipFile.Position = currentPos;
                return true;

            } catch (Exception eTmp) {
                throw new Exception("ReadLocalHeader: " + eTmp.Message);
            }
        }

        /// <summary>
        /// Uses the same BitConverter byte order as ReadUshort, so a value written here reads back
        /// unchanged. Each call advances the position by 2.
        /// </summary>
        public void WriteUshort(ushort data)
        {
            byte[] udata = BitConverter.GetBytes(data);
            zipFile.Write(udata, 0, udata.Length);
        }

        /// <summary>
        /// Walks each central record as ReadCentralHeader does, then patches the two version fields
        /// when required.
        /// </summary>
        private bool FixCentralHeader()
        {
            CentralHeader record = new CentralHeader();
            ZipEntry entry = new ZipEntry();
            try {
                entry.Offset = zipFile.Position; // save offset of entry
                record.Signature = ReadUint(); 
                
                if (record.Signature == ZIP32_CENTRAL_SIG_END || record.Signature == ZIP32_CENTRAL_SIG_SIGN)
                    return false;

                if (record.Signature != ZIP32_CENTRAL_SIG_START) 
                    throw new Exception("Central directory entry not found.");

                record.VersionMadeBy          = ReadUshort();
                record.VersionNeeded          = ReadUshort();
                record.BitFlags               = ReadUshort();
                record.Compression            = ReadUshort();
                record.LastModTime            = ReadUshort();
                record.LastModDate            = ReadUshort();
                record.CRC32                  = ReadUint();
                record.SizeCompressed         = ReadUint();
                record.SizeNormal             = ReadUint();
                record.NameLength             = ReadUshort();
                record.ExtraLength            = ReadUshort();
                record.CommentLength          = ReadUshort();
                record.DiskStart              = ReadUshort();
                record.InternalFileAttributes = ReadUshort();
                record.ExternalFileAttributes = ReadUint();
                record.LocalOffset            = ReadUint();
                
                entry.Name = ReadString(record.NameLength);    

                if (record.ExtraLength > 0) // nothing to fix here
                    zipFile.Position += record.ExtraLength;
                    
                if (record.CommentLength > 0) // nothing to fix here
                    zipFile.Position += record.CommentLength;

                entry.Size = record.SizeNormal;
                entry.CSize = record.SizeCompressed;
                entry.Modified = Common.Dos2DateTime(record.LastModDate, record.LastModTime);

                long currentPos = zipFile.Position; // save offset

                // A stored entry gets rewritten when either version differs from 20. Offset+4 is
                // VersionMadeBy and +6 is VersionNeeded, so the two calls fill them in order.
                // Writing 20 as a ushort sets the upper byte of VersionMadeBy to 0, which MadeBy
                // lists as MSDOS.
                if (record.VersionMadeBy != 20 || record.VersionNeeded != 20) {
                    if (record.Compression == 0)
                    {
                        zipFile.Position = entry.Offset + 4;
                        WriteUshort(20); // fix version made by
                        WriteUshort(20); // fix version needed to extract
                    }
                }

                // Moves back past the name, extra field and comment so the next record is read
                // from its signature.
                zipFile.Position = currentPos;
                return true;

            } catch (Exception eTmp) {
                throw new Exception("ReadCentralHeader: " + eTmp.Message);
            }
        }
        
        //////////////////////////////////////////////
        // Zip Read Routines
        //////////////////////////////////////////////
        private uint ReadUint()
        {
            byte[] rd = new byte[4];
            // The count Read returns is not checked. At end of file the unread bytes stay zero, so
            // a truncated header yields 0 here, which matches no signature.
            zipFile.Read(rd,0,4);
            return (BitConverter.ToUInt32(rd,0));
        }

        private byte ReadByte()
        {
            byte[] rd = new byte[1];
            zipFile.Read(rd,0,1);
            return (rd[0]);
        }

        private ushort ReadUshort()
        {
            byte[] rd = new byte[2];
            zipFile.Read(rd,0,2);
            return (BitConverter.ToUInt16(rd,0));
        }

        private UInt64 ReadULong()
        {
            byte[] rd = new byte[8];
            zipFile.Read(rd,0,8);
            return (BitConverter.ToUInt64(rd,0));
        }

        private string ReadString(int readLen)
        {
            byte[] rd = new byte[readLen];
            // A length of zero gives an empty string. Bytes are mapped through Windows code page
            // 1252 rather than UTF-8.
            zipFile.Read(rd,0,readLen);
            return(Encoding.GetEncoding(1252).GetString(rd));
        }

        #endregion Local Class Data
    }
}

/*
 * Reads a zip archive's record headers through one FileStream kept open between Open and Close,
 * and uses them to list the entries, test their names for a set of extensions, or patch version
 * fields in place. Each pass walks the local headers from the start of the file to find where the
 * central directory begins, then reads central records until the end or digital signature record.
 * Entry data is skipped and never decompressed. The stream position is the state every reader and
 * writer moves, so helpers that jump elsewhere save and restore it. Private helpers throw with a
 * prefixed message, and the public methods catch it, put it in ErrorMessage and return false.
 */
using System;
using System.IO;
using System.Collections. Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace BririLor {
    public class ZipLib {
        /// <summary>
        /// Signatures of the zip records, read as little-endian 32-bit words: local file header,
        /// the optional data descriptor prefix, central directory record, end of central directory
        /// record and central digital signature. Each record read starts by comparing its first
        /// four bytes to these.
        /// </summary>
        private const UInt32 LocalSig = 0x04034b50;
        private const UInt32 LocalSigDD = 0x08074b50;
        private const UInt32 CentralSig = 0x02014b50;
        private const UInt32 EndSig = 0x06054b50;
        private const UInt32 DigitalSig = 0x05054b50;
        private const UInt16 Deflated = 8;

        /// <summary>
        /// Filled by ScanZip and IsEzImport with one element per central record, in directory
        /// order. Both clear it first, so a scan that throws leaves only the entries read before
        /// the error.
        /// </summary>
        private List<ZipEntry>                       m_Entries;
        /// <summary>
        /// The single open archive; null means closed and makes every scan or fix throw at once.
        /// </summary>
        private FileStream                           m_fs;
        /// <summary>
        /// Reset at the start of Open, ScanZip, IsEzImport and FixAB32; for Open, ScanZip and
        /// FixAB32 an empty value after the call is exactly what makes them return true.
        /// </summary>
        private string                               m_ErrorMessage;
        private bool                                 m_ReadOnly;
        private int                                  m_BufferSize;

        public ZipLib () {
            // Used as the FileStream buffer size in Open.
            m_BufferSize = 32000;
            m_fs = null;
            m_Entries = new List<ZipEntry>();
            m_ErrorMessage = string.Empty;
        }

        public string ErrorMessage {
            get {
                return m_ErrorMessage;
            }
        }

        /// <summary>
        /// Setting the field to null is what lets Open accept another file afterwards; calling
        /// Close when nothing is open does nothing.
        /// </summary>
        public void Close () {
            if (m_fs != null) {
                m_fs.Close();
                m_fs.Dispose();
                m_fs = null;            
            }
        }

        
        /// <summary>
        /// Mirrors the 30-byte fixed part of a local file header, which is followed on disk by the
        /// name and extra field. The fields are filled by sequential reads, so the read order in
        /// the scanners must follow these offsets.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct LocalHeader {
            [FieldOffset(0)] public UInt32 Signature;
            [FieldOffset(4)] public UInt16 VersionNeeded;
            [FieldOffset(6)] public UInt16 BitFlags;
            [FieldOffset(8)] public UInt16 Compression;
            [FieldOffset(10)] public UInt16 LastModTime;
            [FieldOffset(12)] public UInt16 LastModDate;
            [FieldOffset(14)] public UInt32 CRC32;
            [FieldOffset(18)] public UInt32 SizeCompressed;
            [FieldOffset(22)] public UInt32 SizeNormal;
            [FieldOffset(26)] public UInt16 NameLength;
            [FieldOffset(28)] public UInt16 ExtraLength;
        }

        /// <summary>
        /// Follows an entry's data when general flag bit 3 is set; when LocalSigDD precedes it on
        /// disk, it takes 16 bytes instead of 12.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct DataDescriptor {
            [FieldOffset(0)] public UInt32 CRC32;
            [FieldOffset(4)] public UInt32 SizeCompressed;
            [FieldOffset(8)] public UInt32 SizeNormal;
        }

        /// <summary>
        /// Mirrors the 46-byte fixed part of a central directory record, which is followed on disk
        /// by the name, extra field and comment. LocalOffset is the file position of the matching
        /// local header, and CentralSize uses it to pair the two.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct CentralHeader {
            [FieldOffset(0)] public UInt32 Signature;
            [FieldOffset(4)] public UInt16 VersionMadeBy;
            [FieldOffset(6)] public UInt16 VersionNeeded;
            [FieldOffset(8)] public UInt16 BitFlags;
            [FieldOffset(10)] public UInt16 Compression;
            [FieldOffset(12)] public UInt16 LastModTime;
            [FieldOffset(14)] public UInt16 LastModDate;
            [FieldOffset(16)] public UInt32 CRC32;
            [FieldOffset(20)] public UInt32 SizeCompressed;
            [FieldOffset(24)] public UInt32 SizeNormal;
            [FieldOffset(28)] public UInt16 NameLength;
            [FieldOffset(30)] public UInt16 ExtraLength;
            [FieldOffset(32)] public UInt16 CommentLength;
            [FieldOffset(34)] public UInt16 DiskStart;
            [FieldOffset(36)] public UInt16 InternalFileAttributes;
            [FieldOffset(38)] public UInt32 ExternalFileAttributes;
            [FieldOffset(42)] public UInt32 LocalOffset;
        }

        /// <summary>
        /// Host system codes carried in the high byte of a central record's version-made-by field.
        /// </summary>
        public enum MadeBy : byte {
            MSDOS = 0,
            Amiga = 1,
            OpenVMS = 2,
            UNIX = 3,
            VM_CMS = 4,
            AtariST = 5,
            OS2 = 6,
            Mac = 7,
            ZSystem = 8,
            CP_M = 9,
            NTFS = 10,
            MVS = 11,
            VSE = 12,
            Acorn = 13,
            VFAT = 14,
            AltMVS = 15,
            BeOS = 16,
            Tandem = 17,
            OS400 = 18,
            OS_X = 19,
            Unused = 20
        }

        /// <summary>
        /// Values of general purpose flag bits; bit 3 (value 8), which the scanners test for a data
        /// descriptor, is checked as a literal rather than through this enum.
        /// </summary>
        public enum Flags : ushort {
            Encrypted = 1,
            SlideDict8K = 2,
            ShannonFano3 = 4
        }

        /// <summary>
        /// After a scan, Offset holds the position of the entry's central record because
        /// ScanCentralHeader sets it last, and Size and CSize come from the 32-bit central sizes.
        /// </summary>
        public struct ZipEntry {
            public long Offset;
            public string Name;
            public bool Folder;
            public DateTime Modified;
            public long Size;
            public long CSize;
            public FileAttributes Attributes;
        }

        /// <summary>
        /// Read-only mode lets other readers share the file, while read-write mode locks it
        /// exclusively and is what FixAB32 needs in order to write. Opening a second file without
        /// Close becomes an error message, not an exception.
        /// </summary>
        public bool Open(string zipFile, bool readOnly) {
            m_ReadOnly = readOnly;
            m_ErrorMessage = string.Empty;

            try {
                if (m_fs != null) throw new Exception("Zip File already open, call close first.");
                if (readOnly) {
                    m_fs = new FileStream (zipFile, FileMode.Open, FileAccess.Read, FileShare.Read, m_BufferSize);
                }
                else {
                    m_fs = new FileStream (zipFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None, m_BufferSize);
                }
            }
            catch (Exception e) {
                m_ErrorMessage = "ZIP: Could not open file - " + e.Message;
            }
            return m_ErrorMessage.Length == 0;
        }

        /// <summary>
        /// The local walk only leaves the stream on the first central record, and the entry values
        /// it sets are overwritten by the central walk, which is the real source of m_Entries.
        /// </summary>
        public bool ScanZip () {
            m_ErrorMessage = string.Empty;

            try {
                m_Entries.Clear();
                if (m_fs == null) throw new Exception("Zip File not open");
                // Rewinding makes the scan independent of where an earlier call left the stream.
                m_fs.Position = 0;
                int Count = 0;
                LocalHeader LocH = new LocalHeader();
                CentralHeader CentH = new CentralHeader();
                ZipEntry Entry = new ZipEntry();
                Boolean Scanning;
 
                // Must finish before the central loop, since ScanLocalHeader returns false with
                // the position rewound onto the first central signature.
                do {
                    Scanning = ScanLocalHeader(ref LocH, ref Entry);
                } while (Scanning);

                while (ScanCentralHeader(ref CentH, ref Entry)) {
                    // ZipEntry is a struct, so the list indexer returns a copy; the fields set on
                    // Ent only reach the list when it is assigned back by index, which also
                    // advances Count.
                    m_Entries.Add(new ZipEntry());
                    ZipEntry Ent = m_Entries[Count];
                    Ent.Attributes = Entry.Attributes;
                    Ent.CSize = Entry.CSize;
                    Ent.Folder = Entry.Folder;
                    Ent.Modified = Entry.Modified;
                    Ent.Name = Entry.Name;
                    Ent.Offset = Entry.Offset;
                    Ent.Size = Entry.Size;
                    m_Entries[Count++] = Ent;
                }
            }
            catch (Exception e) {
                m_ErrorMessage = "ZIP: Could not scan zip file - " + e.Message;
            }
            return m_ErrorMessage.Length == 0;
        }

        /// <summary>
        /// True only when there are at least two entries, every name has an extension of .09
        /// followed by one or more characters, each suffix after ".09" is either "ez", "tf" or all
        /// digits, and both the "ez" and "tf" files are there. Any failure returns false with an
        /// empty ErrorMessage; only exceptions set it.
        /// </summary>
        public bool IsEzImport() {
            m_ErrorMessage = string.Empty;
            string FileExt;

            try {
                m_Entries.Clear();
                if (m_fs == null) throw new Exception("Zip File not open");
                m_fs.Position = 0;
                int Index = 0;
                LocalHeader LocH = new LocalHeader();
                CentralHeader CentH = new CentralHeader();
                ZipEntry Entry = new ZipEntry();
                Boolean Scanning;

                do {
                    Scanning = ScanLocalHeader(ref LocH, ref Entry);
                } while (Scanning);

                // Repeats ScanZip's listing, so m_Entries holds the entries afterwards even when
                // the name test below returns false.
                while (ScanCentralHeader(ref CentH, ref Entry)) {
                    m_Entries.Add(new ZipEntry());
                    ZipEntry Ent = m_Entries[Index];
                    Ent.Attributes = Entry.Attributes;
                    Ent.CSize = Entry.CSize;
                    Ent.Folder = Entry.Folder;
                    Ent.Modified = Entry.Modified;
                    Ent.Name = Entry.Name;
                    Ent.Offset = Entry.Offset;
                    Ent.Size = Entry.Size;
                    m_Entries[Index++] = Ent;
                }

                if (m_Entries.Count <= 1) return false;

                Boolean GotEz = false;
                Boolean GotTf = false;
                Index = 0;

                while (Index < m_Entries.Count) {
                    Entry = m_Entries[Index];
                    FileExt = Common.GetFileExt(Entry.Name);
                    if (FileExt.StartsWith(".09", StringComparison.Ordinal) == false) return false;
                    // Rejecting a bare ".09" guarantees that Substring(3) below leaves at least
                    // one character.
                    if (FileExt.Equals(".09", StringComparison.Ordinal)) return false;
                    // Drops ".09" and keeps the rest, so ".09ez" becomes "ez". The checks that
                    // follow compare against "ez" and "tf", and digit-only suffixes like "1" pass
                    // the AllDigits test.
                    FileExt = FileExt.Substring(3);
                    // This Equals is an ordinal, case-sensitive comparison, so a suffix "EZ" is
                    // not taken as "ez" and falls through to the digit test.
                    if (FileExt.Equals("ez")) {
                        GotEz = true;
                    }
                    else if (FileExt.Equals("tf")) {
                        GotTf = true;
                    }
                    else if (Common.AllDigits(FileExt) == false) {
                        return false;
                    }
                    Index++;
                }
                // Example: x.09ez, x.09tf and x.0912 set both flags and return true, while x.09ez
                // with x.091 passes the loop but fails here. Duplicates are not rejected; two ez
                // names just set GotEz twice.
                if (GotEz == false || GotTf == false) return false;
                return true;
            }
            catch (Exception e) {
                m_ErrorMessage = "ZIP: Could not scan zip file - " + e.Message;
                return false;
            }
        }

        /// <summary>
        /// Sets the version fields of stored entries (compression 0) to 20 in place, first in each
        /// local header and then in each central record. The loops must run in this order, because
        /// the local loop ends with the position rewound onto the first central record, where the
        /// central loop starts. An error part way leaves the headers patched so far.
        /// </summary>
        public bool FixAB32() {
            m_ErrorMessage = string.Empty;

            try {
                if (m_fs == null) throw new Exception("Zip File not open");
                m_fs.Position = 0;
                while (FixLocalHeader());
                while (FixCentralHeader());
            } catch (Exception e) {
                m_ErrorMessage = "ZIP: Could not fix compatibilty - " + e.Message;
            }
            return m_ErrorMessage.Length == 0;
        }

        /// <summary>
        /// Reads one local header and skips its name, extra field and data. Returns false at the
        /// first central record, or at an end record that starts an archive with no entries, and
        /// throws on any other end record or signature, so an archive with no central directory
        /// fails the scan.
        /// </summary>
        private Boolean ScanLocalHeader (ref LocalHeader Loc, ref ZipEntry Entry) {
            try {
                // The header's own position is both the rewind point when the walk ends and the
                // key that CentralSize matches against LocalOffset.
                Entry.Offset = m_fs.Position;
                Loc.Signature = ReadUint32();
                // An end record at position 0 means an empty archive; returning false leaves the
                // central walk to read that end record and stop at once.
                if (Loc.Signature == CentralSig || (Loc.Signature == EndSig && Entry.Offset == 0)) {
                    m_fs.Position = Entry.Offset;
                    return false;
                }
                if (Loc.Signature == EndSig) throw new Exception("Foudn end of zip while searching file local header");
                if (Loc.Signature != LocalSig) throw new Exception("File local header signature not found");
                Loc.VersionNeeded = ReadUint16();
                Loc.BitFlags = ReadUint16();
                Loc.Compression = ReadUint16();
                Loc.LastModTime = ReadUint16();
                Loc.LastModDate = ReadUint16();
                Loc.CRC32 = ReadUint32();
                Loc.SizeCompressed = ReadUint32();
                Loc.SizeNormal = ReadUint32();
                Loc.NameLength = ReadUint16();
                Loc.ExtraLength = ReadUint16();

                // The name is read to move past it; the central walk later overwrites Entry.Name.
                Entry.Name = ReadString(Loc.NameLength);

                if (Loc.ExtraLength > 0) {
                    m_fs.Position += Loc.ExtraLength;
                }

                Entry.Size = Loc.SizeNormal;
                Entry.CSize = Loc.SizeCompressed;

                // Bit 3 means sizes follow the data in a descriptor, and the header sizes may be
                // zero, so the data is skipped by the compressed size in the central record, then
                // the descriptor.
                if ((Loc.BitFlags & 8) != 0) {
                    // Example: a header at 0 with a 5-byte name and no extra field leaves the
                    // position at 35, a central compressed size of 100 moves it to 135, and a
                    // descriptor with its signature ends at 151, where the next header starts.
                    m_fs.Position += CentralSize(Entry.Offset);
                    DataDescriptor DD = new DataDescriptor();
                    DD.CRC32 = ReadUint32();
                    // The descriptor signature is optional, so a first word equal to LocalSigDD is
                    // taken as the signature and the CRC is read from the next word.
                    if (DD.CRC32 == LocalSigDD) {
                        DD.CRC32 = ReadUint32();
                    }
                    DD.SizeCompressed = ReadUint32();
                    DD.SizeNormal = ReadUint32();
                }
                else {
                    // Without bit 3 the header's own compressed size is used to skip the data.
                    m_fs.Position += Loc.SizeCompressed;
                }
                return true;
            } catch (Exception e) {
                // Wrapping keeps the inner message, so ErrorMessage ends in a chain of prefixes
                // followed by the specific cause.
                throw new Exception ("ZIP: Error scanning local header - " + e.Message);
            }
        }

        /// <summary>
        /// Compressed size of the entry whose local header starts at localOffset, read from its
        /// central record; the stream position is kept.
        /// </summary>
        private UInt32 CentralSize(long localOffset) {
            CentralHeader Cen = new CentralHeader();
            ZipEntry Entry = new ZipEntry();
            long CurPos = m_fs.Position;
            // The end record is searched for backwards, past any archive comment; 16 bytes into it
            // is the offset of the central directory.
            long EndPos = m_fs.Length - 22;
            m_fs.Position = EndPos;
            // ReadUint32 moves four bytes forward, so each retry resets the position one byte
            // before the last try. With no end signature, or a file under 22 bytes, the position
            // goes negative and FileStream throws, which the caller wraps.
            while (ReadUint32() != EndSig) {
                m_fs.Position = --EndPos;
            }
            m_fs.Position = EndPos + 16;
            // The central directory offset is an absolute file position, so it is assigned
            // straight to Position.
            m_fs.Position = ReadUint32();
            // Reaching the end record before a record names this local header throws. The whole
            // search repeats for each bit-3 entry, so its cost grows with the number of central
            // records.
            do {
                if (!ScanCentralHeader(ref Cen, ref Entry)) throw new Exception("File central header not found");
            } while (Cen.LocalOffset != localOffset);
            m_fs.Position = CurPos;
            return Cen.SizeCompressed;
        }

        /// <summary>
        /// Writes in BitConverter's host byte order, which matches the zip layout on little-endian
        /// machines, and moves forward two bytes, so two calls in a row fill adjacent fields as
        /// FixCentralHeader needs.
        /// </summary>
        public void WriteUshort(ushort data) {
            byte[] b = BitConverter.GetBytes(data);
            m_fs.Write(b, 0, b.Length);
        }

        /// <summary>
        /// Walks one local header with the same reads and end conditions as ScanLocalHeader, then
        /// may patch it, and returns true with the position just past the entry's data so that
        /// repeated calls cover each header in order.
        /// </summary>
        private Boolean FixLocalHeader() {
            LocalHeader Loc = new LocalHeader();
            ZipEntry Entry = new ZipEntry();
            try {
                Entry.Offset = m_fs.Position;
                Loc.Signature = ReadUint32();
                if (Loc.Signature == CentralSig || (Loc.Signature == EndSig && Entry.Offset == 0)) {
                    m_fs.Position = Entry.Offset;
                    return false;
                }
                if (Loc.Signature == EndSig) throw new Exception("Foudn end of zip while searching file local header");
                if (Loc.Signature != LocalSig) throw new Exception("File local header signature not found");
                Loc.VersionNeeded = ReadUint16();
                Loc.BitFlags = ReadUint16();
                Loc.Compression = ReadUint16();
                Loc.LastModTime = ReadUint16();
                Loc.LastModDate = ReadUint16();
                Loc.CRC32 = ReadUint32();
                Loc.SizeCompressed = ReadUint32();
                Loc.SizeNormal = ReadUint32();
                Loc.NameLength = ReadUint16();
                Loc.ExtraLength = ReadUint16();
                Entry.Name = ReadString(Loc.NameLength);
                if (Loc.ExtraLength > 0) {
                    m_fs.Position += Loc.ExtraLength;
                }
                Entry.Size = Loc.SizeNormal;
                Entry.CSize = Loc.SizeCompressed;
                if ((Loc.BitFlags & 8) != 0) {
                    m_fs.Position += CentralSize(Entry.Offset);
                    DataDescriptor DD = new DataDescriptor();
                    DD.CRC32 = ReadUint32();
                    if (DD.CRC32 == LocalSigDD) {
                        DD.CRC32 = ReadUint32();
                    }
                    DD.SizeCompressed = ReadUint32();
                    DD.SizeNormal = ReadUint32();
                }
                else {
                    m_fs.Position += Loc.SizeCompressed;
                }
                // The patch jumps back into the header, so the position after the data is saved
                // here and restored for the next call.
                long CurPos = m_fs.Position;
                // Only a stored entry whose header says version 10 changes. Offset 4 is
                // VersionNeeded, so for a header at 1000 bytes 1004 and 1005 become 20.
                if (Loc.VersionNeeded == 10 && Loc.Compression == 0) {
                    m_fs.Position = Entry.Offset + 4;
                    WriteUshort(20);
                }
                m_fs.Position = CurPos;
                return true;
            } catch (Exception e) {
                throw new Exception ("ZIP: Error scanning local header - " + e.Message);
            }
        }

        /// <summary>
        /// Returns false at the end record or the digital signature record, leaving the position
        /// just after that four-byte signature.
        /// </summary>
        private Boolean FixCentralHeader() {
            CentralHeader Cen = new CentralHeader();
            ZipEntry Entry = new ZipEntry();
            try {
                Entry.Offset = m_fs.Position;
                Cen.Signature = ReadUint32();
                if (Cen.Signature == EndSig) return false;
                if (Cen.Signature == DigitalSig) return false;
                if (Cen.Signature != CentralSig) throw new Exception("File central header signature not found");
                Cen.VersionMadeBy = ReadUint16();
                Cen.VersionNeeded = ReadUint16();
                Cen.BitFlags = ReadUint16();
                Cen.Compression = ReadUint16();
                Cen.LastModTime = ReadUint16();
                Cen.LastModDate = ReadUint16();
                Cen.CRC32 = ReadUint32();
                Cen.SizeCompressed = ReadUint32();
                Cen.SizeNormal = ReadUint32();
                Cen.NameLength = ReadUint16();
                Cen.ExtraLength = ReadUint16();
                Cen.CommentLength = ReadUint16();
                Cen.DiskStart = ReadUint16();
                Cen.InternalFileAttributes = ReadUint16();
                Cen.ExternalFileAttributes = ReadUint32();
                Cen.LocalOffset = ReadUint32();
                Entry.Name = ReadString(Cen.NameLength);
                if (Cen.ExtraLength > 0) {
                    m_fs.Position += Cen.ExtraLength;
                }
                if (Cen.CommentLength > 0) {
                    m_fs.Position += Cen.CommentLength;
                }
                Entry.Size = Cen.SizeNormal;
                Entry.CSize = Cen.SizeCompressed;
                Entry.Modified = Common.Dos2DateTime(Cen.LastModDate, Cen.LastModTime);
                long CurPos = m_fs.Position;

                // The two writes at offset 4 replace VersionMadeBy and VersionNeeded as whole
                // 16-bit words, so the high byte of VersionMadeBy becomes 0, the MSDOS code in
                // MadeBy. Example: made-by 0x031E (UNIX, 30) with needed 10 becomes 20 and 20 for
                // a stored entry.
                if (Cen.VersionMadeBy != 20 || Cen.VersionNeeded != 20) {
                    if (Cen.Compression == 0) {
                        m_fs.Position = Entry.Offset + 4;
                        WriteUshort(20);
                        WriteUshort(20);
                    }
                }
                m_fs.Position = CurPos;
                return true;
            } catch (Exception e) {
                throw new Exception("ZIP: Error while scanning Central Record - " + e.Message);
            }
        }


        /// <summary>
        /// Reads one central record and its variable parts into Cen and Entry and leaves the
        /// position on the next record. Entry.Offset gets the record's own position, not the local
        /// header's.
        /// </summary>
        private Boolean ScanCentralHeader (ref CentralHeader Cen, ref ZipEntry Entry) {
            try {
                Entry.Offset = m_fs.Position;

                Cen.Signature = ReadUint32();
                // Either the end record or the digital signature record ends the central walk; a
                // zip64 end record or anything else throws.
                if (Cen.Signature == EndSig || Cen.Signature == DigitalSig) return false;
                if (Cen.Signature != CentralSig) throw new Exception("File central header signature not found");
                Cen.VersionMadeBy = ReadUint16();
                Cen.VersionNeeded = ReadUint16();
                Cen.BitFlags = ReadUint16();
                Cen.Compression = ReadUint16();
                Cen.LastModTime = ReadUint16();
                Cen.LastModDate = ReadUint16();
                Cen.CRC32 = ReadUint32();
                Cen.SizeCompressed = ReadUint32();
                Cen.SizeNormal = ReadUint32();
                Cen.NameLength = ReadUint16();
                Cen.ExtraLength = ReadUint16();
                Cen.CommentLength = ReadUint16();
                Cen.DiskStart = ReadUint16();
                Cen.InternalFileAttributes = ReadUint16();
                Cen.ExternalFileAttributes = ReadUint32();
                Cen.LocalOffset = ReadUint32();
                // Name, extra field and comment follow the 46 fixed bytes in this order, so they
                // are read or skipped in this order. The sizes used are the 32-bit fields; no
                // zip64 extra field is parsed.
                Entry.Name = ReadString(Cen.NameLength);
                if (Cen.ExtraLength > 0) {
                    m_fs.Position += Cen.ExtraLength;
                }
                if (Cen.CommentLength > 0) {
                    m_fs.Position += Cen.CommentLength;
                }
                Entry.Size = Cen.SizeNormal;
                Entry.CSize = Cen.SizeCompressed;
                Entry.Modified = Common.Dos2DateTime(Cen.LastModDate, Cen.LastModTime);
                return true;
            }
            catch (Exception e) {
                throw new Exception("ZIP: Error while scanning Central Record - " + e.Message);
            }
        }

        /// <summary>
        /// The read count is ignored, and bytes past the end of the file stay zero in the new
        /// array, so a truncated archive yields signature 0 and fails the signature checks with an
        /// exception.
        /// </summary>
        private UInt32 ReadUint32() {
            byte[] b = new byte[4];
            m_fs.Read (b, 0, 4);
            return BitConverter.ToUInt32(b, 0);
        }

        private byte ReadByte() {
            byte [] b = new byte[1];
            m_fs.Read(b, 0, 1);
            return b[0];
        }

        private UInt16 ReadUint16() {
            byte[] b = new byte[2];
            m_fs.Read(b, 0, 2);
            return BitConverter.ToUInt16(b, 0);
        }

        private UInt64 ReadUint64() {
            byte[] b = new byte[8];
            m_fs.Read(b, 0, 8);
            return BitConverter.ToUInt64(b, 0);
        }
        /// <summary>
        /// Decodes one byte per character with code page 1252; a count of zero gives an empty
        /// string.
        /// </summary>
        private string ReadString( int count ) {
            byte[] b =  new byte[count];
            m_fs.Read(b, 0, count);
            return Encoding.GetEncoding(1252).GetString(b);
        }
    }
}

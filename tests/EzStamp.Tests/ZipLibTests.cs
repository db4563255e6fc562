/*
 * Tests ZipLib on archives built here with ZipArchive: one written through a stream that can't
 * seek, so its entries carry data descriptors, and one with no entries. Each must Open, then pass
 * ScanZip and FixAB32 in that order, and the streamed one must also pass IsEzImport before Close.
 */
using System.IO;
using System.IO.Compression;
using Xunit;

namespace EzStamp.Tests
{
    public class ZipLibTests
    {
        /// <summary>A file stream that says it cannot seek, so ZipArchive writes each entry with
        /// bit 3 set and its sizes in a data descriptor after the data, as streaming writers do.</summary>
        class OneWay : FileStream
        {
            /// <summary>
            /// FileMode.Create replaces any file already at path.
            /// </summary>
            public OneWay(string path) : base(path, FileMode.Create) { }
            public override bool CanSeek { get { return false; } }
        }

        /// <summary>
        /// Writes a zip to a new temp file with one text entry per name and returns its path;
        /// streamed selects OneWay.
        /// </summary>
        static string Zip(bool streamed, params string[] names)
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            using (Stream s = streamed ? new OneWay(file) : (Stream)File.Create(file))
            using (ZipArchive zip = new ZipArchive(s, ZipArchiveMode.Create))
                foreach (string name in names)
                    using (StreamWriter w = new StreamWriter(zip.CreateEntry(name).Open()))
                        w.Write("Stamps of " + name);
            return file;
        }

        [Fact]
        public void AStreamedArchiveScansAndFixes()
        {
            ZipLib zip = new ZipLib();
            // Three entries share the name A with extensions EX1 to EX3, and IsEzImport must
            // accept them.
            Assert.True(zip.Open(Zip(true, "A.EX1", "A.EX2", "A.EX3"), false), zip.ErrorMessage);
            Assert.True(zip.ScanZip(), zip.ErrorMessage);
            Assert.True(zip.IsEzImport(), zip.ErrorMessage);
            Assert.True(zip.FixAB32(), zip.ErrorMessage);
            zip.Close();
        }

        [Fact]
        public void AnEmptyArchiveScansAndFixes()
        {
            ZipLib zip = new ZipLib();
            // No names are given, so the archive has no entries.
            Assert.True(zip.Open(Zip(false), false), zip.ErrorMessage);
            Assert.True(zip.ScanZip(), zip.ErrorMessage);
            Assert.True(zip.FixAB32(), zip.ErrorMessage);
            zip.Close();
        }
    }
}

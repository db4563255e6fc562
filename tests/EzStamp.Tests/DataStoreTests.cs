/*
 * Round-trip tests for DataStore files: a store keyed by SetVec with the AppSettings PNBK and PNCK
 * values is written, reopened and read back field by field in the order it was written. They also
 * check that stored text doesn't appear as plain bytes, that one flipped bit makes Open fail, and
 * that a date set with SetDate passes the check on the next open. SetVec is always called before
 * Create or Open, with true when writing and false when reading.
 */
using System.IO;
using System.Text;
using Xunit;

namespace EzStamp.Tests
{
    public class DataStoreTests
    {
        [Fact]
        public void AFileWrittenWithTheAppKeysReadsBackAndHidesItsText()
        {
            AppSettings app = new AppSettings();
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            DataStore ds = new DataStore(file, DataStore.StorageType.EzSetup);
            ds.SetVec(app.PNBK, app.PNCK, true);
            Assert.True(ds.Create(true));
            ds.WriteEString("Stamps of Côte d'Ivoire");
            ds.WriteInteger(42);
            ds.Close();
            // Reads the raw file as Windows-1252 text; a word from the written string must not
            // appear in it.
            Assert.DoesNotContain("Ivoire", Encoding.GetEncoding(1252).GetString(File.ReadAllBytes(file)));

            ds = new DataStore(file, DataStore.StorageType.EzSetup);
            // A fresh AppSettings gives the same keys as the writer used, so both values come back
            // as written.
            ds.SetVec(new AppSettings().PNBK, app.PNCK, false);
            Assert.True(ds.Open());
            Assert.Equal("Stamps of Côte d'Ivoire", ds.ReadEString());
            Assert.Equal(42, ds.ReadInteger());
            ds.Close();

            ds = new DataStore(file, DataStore.StorageType.EzSetup);
            // Open still succeeds with other key strings, but the string it reads back differs
            // from what was written.
            ds.SetVec("other", "keys", false);
            Assert.True(ds.Open());
            Assert.NotEqual("Stamps of Côte d'Ivoire", ds.ReadEString());
            ds.Close();
        }

        [Fact]
        public void AChangedByteFailsTheChecksum()
        {
            AppSettings app = new AppSettings();
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            DataStore ds = new DataStore(file, DataStore.StorageType.LicKeys);
            ds.SetVec(app.PNBK, app.PNCK, true);
            Assert.True(ds.Create(true));
            ds.WriteInteger(0);
            ds.Close();
            byte[] b = File.ReadAllBytes(file);
            // Flips the lowest bit of the file's last byte.
            b[b.Length - 1] ^= 1;
            File.WriteAllBytes(file, b);
            ds = new DataStore(file, DataStore.StorageType.LicKeys);
            ds.SetVec(app.PNBK, app.PNCK, false);
            // Open refuses the altered file and explains why in ErrorMessage.
            Assert.False(ds.Open());
            Assert.Contains("corrupted", ds.ErrorMessage);
        }

        [Fact]
        public void ANewDateWrittenWithoutTheCheckKeepsTheChecksum()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // No SetVec here: this store type is created and reopened without keys.
            DataStore ds = new DataStore(file, DataStore.StorageType.UpdateControl);
            Assert.True(ds.Create(true));
            ds.WriteInteger(42);
            ds.Close();
            ds = new DataStore(file, DataStore.StorageType.UpdateControl);
            // SetDate follows this two-flag Open; the plain Open afterwards must still pass its
            // check and report the new date as EffectiveDate.
            Assert.True(ds.Open(true, true));
            ds.SetDate(new System.DateTime(2024, 5, 6));
            ds.Close();
            ds = new DataStore(file, DataStore.StorageType.UpdateControl);
            Assert.True(ds.Open(), ds.ErrorMessage);
            Assert.Equal(new System.DateTime(2024, 5, 6), ds.EffectiveDate);
            ds.Close();
        }
    }
}

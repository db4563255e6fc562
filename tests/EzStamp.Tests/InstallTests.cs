/*
 * Tests a fresh install and the cases where the wizard refuses to go on: a running program, a
 * missing Patch.dat, blobs of the wrong size or CRC, mismatched package kinds and bad paths.
 * Packages supplies sample setup folders, and Altered copies one with a change made to its zip;
 * Wizard.Install drives the pages to the end, and its Messages list holds each dialog as title,
 * colon and text, compared exactly and in order.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace EzStamp.Tests
{
    public class InstallTests
    {
        /// <summary>
        /// The first message of every install into a new target, asking whether to create the
        /// missing folder.
        /// </summary>
        const string Create = "Confirm Installation Path: The installation path is currently not defined - Do you want to create it?";

        [Fact]
        public void ANewInstallPutsThePackageInPlace()
        {
            string setup = Packages.Base.Value, target = Packages.NewTarget();
            Wizard w = Wizard.Install(setup, target);

            Assert.Equal(new[] { Create }, w.Messages);
            foreach (string file in new[] { "EzStamp.exe", "EzStamp.upd", "ReadMe.txt", "EzStamp.chm", "Grades.dat",
                "Xceed.Zip.dll", "EzStamp.sdf", "Reports/Inventory.txt", "DB/USA.sdf", "DB/CAN.sdf", "DB/GBR.sdf" })
                Assert.True(File.Exists(Path.Combine(target, file)), file);
            // The temporary folder used while installing is gone and Setup is left empty.
            Assert.False(Directory.Exists(Path.Combine(target, "~~TEMP")));
            Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(target, "Setup")));
            // The registry key records both the install folder and the setup folder it came from.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\GarroTix2010\\EzStamp8"))
            {
                Assert.Equal(target, key.GetValue("AppPath"));
                Assert.Equal(setup, key.GetValue("CdPath"));
            }
            string menu = Path.Combine(Environment.CurrentDirectory, "Programs", "GarroTix 2010", "EzStamp 8");
            // Ordinal sorting puts EzStamp before EzStampHelp and ReadMe last; extensions are
            // dropped before comparing.
            Assert.Equal(new[] { "EzStamp", "EzStampHelp", "EzStampPDF", "EzUpdate", "ReadMe" },
                Array.ConvertAll(Sorted(Directory.GetFiles(menu)), Path.GetFileNameWithoutExtension));
            // Each shortcut here is checked by its first line holding the program's path.
            Assert.Equal(Path.Combine(target, "EzStamp.exe"), File.ReadAllLines(Path.Combine(menu, "EzStamp.lnk"))[0]);
            string desk = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "EzStamp8.lnk");
            Assert.Equal(Path.Combine(target, "EzStamp.exe"), File.ReadAllLines(desk)[0]);
        }

        [Fact]
        public void AnInstallWhileEzStampRunsIsRefused()
        {
            string target = Packages.NewTarget();
            Wizard w = new Wizard(Packages.Base.Value).ToPath(target);
            w.On("CountrySelect", () => w.Click("btnNext"));
            w.On("FinalInstall", () => w.Click("btnNext"));
            // A plain message box, which the wizard doesn't answer, is closed, so a wizard that
            // shows one and goes on fails here rather than hangs.
            Func<Form> box = () => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && !(f is EzMessage));
            w.When(() => box() != null, () => box().Close());
            bool createdNew;
            // Held here as by a running EzStamp; released even when Run fails, or later installs
            // would see it.
            using (Mutex running = new Mutex(true, "Ldt+BdPKX1S7OJNM/Z2MRFN3sHqUNOIc", out createdNew))
                try
                {
                    w.Run();
                }
                finally
                {
                    running.ReleaseMutex();
                }
            // After the create-folder prompt, the wizard reports the running program as an error
            // and copies nothing.
            Assert.Equal(new[] { Create, "EzStamp Setup Error: EzStamp is currently running - Installation can't proceed." }, w.Messages);
            Assert.False(File.Exists(Path.Combine(target, "EzStamp.exe")));
        }

        /// <summary>
        /// Sorts in place with ordinal comparison and returns the same array, so it can be used
        /// inside expressions.
        /// </summary>
        static string[] Sorted(string[] a)
        {
            Array.Sort(a, StringComparer.Ordinal);
            return a;
        }

        [Fact]
        public void ACountryFileWithoutARecordDoesNotShiftTheChosenCountries()
        {
            // An empty change gives an unaltered copy whose DB folder the test can add to.
            string setup = Packages.Altered(Packages.Base.Value, zip => { }), target = Packages.NewTarget();
            File.WriteAllText(Path.Combine(setup, "DB", "AAA.sdf"), "no country record");
            Wizard.Install(setup, target);
            // Only the package's three countries are installed; the file without a record is not,
            // and none is pushed out.
            Assert.Equal(new[] { "CAN.sdf", "GBR.sdf", "USA.sdf" }, Sorted(Array.ConvertAll(Directory.GetFiles(Path.Combine(target, "DB")), Path.GetFileName)));
        }

        [Fact]
        public void APackageWithoutPatchDatStopsTheStart()
        {
            // The copy's zip has its Patch.dat entry deleted.
            string setup = Packages.Altered(Packages.Base.Value, zip => zip.GetEntry("Patch.dat").Delete());
            Wizard w = new Wizard(setup).Run();
            Assert.Equal(new[] { "Initialization Error: Installation configuration file is missing." }, w.Messages);
        }

        /// <summary>
        /// Installs setup into a new target and returns the second message, the refusal that
        /// follows the create-folder prompt.
        /// </summary>
        static string Refusal(string setup)
        {
            Wizard w = Wizard.Install(setup, Packages.NewTarget());
            Assert.Equal(2, w.Messages.Count);
            return w.Messages[1];
        }

        /// <summary>
        /// Reads the whole entry into memory before deleting it, then writes change's result under
        /// the same name as a new entry.
        /// </summary>
        static void Rewrite(ZipArchive zip, string name, Func<byte[], byte[]> change)
        {
            byte[] data;
            ZipArchiveEntry entry = zip.GetEntry(name);
            using (MemoryStream m = new MemoryStream())
            {
                using (Stream s = entry.Open())
                    s.CopyTo(m);
                data = change(m.ToArray());
            }
            entry.Delete();
            using (Stream s = zip.CreateEntry(name).Open())
                s.Write(data, 0, data.Length);
        }

        [Fact]
        public void ABlobOfAnotherSizeOrCrcIsRefused()
        {
            // One extra byte changes the size, so the size check refuses the blob.
            string longer = Packages.Altered(Packages.Base.Value, zip => Rewrite(zip, "HelpFiles.dat", b => { Array.Resize(ref b, b.Length + 1); return b; }));
            Assert.Equal("EzStamp Setup Error: Installation file HelpFiles.dat has an invalid file size.", Refusal(longer));
            // Same length with one bit flipped passes the size check but fails the CRC check, with
            // its own message.
            string changed = Packages.Altered(Packages.Base.Value, zip => Rewrite(zip, "HelpFiles.dat", b => { b[b.Length - 1] ^= 1; return b; }));
            Assert.Equal("EzStamp Setup Error: Installation file HelpFiles.dat is corrupted and can't be read.", Refusal(changed));
        }

        [Fact]
        public void AFreeOrMismatchedTrialPackageIsRefused()
        {
            // The codes tell the cases apart: E101 a free package, E102 a full package with the
            // trial's EzData.zip, E103 the reverse.
            const string invalid = "EzStamp Setup Error: The installation file is not valid for the EzSetup application ";
            Assert.Equal(invalid + "(E101).", Refusal(Packages.Free.Value));
            string trialZip = Path.Combine(Packages.Trial.Value, "EzData.zip");
            string fullWithTrialZip = Packages.Altered(Packages.Base.Value, zip => { });
            File.Copy(trialZip, Path.Combine(fullWithTrialZip, "EzData.zip"), true);
            Assert.Equal(invalid + "(E102).", Refusal(fullWithTrialZip));
            string trialWithFullZip = Packages.Altered(Packages.Trial.Value, zip => { });
            File.Copy(Path.Combine(Packages.Base.Value, "EzData.zip"), Path.Combine(trialWithFullZip, "EzData.zip"), true);
            Assert.Equal(invalid + "(E103).", Refusal(trialWithFullZip));
        }

        [Fact]
        public void ThePathPageRefusesAPathWithoutDriveAndADriveRoot()
        {
            Wizard w = new Wizard(Packages.Base.Value);
            w.ToPath("/tmp/EzStamp8");
            w.On("SelectPath", () => { w.Get<System.Windows.Forms.TextBox>("txtPath").Text = "\\\\"; w.Click("btnNext"); });
            w.On("SelectPath", () => w.Click("btnCancel"));
            w.Run();
            // Expected refusals in order: the path without a drive letter, then two backslashes as
            // a root path; the last SelectPath handler cancels.
            Assert.Equal(new[] {
                "Invalid Installation Path: You can't install to a path without a drive letter reference.",
                "Root Path Error: You can't install EzStamp to the root path of any drive." }, w.Messages);
        }
    }
}

/*
 * Integration tests that rerun the setup wizard over an existing install. Installed lays down the
 * base package in a new target, appends Mark to chosen package files and adds a user file and
 * folder; Existing scripts the pages up to the existing-install choice. Each test then judges, by
 * whether Mark survives at a file's end, which files the option replaced, kept or removed, and
 * checks the messages shown. target is shared by Installed, Path and Changed, so Installed must
 * run before the others.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace EzStamp.Tests
{
    /// <summary>
    /// Each test installs the sample package, marks some installed files, then runs the wizard
    /// again on the path it finds in the registry and takes one of the existing-install options.
    /// </summary>
    public class ExistingInstallTests
    {
        /// <summary>
        /// A file that still ends with this was left alone; one without it was rewritten.
        /// </summary>
        const string Mark = "\nCHANGED";
        /// <summary>
        /// The install folder under test; set by Installed and replaced by the trial install in one
        /// test.
        /// </summary>
        string target;

        string Installed()
        {
            target = Packages.NewTarget();
            Wizard.Install(Packages.Base.Value, target);
            // Program, help, data and database files, which the options treat differently.
            foreach (string file in new[] { "ReadMe.txt", "EzStamp.chm", "Grades.dat", "Colors.dat", "EzStamp.sdf", "DB/USA.sdf" })
                File.AppendAllText(Path(file), Mark);
            // Neither notes.txt nor MyStuff comes from the package; they show what each option
            // does with the user's own entries.
            File.WriteAllText(Path("notes.txt"), "mine");
            Directory.CreateDirectory(Path("MyStuff"));
            return target;
        }

        /// <summary>
        /// This method hides System.IO.Path inside the class, so the framework type is written out
        /// in full here and below.
        /// </summary>
        string Path(string file)
        {
            return System.IO.Path.Combine(target, file);
        }

        bool Changed(string file)
        {
            return File.ReadAllText(Path(file)).EndsWith(Mark);
        }

        /// <summary>Runs the wizard from setup up to the existing-install page, checks the path
        /// it offers, and picks option there.</summary>
        Wizard Existing(string setup, string option)
        {
            Wizard w = new Wizard(setup);
            w.On("License", () => { w.Get<RadioButton>("rbAccept").Checked = true; w.Click("btnNext"); });
            w.On("Welcome", () => w.Click("btnNext"));
            // The path page must already hold the folder Installed used, read back from the
            // registry.
            w.On("SelectPath", () => { Assert.Equal(target, w.Get<TextBox>("txtPath").Text); w.Click("btnNext"); });
            w.On("ExistingInstall", () => { w.Get<RadioButton>(option).Checked = true; w.Click("btnNext"); });
            return w;
        }

        [Fact]
        public void UpdateTakesOnlyNewerComponentsAndNewerReplaceFiles()
        {
            Installed();
            Wizard w = Existing(Packages.Update.Value, "rbUpdate").Finish("FinalUpdate");
            Assert.Empty(w.Messages);
            Assert.False(Changed("ReadMe.txt"));     // Application: packaged date later
            Assert.True(Changed("EzStamp.chm"));     // HelpFiles: same date, skipped
            Assert.False(Changed("Grades.dat"));     // replace flag, packaged store dated later
            Assert.True(Changed("Colors.dat"));      // replace flag, same store date
            Assert.True(Changed("DB/USA.sdf"));      // a country database is never overwritten
            // The update also leaves USA.UPC under Setup and removes its temporary ~~EzStamp.upd.
            Assert.True(File.Exists(Path("Setup/USA.UPC")));
            Assert.False(File.Exists(Path("~~EzStamp.upd")));
        }

        [Fact]
        public void CleanPurgesWhatThePackageOwnsAndInstallsAnew()
        {
            Installed();
            Wizard w = Existing(Packages.Base.Value, "rbClean").Finish("FinalClean");
            // A clean shows two messages; the keep-countries clean below shows one.
            Assert.Equal(2, w.Messages.Count);
            foreach (string file in new[] { "ReadMe.txt", "EzStamp.chm", "EzStamp.sdf", "DB/USA.sdf" })
                Assert.False(Changed(file), file);
            // The user's file is purged, but their folder survives.
            Assert.False(File.Exists(Path("notes.txt")));
            Assert.True(Directory.Exists(Path("MyStuff")));
        }

        [Fact]
        public void CleanKeepingCountriesKeepsTheDatabases()
        {
            Installed();
            Wizard w = Existing(Packages.Base.Value, "rbCleanKeep").Finish("FinalKeep");
            Assert.Single(w.Messages);
            Assert.True(Changed("EzStamp.sdf"));
            Assert.True(Changed("DB/USA.sdf"));
            Assert.False(Changed("ReadMe.txt"));
            Assert.False(Changed("Grades.dat"));
            Assert.False(File.Exists(Path("notes.txt")));
            // The base package's other country database is still present after a keep-countries
            // clean.
            Assert.True(File.Exists(Path("DB/CAN.sdf")));
            // A trial setup keeps its countries in DemoDB.
            target = Packages.NewTarget();
            Wizard.Install(Packages.Trial.Value, target);
            File.AppendAllText(Path("DemoDB/USA.sdf"), Mark);
            Existing(Packages.Trial.Value, "rbCleanKeep").Finish("FinalKeep");
            Assert.True(Changed("DemoDB/USA.sdf"));
        }

        [Fact]
        public void RemoveTakesTheInstallAwayAfterTwoConfirmations()
        {
            Installed();
            // With the user's own entries gone, the whole target folder is expected to vanish.
            Directory.Delete(Path("MyStuff"));
            File.Delete(Path("notes.txt"));
            Wizard w = Existing(Packages.Base.Value, "rbRemove");
            int asked = 0;
            w.Answer = m => ++asked != 1;       // the first "no" keeps the wizard on its page
            // Registered again so the page is passed a second time after the first refusal.
            w.On("ExistingInstall", () => w.Click("btnNext"));
            w.On("FinalRemove", () => w.Click("btnNext"));
            w.Run();
            Assert.Equal(4, w.Messages.Count);
            Assert.Equal("EzStamp Successfully Removed: EzStamp has been removed from the application path you provided.", w.Messages[3]);
            Assert.False(Directory.Exists(target));
            // Removal also deletes the registry key, the program-menu folder and the desktop
            // shortcut the install made.
            Assert.Null(Registry.CurrentUser.OpenSubKey("Software\\GarroTix2010\\EzStamp8"));
            Assert.False(Directory.Exists(System.IO.Path.Combine(Environment.CurrentDirectory, "Programs", "GarroTix 2010", "EzStamp 8")));
            Assert.False(File.Exists(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "EzStamp8.lnk")));
        }

        [Fact]
        public void ACancelledJobStopsAndTheWindowWaitsForIt()
        {
            Installed();
            Wizard w = Existing(Packages.Base.Value, "rbClean");
            bool closedDuringJob = true;
            w.On("CountrySelect", () => w.Click("btnNext"));
            w.On("FinalClean", () => w.Click("btnNext"));
            // While the wizard's installing value reads true, the test asks the form to close,
            // notes whether it did, then presses Cancel.
            w.When(() => w.Get<bool>("installing"), () =>
            {
                w.Form.Close();
                // Closing mid-job must leave the form open and undisposed until the job ends.
                closedDuringJob = w.Form.IsDisposed || !w.Form.Visible;
                w.Click("btnCancel");
            });
            w.Run();
            Assert.False(closedDuringJob);
            // The third and fourth messages are the cancel question and the cancelled error.
            Assert.Equal(new[] { "Stop Installation: Do you want to cancel the installation of EzStamp?",
                "EzStamp Setup Error: EzStamp installation has been cancelled." }, w.Messages.GetRange(2, 2));
        }
    }
}

// Stand-in for the maker's package builder, which is not here: writes a setup folder through the
// program's own writers.
//
// Usage: mono Packager.exe <sampleDir> <outDir> [--update]
// sampleDir holds setup.txt (see stubs/sample/setup.txt), one folder per component, DB/ with the
// country databases and UPC/<COUNTRY>.UPC/ folders. outDir gets EzSetup.dat, EzStamp.lic,
// EzData.zip, DB/ (DemoDB/ when trial) and the wizard itself. --update applies the update= and
// updatefile= dates of setup.txt, so the package can be installed over the base one.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using EzStamp;

namespace Packager
{
    class Program
    {
        static AppSettings app = new AppSettings();

        static int Main(string[] args)
        {
            if (args.Length < 2 || (args.Length > 2 && args[2] != "--update"))
            {
                Console.WriteLine("Usage: mono Packager.exe <sampleDir> <outDir> [--update]");
                return 1;
            }
            try
            {
                Build(Path.GetFullPath(args[0]), Path.GetFullPath(args[1]), args.Length > 2);
                return 0;
            }
            catch (Exception error)
            {
                Console.WriteLine("Packager error: " + error.Message);
                return 1;
            }
        }

        static void Build(string sample, string outDir, bool update)
        {
            //
            //	Read the sample description
            //
            string tag = string.Empty, license = string.Empty;
            bool trial = false, free = false;
            short[] build = null;
            List<string[]> countries = new List<string[]>();
            List<string[]> components = new List<string[]>();
            List<string> appFolders = new List<string>();
            Dictionary<string, string> updates = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string line in File.ReadAllLines(Path.Combine(sample, "setup.txt")))
            {
                int eq = line.IndexOf('=');
                if (line.StartsWith("#") || eq < 0)
                    continue;
                string key = line.Substring(0, eq).Trim(), value = line.Substring(eq + 1);
                string[] parts = value.Split('|');
                if (key == "tag")
                    tag = value;
                else if (key == "trial")
                    trial = value == "1";
                else if (key == "free")
                    free = value == "1";
                else if (key == "build")
                    build = Array.ConvertAll(value.Split('.'), short.Parse);
                else if (key == "country")
                    countries.Add(parts);
                else if (key == "component")
                    components.Add(parts);
                else if (key == "folder")
                    appFolders.Add(value);
                else if ((key == "update" || key == "updatefile") && update)
                    updates[parts[0]] = parts[1];
                else if (key == "license")
                    license += (license.Length > 0 ? "\n" : string.Empty) + value;
            }
            // With --update a component, or one file of a replace component, takes its new date.
            foreach (string[] c in components)
            {
                if (updates.ContainsKey(c[0]))
                    c[1] = updates[c[0]];
            }
            string dbName = trial ? "DemoDB" : "DB";
            appFolders.Add(dbName);
            appFolders.Add("Setup");
            appFolders.Add("Cache");
            string work = Path.Combine(outDir, "~~PACK");
            Directory.CreateDirectory(work);
            //
            //	EzStamp.upd: one record per component, carried by the Application blob
            //
            string updFile = Path.Combine(work, "EzStamp.upd");
            DataStore ds = NewStore(updFile, DataStore.StorageType.UpdateControl);
            ds.WriteInteger(components.Count);
            foreach (string[] c in components)
            {
                ds.WriteInteger((int)TypeOf(c[0]));
                ds.WriteEString(c[1]);
                ds.WriteInteger(0);
                ds.WriteInteger(0);
                ds.WriteBool(c[2] == "1");
            }
            ds.Close();
            //
            //	One blob per component, then one per UPC folder
            //
            List<string> blobs = new List<string>();
            foreach (string[] c in components)
            {
                string src = Path.Combine(sample, c[0]);
                BlobMaker blob = NewBlob(Path.Combine(work, c[0] + ".dat"), c[0]);
                foreach (string file in Directory.GetFiles(src, "*", SearchOption.AllDirectories))
                {
                    string rel = file.Substring(src.Length + 1), sub = Path.GetDirectoryName(rel), source = file;
                    if (sub.Length > 0 && Common.ListIndexOf(appFolders, sub.Split(Path.DirectorySeparatorChar)[0]) < 0)
                        appFolders.Add(sub.Split(Path.DirectorySeparatorChar)[0]);
                    if (c[2] == "1")
                    {
                        // A replace component's files are stores whose effective date the
                        // wizard compares with the installed copy's.
                        source = Path.Combine(work, c[0], rel);
                        Directory.CreateDirectory(Path.GetDirectoryName(source));
                        ds = NewStore(source, DataStore.StorageType.Generic);
                        ds.WritePString(File.ReadAllText(file));
                        string date = updates.ContainsKey(c[0] + "/" + rel) ? updates[c[0] + "/" + rel] : c[1];
                        ds.SetDate(DateTime.ParseExact(date, "yyyyMMdd", CultureInfo.InvariantCulture));
                        ds.Close();
                    }
                    Check(blob.AddFile(source, sub), blob.ErrorMessage);
                }
                if (c[0] == "Application")
                {
                    Check(blob.AddFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EzStamp.exe"), string.Empty), blob.ErrorMessage);
                    Check(blob.AddFile(updFile, string.Empty), blob.ErrorMessage);
                }
                Check(blob.Update(), blob.ErrorMessage);
                blob.Close(false);
                blobs.Add(c[0] + ".dat");
            }
            string upcDir = Path.Combine(sample, "UPC");
            if (Directory.Exists(upcDir))
            {
                foreach (string dir in Directory.GetDirectories(upcDir))
                {
                    string name = Path.GetFileName(dir);
                    BlobMaker blob = NewBlob(Path.Combine(work, name), Path.GetFileNameWithoutExtension(name));
                    foreach (string file in Directory.GetFiles(dir))
                        Check(blob.AddFile(file, string.Empty), blob.ErrorMessage);
                    Check(blob.Update(), blob.ErrorMessage);
                    blob.Close(false);
                    blobs.Add(name);
                }
            }
            //
            //	Patch.dat, in the layout Common.ReadPatchFile reads
            //
            ds = NewStore(Path.Combine(work, "Patch.dat"), DataStore.StorageType.PatchFile64);
            ds.WriteInteger(update ? 2 : 1);
            ds.WriteBool(trial);
            ds.WriteBool(free);
            foreach (short v in new short[] { build[0], build[0], build[0], build[0], build[1], build[1], build[1], build[1] })
                ds.WriteShort(v);
            ds.WriteInteger(build[2]);
            ds.WriteEString(tag);
            ds.WriteInteger(1);
            ds.WriteEString(string.Empty);
            ds.WriteInteger(countries.Count);
            ds.WriteBool(false);
            ds.WriteEString(tag);
            ds.WriteEString(string.Empty);
            ds.WriteEString(string.Empty);
            ds.WriteDateTime(DateTime.Now);
            List<DataStore.StorageType> types = new List<DataStore.StorageType>();
            List<int> versions = new List<int>();
            DataStore.GetAllStores(types, versions);
            ds.WriteInteger(types.Count);
            ds.WriteInteger(1);
            ds.WriteInteger(blobs.Count);
            ds.WriteInteger(components.Count);
            foreach (DataStore.StorageType t in types)
                ds.WriteInteger((int)t);
            foreach (int v in versions)
                ds.WriteInteger(v);
            WriteBuildInfo(ds, build);
            foreach (string[] c in components)
                ds.WriteInteger((int)TypeOf(c[0]));
            foreach (string[] c in components)
                ds.WriteEString(c[1]);
            foreach (string b in blobs)
                ds.WriteEString(b);
            foreach (string b in blobs)
                ds.WriteLong(new FileInfo(Path.Combine(work, b)).Length);
            DirHelper dh = new DirHelper();
            foreach (string b in blobs)
            {
                uint crc;
                Check(dh.CalcCRC(Path.Combine(work, b), out crc), dh.ErrorMessage);
                ds.WriteUint(crc);
            }
            ds.Close();
            //
            //	EzData.zip holds Patch.dat and the blobs, flat
            //
            string zipPath = Path.Combine(outDir, "EzData.zip");
            File.Delete(zipPath);
            blobs.Insert(0, "Patch.dat");
            foreach (string b in blobs)
                new Xceed.FileSystem.DiskFile(Path.Combine(work, b)).CopyTo(new Xceed.Zip.ZipArchive(new Xceed.FileSystem.DiskFile(zipPath)), true);
            Directory.Delete(work, true);
            //
            //	EzSetup.dat, EzStamp.lic, the country databases and the wizard
            //
            ds = NewStore(Path.Combine(outDir, "EzSetup.dat"), DataStore.StorageType.EzSetup);
            ds.WriteEString(tag);
            ds.WriteBool(trial);
            ds.WriteInteger(countries.Count);
            foreach (string[] c in countries)
            {
                ds.WriteEString(c[0]);
                ds.WriteEString(c[1]);
            }
            ds.WriteInteger(1);
            WriteBuildInfo(ds, build);
            ds.WriteInteger(appFolders.Count);
            foreach (string f in appFolders)
                ds.WriteEString(f);
            ds.WriteEString(license);
            ds.Close();
            // No licence keys: a first count of 0 ends the list.
            ds = NewStore(Path.Combine(outDir, "EzStamp.lic"), DataStore.StorageType.LicKeys);
            ds.WriteInteger(0);
            ds.Close();
            Directory.CreateDirectory(Path.Combine(outDir, dbName));
            foreach (string file in Directory.GetFiles(Path.Combine(sample, "DB")))
                File.Copy(file, Path.Combine(outDir, dbName, Path.GetFileName(file)), true);
            string self = AppDomain.CurrentDomain.BaseDirectory;
            List<string> wizard = new List<string>(Directory.GetFiles(self, "*.dll"));
            wizard.Add(Path.Combine(self, "EzSetup.exe"));
            wizard.Add(Path.Combine(self, "EzSetup.exe.config"));
            foreach (string file in wizard)
                File.Copy(file, Path.Combine(outDir, Path.GetFileName(file)), true);
            foreach (string[] c in components)
                Console.WriteLine("Component " + c[0] + " " + c[1] + (c[2] == "1" ? " replace" : string.Empty));
            Console.WriteLine("Setup folder written to " + outDir);
        }

        static Constants.UpdateType TypeOf(string component)
        {
            return (Constants.UpdateType)Enum.Parse(typeof(Constants.UpdateType), component, true);
        }

        static DataStore NewStore(string path, DataStore.StorageType type)
        {
            DataStore ds = new DataStore(path, type);
            ds.SetVec(app.PNBK, app.PNCK, true);
            Check(ds.Create(true), ds.ErrorMessage);
            return ds;
        }

        static BlobMaker NewBlob(string path, string tag)
        {
            BlobMaker blob = new BlobMaker(path, tag, app.PNBK, app.PNCK);
            Check(blob.Create(true, true), blob.ErrorMessage);
            return blob;
        }

        /// <summary>
        /// The Structures.EXEBuildInfo fields in the order Form1_Load and ReadPatchFile read them.
        /// </summary>
        static void WriteBuildInfo(DataStore ds, short[] build)
        {
            foreach (short v in new short[] { build[0], build[0], build[0], build[1], build[1], build[1] })
                ds.WriteShort(v);
            ds.WriteInteger(build[2]);
            foreach (short v in build)
                ds.WriteShort(v);
        }

        static void Check(bool ok, string message)
        {
            if (!ok)
                throw new Exception(message);
        }
    }
}

using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using Xunit;

namespace EzStamp.Tests
{
    /// <summary>
    /// Setup folders written by the sample packager from stubs/sample, each once per run, and
    /// fresh install targets: rooted paths holding a drive colon.
    /// </summary>
    public static class Packages
    {
        static readonly string root = Path.Combine(Path.GetTempPath(), "ezpkg-" + Process.GetCurrentProcess().Id);
        static readonly string sample = FindSample();
        public static readonly Lazy<string> Base = new Lazy<string>(() => Pack("base", null));
        public static readonly Lazy<string> Update = new Lazy<string>(() => Pack("update", null, "--update"));
        public static readonly Lazy<string> Trial = new Lazy<string>(() => Pack("trial", "trial=1"));
        public static readonly Lazy<string> Free = new Lazy<string>(() => Pack("free", "free=1"));

        static string FindSample()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs", "sample")))
                dir = Path.GetDirectoryName(dir);
            return Path.Combine(dir, "stubs", "sample");
        }

        /// <summary>Writes a setup folder from the sample, with one extra setup.txt line.</summary>
        static string Pack(string name, string extra, string option = "")
        {
            string src = sample, outDir = Path.Combine(root, name);
            if (extra != null)
            {
                src = Path.Combine(root, name + "-src");
                CopyTree(sample, src);
                File.AppendAllText(Path.Combine(src, "setup.txt"), extra + "\n");
            }
            ProcessStartInfo psi = new ProcessStartInfo("mono", "Packager.exe \"" + src + "\" \"" + outDir + "\" " + option);
            psi.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            Process p = Process.Start(psi);
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            Assert.True(p.ExitCode == 0, output);
            return outDir;
        }

        static void CopyTree(string from, string to)
        {
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string copy = to + file.Substring(from.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
        }

        /// <summary>A copy of a setup folder whose zip has been changed by change.</summary>
        public static string Altered(string setup, Action<ZipArchive> change)
        {
            string dir = Path.Combine(root, Path.GetRandomFileName());
            CopyTree(setup, dir);
            using (ZipArchive zip = ZipFile.Open(Path.Combine(dir, "EzData.zip"), ZipArchiveMode.Update))
                change(zip);
            return dir;
        }

        /// <summary>A new install path under its own scratch folder, also made the working folder
        /// so the Start Menu links land there.</summary>
        public static string NewTarget()
        {
            string scratch = Path.Combine(root, Path.GetRandomFileName());
            Directory.CreateDirectory(scratch);
            Environment.CurrentDirectory = scratch;
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
            return Path.Combine(scratch, "C:", "EzStamp8");
        }
    }
}

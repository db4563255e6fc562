// Stand-in for the commercial Xceed zip library, which no registry serves: hands the zip work
// to System.IO.Compression. Only the members EzStamp calls exist. The zip is opened only for the
// length of each call, so no file handle is held between calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Xceed.Zip
{
    /// <summary>
    /// Imitates the Xceed licensing and file-system classes on top of System.IO and
    /// System.IO.Compression. Copying a file works as a handoff: AbstractFile.CopyTo calls the
    /// file's Read, which opens the content as a stream and passes it to the destination folder's
    /// Receive along with the file's last-write time. The destination is either a disk folder or a
    /// folder inside a zip. Each Licenser key is a plain property that nothing here reads or
    /// checks.
    /// </summary>
    public static class Licenser { public static string LicenseKey { get; set; } }
}

namespace Xceed.Compression
{
    public static class Licenser { public static string LicenseKey { get; set; } }
}

namespace Xceed.Ftp
{
    public static class Licenser { public static string LicenseKey { get; set; } }
}

namespace Xceed.FileSystem
{
    public static class Licenser { public static string LicenseKey { get; set; } }

    public class ItemDoesNotExistException : Exception
    {
        public ItemDoesNotExistException(string message) : base(message) { }
    }

    public abstract class FileSystemItem
    {
        protected DateTime? created, accessed, written;

        public string Name { get; protected set; } = string.Empty;
        public FileAttributes Attributes { get; protected set; } = FileAttributes.Normal;
        public bool HasCreationDateTime => created.HasValue;
        public DateTime CreationDateTime => created ?? DateTime.MinValue;
        public bool HasLastAccessDateTime => accessed.HasValue;
        public DateTime LastAccessDateTime => accessed ?? DateTime.MinValue;
        public bool HasLastWriteDateTime => written.HasValue;
        public DateTime LastWriteDateTime => written ?? DateTime.MinValue;
    }

    public abstract class AbstractFile : FileSystemItem
    {
        public abstract long Size { get; }

        /// <summary>Hands the file's content to use, opened for reading.</summary>
        internal abstract void Read(Action<Stream> use);

        /// <summary>Copies the file into destFolder under its own name.</summary>
        public void CopyTo(AbstractFolder destFolder, bool replaceExistingFiles)
        {
            Read(data => destFolder.Receive(Name, data, written, replaceExistingFiles));
        }
    }

    public abstract class AbstractFolder : FileSystemItem
    {
        protected AbstractFolder()
        {
            Attributes = FileAttributes.Directory;
        }

        /// <summary>Stores data as file name in this folder.</summary>
        internal abstract void Receive(string name, Stream data, DateTime? lastWrite, bool replace);
    }

    public class DiskFile : AbstractFile
    {
        internal readonly string FullName;

        public DiskFile(string path)
        {
            FullName = Path.GetFullPath(path);
            Name = Path.GetFileName(FullName);
            if (File.Exists(FullName))
            {
                Attributes = File.GetAttributes(FullName);
                created = File.GetCreationTime(FullName);
                accessed = File.GetLastAccessTime(FullName);
                written = File.GetLastWriteTime(FullName);
            }
        }

        public override long Size => new FileInfo(FullName).Length;

        internal override void Read(Action<Stream> use)
        {
            using (Stream s = File.OpenRead(FullName))
                use(s);
        }
    }

    public class DiskFolder : AbstractFolder
    {
        private readonly string fullName;

        public DiskFolder(string path)
        {
            fullName = Path.GetFullPath(path);
            Name = Path.GetFileName(fullName.TrimEnd(Path.DirectorySeparatorChar));
        }

        internal override void Receive(string name, Stream data, DateTime? lastWrite, bool replace)
        {
            string target = Path.Combine(fullName, name);
            Directory.CreateDirectory(fullName);
            using (Stream s = new FileStream(target, replace ? FileMode.Create : FileMode.CreateNew))
                data.CopyTo(s);
            if (lastWrite.HasValue)
                File.SetLastWriteTime(target, lastWrite.Value);
        }
    }
}

namespace Xceed.Zip
{
    using Xceed.FileSystem;
    using SysZip = System.IO.Compression.ZipArchive;

    /// <summary>A folder inside a zip; "\" (or "") is the root. Either slash separates levels.</summary>
    public class ZippedFolder : AbstractFolder
    {
        private readonly string zipPath;
        private readonly string prefix;   // entry-name prefix, "" for the root, else ending '/'

        public ZippedFolder(DiskFile zipFile, string folder)
        {
            zipPath = zipFile.FullName;
            string trimmed = folder.Replace('\\', '/').Trim('/');
            prefix = trimmed.Length == 0 ? string.Empty : trimmed + "/";
            Name = trimmed.Substring(trimmed.LastIndexOf('/') + 1);
        }

        internal static SysZip Open(string path, bool write)
        {
            return write
                ? new SysZip(new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite), ZipArchiveMode.Update)
                : new SysZip(File.OpenRead(path), ZipArchiveMode.Read);
        }

        private static string EntryName(ZipArchiveEntry entry)
        {
            return entry.FullName.Replace('\\', '/');
        }

        public AbstractFile GetFile(string name)
        {
            string wanted = prefix + name.Replace('\\', '/').TrimStart('/');
            using (SysZip zip = Open(zipPath, false))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                    if (EntryName(entry) == wanted)
                        return new ZippedFile(zipPath, entry);
            }
            throw new ItemDoesNotExistException("The zipped file " + wanted + " does not exist.");
        }

        public AbstractFile[] GetFiles(bool recursive)
        {
            List<AbstractFile> files = new List<AbstractFile>();
            List<AbstractFolder> folders = new List<AbstractFolder>();
            List(recursive, files, folders);
            return files.ToArray();
        }

        public AbstractFolder[] GetFolders(bool recursive)
        {
            List<AbstractFile> files = new List<AbstractFile>();
            List<AbstractFolder> folders = new List<AbstractFolder>();
            List(recursive, files, folders);
            return folders.ToArray();
        }

        private void List(bool recursive, List<AbstractFile> files, List<AbstractFolder> folders)
        {
            Dictionary<string, ZippedFolder> seen = new Dictionary<string, ZippedFolder>();
            bool exists = prefix.Length == 0;
            using (SysZip zip = Open(zipPath, false))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    string name = EntryName(entry);
                    if (!name.StartsWith(prefix, StringComparison.Ordinal))
                        continue;
                    exists = true;
                    string rest = name.Substring(prefix.Length);
                    // Every '/' in rest ends a folder, explicit (rest ends with it) or implied.
                    for (int i = rest.IndexOf('/'); i >= 0; i = recursive ? rest.IndexOf('/', i + 1) : -1)
                    {
                        string sub = rest.Substring(0, i);
                        if (!seen.TryGetValue(sub, out ZippedFolder folder))
                        {
                            folder = new ZippedFolder(this, prefix + sub);
                            seen.Add(sub, folder);
                            folders.Add(folder);
                        }
                        if (i == rest.Length - 1)
                            folder.written = entry.LastWriteTime.DateTime;
                    }
                    if (rest.Length > 0 && !rest.EndsWith("/") && (recursive || rest.IndexOf('/') < 0))
                        files.Add(new ZippedFile(zipPath, entry));
                }
            }
            if (!exists)
                throw new ItemDoesNotExistException("The zipped folder " + prefix + " does not exist.");
        }

        private ZippedFolder(ZippedFolder parent, string folder)
        {
            zipPath = parent.zipPath;
            prefix = folder + "/";
            Name = folder.Substring(folder.LastIndexOf('/') + 1);
        }

        internal override void Receive(string name, Stream data, DateTime? lastWrite, bool replace)
        {
            string entryName = prefix + name;
            using (SysZip zip = Open(zipPath, true))
            {
                ZipArchiveEntry old = zip.GetEntry(entryName);
                if (old != null)
                {
                    if (!replace)
                        throw new IOException("The zipped file " + entryName + " already exists.");
                    old.Delete();
                }
                ZipArchiveEntry entry = zip.CreateEntry(entryName);
                if (lastWrite.HasValue)
                    entry.LastWriteTime = lastWrite.Value;
                using (Stream s = entry.Open())
                    data.CopyTo(s);
            }
        }
    }

    /// <summary>The root folder of a zip file.</summary>
    public class ZipArchive : ZippedFolder
    {
        public ZipArchive(DiskFile zipFile) : base(zipFile, "\\") { }
    }

    internal sealed class ZippedFile : AbstractFile
    {
        private readonly string zipPath;
        private readonly string entryName;
        private readonly long size;

        internal ZippedFile(string zipPath, ZipArchiveEntry entry)
        {
            this.zipPath = zipPath;
            entryName = entry.FullName;
            size = entry.Length;
            string name = entry.FullName.Replace('\\', '/');
            Name = name.Substring(name.LastIndexOf('/') + 1);
            written = entry.LastWriteTime.DateTime;
        }

        public override long Size => size;

        internal override void Read(Action<Stream> use)
        {
            using (SysZip zip = ZippedFolder.Open(zipPath, false))
            using (Stream s = zip.GetEntry(entryName).Open())
                use(s);
        }
    }
}

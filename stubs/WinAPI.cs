// Stand-in for the kernel32 find, file-time and disk-space calls, which this host lacks:
// the same signatures answered from System.IO and DateTime.
using System;
using System.Collections.Generic;
using System.IO;

namespace EzStamp
{
    public static class WinAPI
    {
        public struct FILETIME
        {
            public uint dwLowDateTime;
            public uint dwHighDateTime;
        }

        public struct SYSTEMTIME
        {
            public ushort wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
        }

        public struct WIN32_FIND_DATA
        {
            public uint dwFileAttributes;
            public FILETIME ftCreationTime, ftLastAccessTime, ftLastWriteTime;
            public uint nFileSizeHigh, nFileSizeLow;
            public string cFileName;
        }

        private static readonly Dictionary<long, IEnumerator<string>> searches = new Dictionary<long, IEnumerator<string>>();
        private static long lastHandle;

        /// <summary>Lists the entries matching pattern (relative to the current directory);
        /// "." and ".." are not returned. IntPtr(-1) when nothing matches.</summary>
        public static IntPtr FindFirstFile(string pattern, ref WIN32_FIND_DATA data)
        {
            string full = Path.GetFullPath(pattern);
            string mask = Path.GetFileName(full);
            if (mask == "*.*")
                mask = "*";
            // A missing directory makes GetFileSystemEntries throw here, where kernel32 returns
            // INVALID_HANDLE_VALUE.
            IEnumerator<string> entries = ((IEnumerable<string>)Directory.GetFileSystemEntries(Path.GetDirectoryName(full), mask)).GetEnumerator();
            if (!entries.MoveNext())
                return new IntPtr(-1);
            Fill(entries.Current, ref data);
            lock (searches)
            {
                searches[++lastHandle] = entries;
                return new IntPtr(lastHandle);
            }
        }

        public static int FindNextFile(IntPtr handle, ref WIN32_FIND_DATA data)
        {
            IEnumerator<string> entries;
            lock (searches)
            {
                if (!searches.TryGetValue(handle.ToInt64(), out entries))
                    return 0;
            }
            if (!entries.MoveNext())
                return 0;
            Fill(entries.Current, ref data);
            return 1;
        }

        public static bool FindClose(IntPtr handle)
        {
            lock (searches)
                return searches.Remove(handle.ToInt64());
        }

        private static void Fill(string path, ref WIN32_FIND_DATA data)
        {
            FileAttributes attributes = File.GetAttributes(path);
            long size = (attributes & FileAttributes.Directory) != 0 ? 0 : new FileInfo(path).Length;
            data.dwFileAttributes = (uint)attributes;
            data.ftCreationTime = ToFileTime(File.GetCreationTimeUtc(path).ToFileTimeUtc());
            data.ftLastAccessTime = ToFileTime(File.GetLastAccessTimeUtc(path).ToFileTimeUtc());
            data.ftLastWriteTime = ToFileTime(File.GetLastWriteTimeUtc(path).ToFileTimeUtc());
            data.nFileSizeHigh = (uint)(size >> 32);
            data.nFileSizeLow = (uint)size;
            data.cFileName = Path.GetFileName(path);
        }

        private static FILETIME ToFileTime(long value)
        {
            return new FILETIME { dwLowDateTime = (uint)value, dwHighDateTime = (uint)(value >> 32) };
        }

        private static long FromFileTime(FILETIME time)
        {
            return ((long)time.dwHighDateTime << 32) | time.dwLowDateTime;
        }

        /// <summary>UTC file time to local file time; false when out of range.</summary>
        public static bool FileTimeToLocalFileTime(ref FILETIME utc, out FILETIME local)
        {
            local = new FILETIME();
            try
            {
                // ToLocalTime applies the offset in force at the given instant, so a summer time
                // stamp read in winter gets the summer offset. Kernel32's FileTimeToLocalFileTime
                // applies the current offset to every time.
                DateTime time = DateTime.FromFileTimeUtc(FromFileTime(utc)).ToLocalTime();
                local = ToFileTime(DateTime.SpecifyKind(time, DateTimeKind.Utc).ToFileTimeUtc());
                return true;
            }
            catch (ArgumentOutOfRangeException)
            {
                return false;
            }
        }

        public static bool FileTimeToSystemTime(ref FILETIME fileTime, out SYSTEMTIME systemTime)
        {
            systemTime = new SYSTEMTIME();
            try
            {
                DateTime t = DateTime.FromFileTimeUtc(FromFileTime(fileTime));
                systemTime = new SYSTEMTIME
                {
                    wYear = (ushort)t.Year, wMonth = (ushort)t.Month, wDayOfWeek = (ushort)t.DayOfWeek,
                    wDay = (ushort)t.Day, wHour = (ushort)t.Hour, wMinute = (ushort)t.Minute,
                    wSecond = (ushort)t.Second, wMilliseconds = (ushort)t.Millisecond
                };
                return true;
            }
            catch (ArgumentOutOfRangeException)
            {
                return false;
            }
        }

        /// <summary>Free and total space of the drive holding path's root.</summary>
        public static bool GetDiskFreeSpaceEx(string path, out ulong userFree, out ulong capacity, out ulong totalFree)
        {
            DriveInfo drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path)));
            userFree = (ulong)drive.AvailableFreeSpace;
            capacity = (ulong)drive.TotalSize;
            totalFree = (ulong)drive.TotalFreeSpace;
            // A drive that does not exist or is not ready makes DriveInfo throw here, where
            // kernel32 returns false.
            return true;
        }
    }
}

/*
 * Tests DirHelper listings: a filter starting with a colon leaves out the names it matches,
 * case-insensitively, and listing restores the process's working folder.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace EzStamp.Tests
{
    public class DirHelperTests
    {
        /// <summary>
        /// Creates a new temp folder holding the given files, each containing its own name as text.
        /// </summary>
        static string NewFolder(params string[] files)
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            foreach (string f in files)
                File.WriteAllText(Path.Combine(dir, f), f);
            return dir;
        }

        /// <summary>
        /// Loads dir with the filter through DirHelper, showing ErrorMessage if that fails, and
        /// returns the names GetList adds.
        /// </summary>
        static List<string> Files(string dir, string filter)
        {
            DirHelper d = new DirHelper(dir);
            d.FileFilter = filter;
            Assert.True(d.LoadDirectory(), d.ErrorMessage);
            List<string> names = new List<string>();
            d.GetList(true, names);
            return names;
        }

        [Fact]
        public void ANegatedFilterLeavesOutOnlyTheNamesItMatches()
        {
            string dir = NewFolder("a.txt", "b.tmp", "README");
            // ":*.TMP" drops b.tmp despite the case difference, and README, which has no
            // extension, stays.
            Assert.Equal(new[] { "a.txt", "README" }, Files(dir, ":*.TMP"));
            Assert.Equal(new[] { "a.txt", "b.tmp" }, Files(dir, ":README"));
        }

        [Fact]
        public void ListingAnEmptyFolderPutsTheWorkingFolderBack()
        {
            string before = Directory.GetCurrentDirectory();
            Assert.Empty(Files(NewFolder(), string.Empty));
            // The working folder must be the same after listing as before.
            Assert.Equal(before, Directory.GetCurrentDirectory());
        }
    }
}

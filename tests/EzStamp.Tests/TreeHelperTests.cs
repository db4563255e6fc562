/*
 * Tests TreeHelper's move, tree copy, single-file copy and listing on the tree the constructor
 * builds. xUnit creates a new instance for each test, so every test gets its own random root and a
 * new TreeHelper.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace EzStamp.Tests
{
    /// <summary>
    /// Each test works on a fresh temporary tree: a.txt in src, c.txt in src/Sub, and an empty
    /// tgt.
    /// </summary>
    public class TreeHelperTests
    {
        readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        readonly string src, tgt;
        readonly TreeHelper tree = new TreeHelper(0, false);

        public TreeHelperTests()
        {
            src = Path.Combine(root, "src");
            tgt = Path.Combine(root, "tgt");
            Directory.CreateDirectory(Path.Combine(src, "Sub"));
            Directory.CreateDirectory(tgt);
            foreach (string file in new[] { "a.txt", "Sub/c.txt" })
                File.WriteAllText(Path.Combine(src, file), "x");
        }

        [Fact]
        public void MoveLeavesTheSourceEmpty()
        {
            // The files arrive in the target with the subfolder kept, and src itself remains but
            // empty.
            Assert.True(tree.TreeMove(src, tgt, new Structures.FilterList(), true));
            Assert.True(File.Exists(Path.Combine(tgt, "a.txt")));
            Assert.True(File.Exists(Path.Combine(tgt, "Sub", "c.txt")));
            Assert.Empty(Directory.GetFileSystemEntries(src));
        }

        [Fact]
        public void ContinuingPastAFailedFileListsItWithoutFailingTheCopy()
        {
            // src/a.txt, copied after src/Sub, meets a folder of its name in the target.
            Directory.CreateDirectory(Path.Combine(tgt, "a.txt"));
            // With DontStopErrors set, a file that can't be copied is counted in FileErrors, and
            // TreeCopy still returns true.
            tree.DontStopErrors = true;
            Assert.True(tree.TreeCopy(src, tgt, new Structures.FilterList(), true), tree.ErrorMessage);
            Assert.Equal(1, tree.FileErrors);
            Assert.True(File.Exists(Path.Combine(tgt, "Sub", "c.txt")));
        }

        [Fact]
        public void FileCopyKeepsAnExistingTargetWithoutOverwrite()
        {
            string target = Path.Combine(tgt, "a.txt");
            File.WriteAllText(target, "mine");
            // Returns false and leaves the existing target's content as it was.
            Assert.False(tree.FileCopy(Path.Combine(src, "a.txt"), target, false, true, true));
            Assert.Equal("mine", File.ReadAllText(target));
        }

        [Fact]
        public void ListingPutsEachSubfolderRowUnderTheHeader()
        {
            string list = Path.Combine(root, "list.txt");
            List<TreeListColumn> columns = new List<TreeListColumn> { TreeListColumn.Folder, TreeListColumn.File, TreeListColumn.Extension, TreeListColumn.Size };
            // Columns come out in list order, each under its header name.
            Assert.True(tree.ToFile(list, src, new Structures.FilterList(), TreeListOptions.SubFolders, columns, "", ""));
            string[] lines = File.ReadAllLines(list);
            Assert.Equal("Folder\tFile\tExt\tSize", lines[0]);
            // The subfolder row shows the folder path, empty File and Ext fields, and <DIR> as its
            // size.
            Assert.Equal(Path.Combine(src, "Sub") + "\t\t\t<DIR>", lines[1]);
        }
    }
}

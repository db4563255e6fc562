/*
 * Unit tests for the static helpers in Common: path comparison, version ordering, recursive folder
 * creation and a move that replaces its target. Each file-system test works in its own randomly
 * named folder under the temp path, so tests never share files, and nothing is deleted afterwards.
 */
using System.IO;
using Xunit;

namespace EzStamp.Tests
{
    public class CommonTests
    {
        [Fact]
        public void PathsEqualIgnoresCaseAndTrailingSeparators()
        {
            // A bare drive and the same drive with a trailing separator count as one path.
            Assert.True(Common.PathsEqual("C:\\", "C:"));
            Assert.True(Common.PathsEqual("C:\\EzStamp\\", "c:\\ezstamp"));
            // Names are compared whole, not as prefixes, so a name that extends the other is a
            // different path.
            Assert.False(Common.PathsEqual("C:\\EzStamp", "C:\\EzStamp8"));
        }

        [Fact]
        public void CompareVersionIsPositiveWhenTheFirstIsLater()
        {
            // Arguments are interleaved pairs, first version's part then second's: (8,8) ties and
            // then 2 against 1 makes the first later.
            Assert.True(Common.CompareVersion(8, 8, 2, 1, 0, 9, 0, 9) > 0);
            // All pairs tie until the last, where 1 against 2 makes the first earlier.
            Assert.True(Common.CompareVersion(8, 8, 1, 1, 1, 1, 1, 2) < 0);
            Assert.Equal(0, Common.CompareVersion(8, 8, 1, 1, 1, 1, 1, 1));
            // The first pair decides, 7 against 8, even though every later pair favours the first
            // version.
            Assert.True(Common.CompareVersion(7, 8, 9, 0, 9, 0, 9, 0) < 0);
        }

        [Fact]
        public void CreateDirectoryMakesParentsAndReportsFailure()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string deep = Path.Combine(root, "a", "b");
            Assert.True(Common.CreateDirectory(deep));
            Assert.True(Directory.Exists(deep));
            // Creating a folder that already exists still reports success.
            Assert.True(Common.CreateDirectory(deep));
            File.WriteAllText(Path.Combine(root, "file"), "x");
            string err;
            // A path running through an existing file can't be created; the out overload returns
            // false and fills in the error text.
            Assert.False(Common.CreateDirectory(Path.Combine(root, "file", "c"), out err));
            Assert.NotEmpty(err);
        }

        [Fact]
        public void SafeMoveReplacesTheTarget()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(root);
            string a = Path.Combine(root, "a"), b = Path.Combine(root, "b");
            File.WriteAllText(a, "new");
            File.WriteAllText(b, "old");
            // The target is read-only, so the move has to get past that attribute to replace it.
            File.SetAttributes(b, FileAttributes.ReadOnly);
            Assert.True(Common.SafeMove(a, b));
            Assert.False(File.Exists(a));
            Assert.Equal("new", File.ReadAllText(b));
            // With the source already moved away, a second move returns false instead of throwing.
            Assert.False(Common.SafeMove(a, b));
        }
    }
}

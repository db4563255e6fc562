/*
 * Tests ScottLib with "US": a new instance reports no error, and an id formatted and then mapped
 * back becomes a fifteen-character padded key.
 */
using Xunit;

namespace EzStamp.Tests
{
    public class ScottLibTests
    {
        [Fact]
        public void ANewInstanceReportsNoError()
        {
            Assert.False(new ScottLib("US").Error);
        }

        [Fact]
        public void FullLengthIdsWithALetterPrefixFillTheKey()
        {
            ScottLib lib = new ScottLib("US");
            // A three-letter prefix gives two leading spaces and one trailing (2+12+1 = 15); four
            // letters give one leading and none trailing (1+14 = 15).
            Assert.Equal("  ABC12345WXYZ ", lib.MapFromDB(lib.FormatScott("ABC12345WXYZ")));
            Assert.False(lib.Error);
            Assert.Equal(" ABCD12345VWXYZ", lib.MapFromDB(lib.FormatScott("ABCD12345VWXYZ")));
            Assert.False(lib.Error);
        }
    }
}

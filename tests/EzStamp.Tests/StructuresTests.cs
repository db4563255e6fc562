/*
 * Checks that Structures.CopyList and Structures.Copy, both taking their arguments by ref, carry
 * SortOrder and CurSymbol over to the copies.
 */
using System.Collections.Generic;
using Xunit;

namespace EzStamp.Tests
{
    public class StructuresTests
    {
        [Fact]
        public void CopiesKeepSortOrderAndCurrencySymbol()
        {
            List<Structures.UserField> fields = new List<Structures.UserField> { new Structures.UserField { FieldName = "USER_1", SortOrder = 3 } };
            List<Structures.UserField> fieldCopies = new List<Structures.UserField>();
            Structures.CopyList(ref fields, ref fieldCopies);
            Assert.Equal(3, fieldCopies[0].SortOrder);

            Structures.ControlData control = new Structures.ControlData { CurDecimals = 2, CurSymbol = "€" };
            Structures.ControlData target = new Structures.ControlData { CurSymbol = "$" };
            Structures.Copy(ref control, ref target);
            // The target's own symbol is overwritten by the source's.
            Assert.Equal("€", target.CurSymbol);
        }
    }
}

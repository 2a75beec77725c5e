/*
 * Tests NGC2021. The filter helper fixes every option except magnitude, sizes, type, the two
 * unknown-value flags and the on/off switch. Descriptions are built both by index from the shared
 * static ChartObjectsDataSets.NGC2021 list and from a DataRow of string columns.
 */
using System.Data;
using AWBDALLib;
using AWBLibrary;
using Xunit;

namespace Astronomy.Tests
{
    public class NGC2021Tests
    {
        private readonly NGC2021 ngc = new NGC2021();

        /// <summary>
        /// Filter on, hide dimmer than 12 and smaller than 5, unknowns per flag, only galaxies
        /// and open clusters.
        /// </summary>
        private bool Filter(double pMag, double pX, double pY, string pType, bool pExcludeUnknownMag = false,
            bool pExcludeUnknownSize = false, string pActive = "Y") =>
            ngc.ChkNGC2021Filter(pMag, pX, pY, pType, pActive, true, true, pExcludeUnknownMag, 12,
                pExcludeUnknownSize, 5, false, false, true, false, true, false, false);

        [Fact]
        public void ChkNGC2021Filter_DimmerThanThresholdExcludedUnlessFilterOff()
        {
            // Magnitude 12.5 is dimmer than the limit of 12, so the object is hidden; "N" switches
            // the filter off and it is shown.
            Assert.False(Filter(12.5, 10, 10, "GAL"));
            Assert.True(Filter(12.5, 10, 10, "GAL", pActive: "N"));
        }

        /// <summary>
        /// A magnitude of 0 counts as unknown. The size is the larger axis, so 3 by 8 passes as 8,
        /// while 4.9 by 0 fails. A size of 0 by 0 counts as unknown. Type matching is
        /// case-sensitive, and a null type is never included.
        /// </summary>
        [Theory]
        [InlineData(12.0, 10, 10, "GAL", false, false, true)]   // magnitude at the threshold
        [InlineData(0, 10, 10, "GAL", false, false, true)]      // unknown magnitude kept
        [InlineData(0, 10, 10, "GAL", true, false, false)]      // unknown magnitude excluded
        [InlineData(10, 3, 8, "GAL", false, false, true)]       // larger axis is the size
        [InlineData(10, 4.9, 0, "GAL", false, false, false)]    // smaller than 5
        [InlineData(10, 0, 0, "OC", false, false, true)]        // unknown size kept
        [InlineData(10, 0, 0, "OC", false, true, false)]        // unknown size excluded
        [InlineData(10, 10, 10, "PN", false, false, false)]     // type not included
        [InlineData(10, 10, 10, "gal", false, false, false)]    // case-sensitive: other
        [InlineData(10, 10, 10, null, false, false, false)]     // null type: other
        public void ChkNGC2021Filter_MagnitudeSizeAndTypeRules(double pMag, double pX, double pY, string pType,
            bool pExcludeUnknownMag, bool pExcludeUnknownSize, bool pShown)
        {
            Assert.Equal(pShown, Filter(pMag, pX, pY, pType, pExcludeUnknownMag, pExcludeUnknownSize));
        }

        [Fact]
        public void GetNGC2021Description_FromChartObjects_WithAndWithoutYsizeAndDistance()
        {
            // The list is static and shared, so it is cleared first to make these two entries
            // indexes 0 and 1.
            ChartObjectsDataSets.NGC2021.pos.Clear();
            ChartObjectsDataSets.NGC2021.pos.Add(new ChartObject
                { chartObjectType = "Galaxy", Type = "GAL", VMAG = 9.36, Xsize = 11.2, Ysize = 5.33, DistMPC = 12.34 });
            ChartObjectsDataSets.NGC2021.pos.Add(new ChartObject
                { chartObjectType = "Open cluster", Type = "OC", VMAG = 6.0, Xsize = 7.0 });

            // The expected text fixes the rounding: 9.36 shows as 9.4 and 5.33 as 5.3, while 12.34
            // shows as 12.30. A zero Ysize or distance leaves that part out.
            Assert.Equal("Type Galaxy (GAL), mag 9.4, size 11.2 by 5.3, distance 12.30 Mpc", ngc.GetNGC2021Description(0));
            Assert.Equal("Type Open cluster (OC), mag 6, size 7", ngc.GetNGC2021Description(1));
        }

        [Fact]
        public void GetNGC2021Description_FromDataRow_WithAndWithoutYsizeAndDistance()
        {
            var table = new DataTable();
            foreach (string col in new[] { "Xsize", "Ysize", "DistMPC", "objtype", "TYPE", "VMAG" })
                table.Columns.Add(col);
            table.Rows.Add("11", "5", "12.5", "Galaxy", "GAL", "9");
            // Null cells leave out the second size and the distance; the string "12.5" shows as
            // 12.50.
            table.Rows.Add("7", null, null, "Open cluster", "OC", "6");

            Assert.Equal("Type Galaxy (GAL), mag 9, size 11 by 5, distance 12.50 Mpc", ngc.GetNGC2021Description(table.Rows[0]));
            Assert.Equal("Type Open cluster (OC), mag 6, size 7", ngc.GetNGC2021Description(table.Rows[1]));
        }
    }
}

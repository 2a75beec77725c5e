/*
 * Checks nutation and the obliquity of the ecliptic for JD 2446895.5, with degrees times 3600
 * giving arcseconds. Apparent minus mean obliquity, 36.850" - 27.407", equals the 9.443" from
 * CalcNutation.
 */
using AWBLibrary;
using Xunit;

namespace Astronomy.Tests
{
    public class NutationTests
    {
        [Fact]
        public void NutationAndObliquity_1987April10()
        {
            double jd = 2446895.5;

            Assert.Equal(-3.788, Nutation.NutationInLongitude(ref jd) * 3600, 2);
            Assert.Equal(9.443, Nutation.CalcNutation(jd) * 3600, 2);
            Assert.Equal(23 + 26 / 60.0 + 27.407 / 3600, Obliquity.ObliquityOfEcliptic(jd, SiderialTime.ApparentOrMean.Mean), 6);
            Assert.Equal(23 + 26 / 60.0 + 36.850 / 3600, Obliquity.ObliquityOfEcliptic(jd, SiderialTime.ApparentOrMean.Apparent), 6);
        }
    }
}

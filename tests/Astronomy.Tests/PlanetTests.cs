/*
 * Tests VSOP87Controller.CalculatePlanetPosition for London at zero offset. It checks the apparent
 * places and distances of Venus and the Sun and the Sun's HH:MM rise and set. It also checks
 * Jupiter's place, distance, phase, magnitude and size string, and Pluto's place within loose
 * ranges.
 */
using System;
using AWBLibrary;
using QualeNor;
using Xunit;

namespace Astronomy.Tests
{
    public class PlanetTests
    {
        /// <summary>
        /// The UTC date serves as both the UT and the local date, with the "Europe/London" zone id
        /// at offset zero.
        /// </summary>
        private static VSOP87Controller Calc(GTypes.EPlanet pPlanet, double pJulianDate, DateTime pUtc)
        {
            var vsop = new VSOP87Controller();
            vsop.CalculatePlanetPosition(pJulianDate, 51.5, -0.1, TimeSpan.Zero, pUtc, "Europe/London", pUtc, pPlanet);
            return vsop;
        }

        /// <summary>
        /// Checks the HH:MM shape and then converts to hours, so "08:04" gives 8.0667.
        /// </summary>
        private static double Hours(string pHHMM)
        {
            Assert.Matches(@"^\d\d:\d\d$", pHHMM);
            return int.Parse(pHHMM.Substring(0, 2)) + int.Parse(pHHMM.Substring(3, 2)) / 60.0;
        }

        [Fact]
        public void CalculatePlanetPosition_Venus_GivesPublishedApparentPlace()
        {
            var vsop = Calc(GTypes.EPlanet.Venus, 2448976.5, new DateTime(1992, 12, 20));

            Assert.Equal("21h 04m 41s", vsop.VenusRAStr);
            Assert.Equal("-18º 53' 17\"", vsop.VenusDecStr);
            Assert.Equal(0.911, vsop.VenusDist, 3);
        }

        [Fact]
        public void CalculatePlanetPosition_Sun_GivesApparentPlaceDistanceAndHHMMRiseSet()
        {
            var vsop = Calc(GTypes.EPlanet.Sun, 2448976.5, new DateTime(1992, 12, 20));

            Assert.StartsWith("17h 52m 5", vsop.SunRAStr);
            Assert.StartsWith("-23º 25' 4", vsop.SunDecStr);
            Assert.Equal(0.9838, vsop.SunDist, 4);
            // London on 20 December: sunrise about 08:04, sunset about 15:53.
            Assert.InRange(Hours(vsop.SunriseTime), 7.95, 8.2);
            Assert.InRange(Hours(vsop.SunsetTime), 15.7, 16.0);
        }

        [Fact]
        public void CalculatePlanetPosition_OuterPlanet_Jupiter()
        {
            var vsop = Calc(GTypes.EPlanet.Jupiter, 2448976.5, new DateTime(1992, 12, 20));

            // Jupiter in Virgo, about 12h47m, -3.7°, 5.60 AU, fully lit and about magnitude -2.
            Assert.InRange(vsop.JupiterRA / 15, 12.76, 12.81);
            Assert.InRange(vsop.JupiterDec, -3.8, -3.6);
            Assert.Equal(5.60, vsop.JupiterDist, 2);
            Assert.InRange(vsop.JupiterPhase, 99, 100);
            Assert.InRange(vsop.JupiterMag, -2.1, -1.8);
            // The sizes are apparent diameters: 196.9" at 1 AU.
            Assert.Equal("+0º 00' 35\"", vsop.JupiterSizeStr);
        }

        [Fact]
        public void CalculatePlanetPosition_Pluto_UsesCalendarDate()
        {
            var vsop = Calc(GTypes.EPlanet.Pluto, 2448908.5, new DateTime(1992, 10, 13));

            // Published: 15h31m43.7s, -4°27'29" (J2000), 30.53 AU; this is a low-precision theory.
            Assert.InRange(vsop.PlutoRA, 232.7, 233.2);
            Assert.InRange(vsop.PlutoDec, -4.6, -4.3);
            Assert.InRange(vsop.PlutoDist, 30.4, 30.7);
        }
    }
}

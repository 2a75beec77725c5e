/*
 * Checks rise, transit and set times and azimuths from a RiseSet instance for one fixed date.
 * xUnit builds a new class instance per test, so each test starts with a fresh rs. The last test
 * calls Calc twice on it to prove a circumpolar or never-rising result overwrites the earlier one.
 */
using System;
using AWBLibrary;
using Xunit;

namespace Astronomy.Tests
{
    public class RiseSetTests
    {
        private readonly RiseSet rs = new RiseSet();

        /// <summary>
        /// Fixes the observer at longitude -0.1, latitude 51.5 with zero offsets, so only the
        /// object's position varies.
        /// </summary>
        private void Calc(double pRA, double pDec) =>
            rs.CalcObjectRiseSetTimes(-0.1, 51.5, 0, 0, new DateTime(2024, 3, 15), pRA, pDec);

        [Fact]
        public void CalcObjectRiseSetTimes_BetelgeuseAtLondon()
        {
            Calc(5.919, 7.407);

            Assert.True(rs.RisesAndSets);
            Assert.InRange(rs.RiseLCT, 11.6, 11.75);      // about 11:40
            // Precision 0 rounds both values to whole numbers, so an azimuth from 76.5 to 77.49
            // passes.
            Assert.Equal(77, rs.RiseAzimuth, 0);
            Assert.InRange(rs.TransitLCT, 18.32, 18.35);  // about 18:20
            // Setting comes after midnight, so its local time wraps below the rise time.
            Assert.InRange(rs.SetLCT, 1.0, 1.15);         // about 01:04
            Assert.Equal(283, rs.SetAzimuth, 0);
        }

        [Fact]
        public void CalcObjectRiseSetTimes_HalfHourTimeZone_KeepsTheHalfHourInTransit()
        {
            // Delhi, TZ +5.5: Betelgeuse transits about 18:42 local time.
            rs.CalcObjectRiseSetTimes(77.2, 28.6, 0, 5.5, new DateTime(2024, 3, 15), 5.919, 7.407);

            // A window of 18.68 to 18.71 fails if the 5.5 offset were cut to 5, which would move
            // transit half an hour.
            Assert.InRange(rs.TransitLCT, 18.68, 18.71);
        }

        [Theory]
        [InlineData(2.53, 89.26, true, false)]   // Polaris
        [InlineData(6.40, -52.7, false, true)]   // Canopus
        public void CalcObjectRiseSetTimes_CircumpolarOrNeverRises_ClearsPreviousResult(double pRA, double pDec,
            bool pCircumpolar, bool pNeverRises)
        {
            // A rising star fills every result first, so zeros after the second call show they
            // were cleared.
            Calc(5.919, 7.407);
            Calc(pRA, pDec);

            Assert.False(rs.RisesAndSets);
            Assert.Equal(pCircumpolar, rs.Circumpolar);
            Assert.Equal(pNeverRises, rs.NeverRises);
            Assert.Equal(0, rs.RiseLCT);
            Assert.Equal(0, rs.SetLCT);
            Assert.Equal(0, rs.TransitLCT);
        }
    }
}

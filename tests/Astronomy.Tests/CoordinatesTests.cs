/*
 * Tests coordinate conversions against known values for 10 April 1987. RADecToAltAz is checked and
 * then reversed through Coordinates.AltAzToRaDec. The AltAzData star table is compared row by row
 * with RADecToAltAz, and the Moon table with the Moon's rise and set. SiderialTime is checked for
 * local-to-sidereal conversion with day carry, and Calendar for Julian-date round trips and
 * UT-to-local hour wrapping.
 */
using System;
using AWBLibrary;
using Xunit;

namespace Astronomy.Tests
{
    public class CoordinatesTests
    {
        private readonly Calculatiions calc = new Calculatiions();
        private readonly RADecToAltAzType radec = new RADecToAltAzType();

        [Fact]
        public void RADecToAltAz_AndBackWithAltAzToRaDec()
        {
            // 1987-04-10 19:21 UT at 38°55'17" N, 77°03'56" W.
            double latitude = calc.HmsToDecimal(38, 55, 17);
            // West longitude is negative. HmsToDecimal also serves for degrees, minutes and
            // seconds because the base-60 arithmetic is the same.
            double longitude = -calc.HmsToDecimal(77, 3, 56);
            double ra = calc.HmsToDecimal(23, 9, 16.641);
            double dec = -calc.HmsToDecimal(6, 43, 11.61);

            // Latitude goes in as radians while longitude stays in degrees; after the year comes
            // the UT time in decimal hours.
            var res = radec.RADecToAltAz(ra, dec, longitude, calc.DegreesToRads(latitude), 10, 4, 1987,
                19 + 21 / 60.0, 0, 0);

            Assert.Equal(15.125, res.Alt, 2);
            Assert.Equal(248.034, res.Az, 2);
            double backRA = 0, backDec = 0;
            // AltAzToRaDec takes latitude in degrees and reuses the LST from the forward result;
            // the round trip must match to six places.
            new Coordinates().AltAzToRaDec(res.Alt, res.Az, latitude, res.LST, ref backRA, ref backDec);
            Assert.Equal(ra, backRA, 6);
            Assert.Equal(dec, backDec, 6);
        }

        [Fact]
        public void GetRADec12to12AltAz_RowsAreNoonToNoonHours()
        {
            var date = new DateTime(2024, 3, 15);

            // Arguments: the date, RA 5.919 h, Dec 7.407°, zone 0, daylight flag 0, then latitude
            // and longitude.
            Array table = new AltAzData().GetRADec12to12AltAz(date, 5.919, 7.407, 0, 0, 51.5, -0.1);

            Assert.Equal(24, table.GetLength(0));
            for (int i = 0; i < 24; i++)
            {
                // Row i holds hour (12 + i) % 24; rows 0-11 fall on the date and rows 12-23 on the
                // next day, so row 12 is 00h on the 16th.
                int hour = (12 + i) % 24;
                DateTime day = i < 12 ? date : date.AddDays(1);
                var res = radec.RADecToAltAz(5.919, 7.407, -0.1, calc.DegreesToRads(51.5), day.Day, day.Month,
                    day.Year, hour, 0, 0);
                // The table stores floats, so the expected doubles are cast to float before the
                // exact comparison.
                Assert.Equal((float)hour, table.GetValue(i, 0));
                Assert.Equal((float)res.Az, table.GetValue(i, 1));
                Assert.Equal((float)res.Alt, table.GetValue(i, 2));
            }
        }

        [Fact]
        public void GetMoon12to12AltAz_AgreesWithMoonRiseAndSet()
        {
            // London 2024-03-15 UT: the Moon rose about 08:05 and set after 01:00 on the 16th,
            // so it is up from 12h to 23h and down at 03h..07h next morning.
            Array table = new AltAzData().GetMoon12to12AltAz(new DateTime(2024, 3, 15), 0, 0, 51.5, -0.1);

            for (int i = 0; i < 24; i++)
            {
                Assert.Equal((float)((12 + i) % 24), table.GetValue(i, 0));
            }
            // Rows 0-11 are 12h-23h with the Moon up, and rows 15-19 are 03h-07h with it down. The
            // rows near set and rise are not checked.
            for (int i = 0; i <= 11; i++)
            {
                Assert.True((float)table.GetValue(i, 2) > 0, $"row {i} is below the horizon");
            }
            for (int i = 15; i <= 19; i++)
            {
                Assert.True((float)table.GetValue(i, 2) < 0, $"row {i} is above the horizon");
            }
        }

        [Fact]
        public void ConvertLocalTimeToLST_GreenwichSiderealTime()
        {
            var st = new SiderialTime();
            double ut = 0, gst = 0, lst = 0;

            // Argument order is daylight flag, zone, longitude, day, month, year, then local time;
            // at 0h UT the GST is 13.179546 h.
            st.ConvertLocalTimeToLST(0, 0, 0, 10, 4, 1987, 0, ref ut, ref gst, ref lst);
            Assert.Equal(13.179546, gst, 5);

            // At 19:21 UT the GST is 8h 34m 57.09s.
            st.ConvertLocalTimeToLST(0, 0, 0, 10, 4, 1987, 19 + 21 / 60.0, ref ut, ref gst, ref lst);
            Assert.Equal(calc.HmsToDecimal(8, 34, 57.09), gst, 4);
            Assert.Equal("-01:00:00", SiderialTime.ConvertHourAngleInDegreesToHMS(-15));
        }

        /// <summary>
        /// In the first case, 01:21 local on the 11th at UTC+6 is 19:21 UT on the 10th. In the
        /// second, 22:00 on the 9th at UTC-10 is 08:00 UT on the 10th. In the third, 20:21 with
        /// daylight saving is 19:21 UT.
        /// </summary>
        [Theory]
        [InlineData(11, 1 + 21 / 60.0, 6, 0, 19.35, 8.582525)]  // local next day, UT the day before
        [InlineData(9, 22.0, -10, 0, 8.0, 21.201449)]         // local day before, UT the next day
        [InlineData(10, 20 + 21 / 60.0, 0, 1, 19.35, 8.582525)] // daylight saving hour
        public void ConvertLocalTimeToLST_CarriesUTIntoAnotherDay(int pDay, double pLocal, int pTZ, int pDS,
            double pUT, double pGST)
        {
            double ut = 0, gst = 0, lst = 0;

            new SiderialTime().ConvertLocalTimeToLST(pDS, pTZ, -77.0, pDay, 4, 1987, pLocal, ref ut, ref gst, ref lst);

            Assert.Equal(pUT, ut, 6);
            Assert.Equal(pGST, gst, 5);
            // LST is GST plus longitude over 15, wrapped into 0-24 h; -77° gives -5.1333 h.
            Assert.Equal(calc.Normalise0to24(gst - 77.0 / 15), lst, 9);
        }

        [Fact]
        public void Calendar_JulianDayNumbersAndUtToLocal()
        {
            var cal = new Calendar();
            int year = 0, month = 0;
            double day = 0;

            // JulianIAUDate returns the Julian date less JDLONGSHORTDIFF, so the test adds it back
            // to get 2436116.31. JulianToCalendarDate takes the shorter form and restores day
            // 4.81.
            double jd = cal.JulianIAUDate(4.81, 10, 1957);
            cal.JulianToCalendarDate(jd, ref year, ref month, ref day);

            Assert.Equal(2436116.31, jd + GlobalConst.JDLONGSHORTDIFF, 6);
            Assert.Equal(1957, year);
            Assert.Equal(10, month);
            Assert.Equal(4.81, day, 4);
            // 23 + 2 + 0 is 25, which wraps to 01.
            Assert.Equal(1, cal.UtToLocal(23, 2, 0));
        }

        [Fact]
        public void Calendar_JulianCalendarBefore1582AndWrapBackwards()
        {
            var cal = new Calendar();
            int year = 0, month = 0;
            double day = 0;

            // A date before 15 October 1582 comes back on the Julian calendar as 4 October.
            cal.JulianToCalendarDate(2299159.5 - GlobalConst.JDLONGSHORTDIFF, ref year, ref month, ref day);

            Assert.Equal(new[] { 1582, 10 }, new[] { year, month });
            Assert.Equal(4, day, 6);

            double jd = cal.JulianIAUDate(4, 10, 1582);
            cal.JulianToCalendarDate(jd, ref year, ref month, ref day);

            Assert.Equal(2299159.5, jd + GlobalConst.JDLONGSHORTDIFF);
            Assert.Equal(new[] { 1582, 10 }, new[] { year, month });
            Assert.Equal(4, day, 6);
            // 1 - 4 + 1 is -2, which wraps to 22.
            Assert.Equal(22, cal.UtToLocal(1, -4, 1));
        }
    }
}

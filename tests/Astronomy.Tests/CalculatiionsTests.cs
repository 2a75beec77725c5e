/*
 * xUnit tests that pin Calculatiions behaviour. They cover local-to-UT conversion rolling back or
 * forward across days and months, and decimal-to-HMS carries. They also check signed degree,
 * hour-angle and seconds strings, time-string parsing into day fractions, hour normalisation with
 * a day-carry flag, and angle ranges that wrap through 0°.
 */
using System;
using AWBLibrary;
using Xunit;

namespace Astronomy.Tests
{
    public class CalculatiionsTests
    {
        private readonly Calculatiions calc = new Calculatiions();

        [Fact]
        public void Calculatiions_TimeAndAngleConversions()
        {
            double utHr = 0, utDay = 0;
            int utMin = 0, utMonth = 0, utYear = 0;
            // 02:00 on 1 March 2024 at UTC+3 is 23:00 on 29 February, since 2024 is a leap year;
            // utDay carries the hour as a fraction, 29 + 23/24.
            calc.LocalTimeToUT(new DateTime(2024, 3, 1), "02:00", 3, ref utHr, ref utMin, ref utMonth, ref utDay, ref utYear);
            Assert.Equal(new[] { 23, 0, 2024, 2 }, new[] { (int)utHr, utMin, utYear, utMonth });
            Assert.Equal(29 + 23 / 24.0, utDay, 9);

            int hr = 0, min = 0;
            double sec = 0;
            // 59.999999 h is 59h 59m 59.9964s; the seconds round to 60 and carry all the way up,
            // giving 60h 0m 0s. The hours are not wrapped to 24.
            calc.DecimalToHMS(59.999999, ref hr, ref min, ref sec);
            Assert.Equal(new[] { 60, 0 }, new[] { hr, min });
            Assert.Equal(0, sec);

            // A negative minutes part alone makes the whole value negative: -30 minutes gives
            // -0.5.
            Assert.Equal(-0.5, calc.HmsToDecimal(0, -30, 0));
            Assert.Equal("-23º 26' 21\"", calc.ConvertDegreesToDMSString(-23.4392));
            // 15.5° divided by 15 is 1.0333 h, which is 1h 2m 0s.
            Assert.Equal("01h 02m 00s", calc.ConvertHourAngleToHMSString(15.5));
            // The range 350 to 10 wraps through 0, so 355 lies inside it.
            Assert.True(calc.IsAngleBetween(355, 350, 10));
            // UTC = local - tz - ds = 22 + 5 - 1 = 26 h, which is 02:00 on the next day.
            Assert.Equal(new DateTime(2024, 3, 2, 2, 0, 0), calc.LocalToUTC(new DateTime(2024, 3, 1, 22, 0, 0), -5, 1));
        }

        /// <summary>
        /// The hour may have one digit and the seconds may be left out; a leading minus gives a
        /// negative fraction.
        /// </summary>
        [Theory]
        [InlineData("6:30", 6.5 / 24)]
        [InlineData("06:30", 6.5 / 24)]
        [InlineData("6:30:00", 6.5 / 24)]
        [InlineData("06:30:00", 6.5 / 24)]
        [InlineData("-06:00", -0.25)]
        public void TimeToFractionOfDay_PadsHourAndSeconds(string pTime, double pExpected)
        {
            Assert.Equal(pExpected, calc.TimeToFractionOfDay(pTime), 9);
        }

        [Fact]
        public void Strings_TakeSignFromInputAndDropWholeDays()
        {
            Assert.Equal("-0º 30' 00\"", calc.ConvertDegreesToDMSString(-0.5));
            Assert.Equal("+0º 30' 00\"", calc.ConvertDegreesToDMSString(0.5));
            Assert.Equal("-01h 00m 00s", calc.ConvertHourAngleToHMSString(-15));
            // -3661 s is -1h 1m 1s with the sign kept; 90000 s is 25 h, and the whole day is
            // dropped to leave 01:00:00.
            Assert.Equal("-01:01:01", calc.ConvertSecomdsTHMSString(-3661));
            Assert.Equal("01:00:00", calc.ConvertSecomdsTHMSString(90000));
        }

        /// <summary>
        /// -1 wraps to 23 with day -1 and 25 wraps to 1 with day +1. Exactly 24 is left as 24 with
        /// day 0.
        /// </summary>
        [Theory]
        [InlineData(-1.0, 23.0, -1.0)]
        [InlineData(25.0, 1.0, 1.0)]
        [InlineData(24.0, 24.0, 0.0)]
        [InlineData(12.0, 12.0, 0.0)]
        public void Normalise0to24withDay_WrapsAndFlagsDay(double pHr, double pExpected, double pDay)
        {
            // Starting at 99 shows that the day flag is overwritten even when no wrap occurs.
            double day = 99;

            calc.Normalise0to24withDay(ref pHr, ref day);

            Assert.Equal(pExpected, pHr);
            Assert.Equal(pDay, day);
        }

        /// <summary>
        /// utHr holds only the whole hour: 22:30 at UTC-5 is 03:30 on 2 March, so utHr is 3. utDay
        /// carries a fraction, hence the Floor.
        /// </summary>
        [Theory]
        [InlineData("02:00", 3, 23, 2, 29)]   // east of Greenwich: the day before
        [InlineData("22:30", -5, 3, 3, 2)]    // west of Greenwich: the day after
        [InlineData("12:00", 0, 12, 3, 1)]
        public void LocalTimeToUT_ChangesDayBothWays(string pTime, int pTZ, double pHr, int pMonth, int pDay)
        {
            double utHr = 0, utDay = 0;
            int utMin = 0, utMonth = 0, utYear = 0;

            calc.LocalTimeToUT(new DateTime(2024, 3, 1), pTime, pTZ, ref utHr, ref utMin, ref utMonth, ref utDay, ref utYear);

            Assert.Equal(pHr, utHr);
            Assert.Equal(pMonth, utMonth);
            Assert.Equal(pDay, Math.Floor(utDay));
        }

        /// <summary>
        /// -10 counts as 350 and falls in 340..20; 10..30 checks a range that does not wrap.
        /// </summary>
        [Theory]
        [InlineData(5, 350, 10, true)]
        [InlineData(180, 350, 10, false)]
        [InlineData(20, 10, 30, true)]
        [InlineData(40, 10, 30, false)]
        [InlineData(-10, 340, 20, true)]
        public void IsAngleBetween_HandlesWrapThroughZero(int pAngle, int pFrom, int pTo, bool pExpected)
        {
            Assert.Equal(pExpected, calc.IsAngleBetween(pAngle, pFrom, pTo));
        }
    }
}

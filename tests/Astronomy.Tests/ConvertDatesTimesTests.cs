/*
 * Tests the static ConvertDatesTimes helpers. They cover Julian dates from a DateTime and from a
 * fractional day, the October 1582 calendar switch, and hour-angle, seconds, degree and
 * time-of-day strings, including sign handling and dropping whole days.
 */
using System;
using QualeNor;
using Xunit;

namespace Astronomy.Tests
{
    public class ConvertDatesTimesTests
    {
        [Fact]
        public void ConvertDatesTimes_JulianDatesAndTimeStrings()
        {
            // A DateTime at midnight gives a .5 Julian date; day 1.5 of January 2000 is noon,
            // 2451545.0.
            Assert.Equal(2451544.5, ConvertDatesTimes.CalcJulian(new DateTime(2000, 1, 1)));
            Assert.Equal(2451545.0, ConvertDatesTimes.JulianDate(1.5, 1, 2000));
            Assert.Equal("01h 00m 00s", ConvertDatesTimes.ConvertHourAngleToHMS(15));
            Assert.Equal("-01:01:01", ConvertDatesTimes.ConvertSecomdsTHMS(-3661));
            Assert.Equal("-0º 30' 00\"", ConvertDatesTimes.ConvertDegreesToDMS(-0.5));
            Assert.Equal(-0.25, ConvertDatesTimes.TimeToFractionOfDay("-06:00"));
            Assert.Equal(9.5 / 24, ConvertDatesTimes.TimeToFractionOfDay("9:30"), 9);
        }

        /// <summary>
        /// 4 and 15 October 1582 are one Julian day apart, so the ten calendar days in between are
        /// skipped.
        /// </summary>
        [Theory]
        [InlineData(1582, 10, 4, 2299159.5)]   // last Julian calendar day
        [InlineData(1582, 10, 15, 2299160.5)]  // first Gregorian day
        [InlineData(1957, 10, 4, 2436115.5)]
        public void CalcJulian_SwitchesCalendarOn15October1582(int pYear, int pMonth, int pDay, double pExpected)
        {
            Assert.Equal(pExpected, ConvertDatesTimes.CalcJulian(new DateTime(pYear, pMonth, pDay)));
        }

        [Fact]
        public void TimeStrings_KeepSignAndDropWholeDays()
        {
            Assert.Equal("+23º 26' 21\"", ConvertDatesTimes.ConvertDegreesToDMS(23.4392));
            // -15.5° is -1.0333 h, shown as -01h 02m 00s with the sign in front.
            Assert.Equal("-01h 02m 00s", ConvertDatesTimes.ConvertHourAngleToHMS(-15.5));
            Assert.Equal("01:00:00", ConvertDatesTimes.ConvertSecomdsTHMS(90000));
            Assert.Equal(0.375, ConvertDatesTimes.TimeToFractionOfDay("9:00:00"));
        }
    }
}

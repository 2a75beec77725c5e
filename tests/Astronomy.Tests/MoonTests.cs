/*
 * Tests Moon. It checks the list of 2024 new and full moons. It also checks CalcMoonData's age,
 * phase, distance and rise/set events for London, and for Tromsø at 69.65° N, where the Moon can
 * stay up or down all day.
 */
using System;
using System.Linq;
using AWBMoonLib;
using Xunit;

namespace Astronomy.Tests
{
    public class MoonTests
    {
        private readonly Moon moon = new Moon();

        [Fact]
        public void MoonNewFullDates_2024_KeepsOnlyThatYearsPhases()
        {
            var dates = new DateTime[30];
            var events = new int[30];
            int total = 0;

            // The 30 slots are filled and total gives the count used; 2024 has 13 new and 12 full
            // moons, 25 in all, and every kept date must fall in 2024.
            moon.MoonNewFullDates(2024, ref dates, ref events, ref total);

            string[] expectedNew = { "01-11", "02-09", "03-10", "04-08", "05-08", "06-06", "07-05", "08-04", "09-03", "10-02", "11-01", "12-01", "12-30" };
            string[] expectedFull = { "01-25", "02-24", "03-25", "04-23", "05-23", "06-22", "07-21", "08-19", "09-18", "10-17", "11-15", "12-15" };
            var kept = dates.Take(total).ToArray();
            Assert.All(kept, d => Assert.Equal(2024, d.Year));
            // The indexed Where pairs each date with its event code: 0 for new, 1 for full.
            Assert.Equal(expectedNew, kept.Where((d, i) => events[i] == 0).Select(d => d.ToString("MM-dd")));
            Assert.Equal(expectedFull, kept.Where((d, i) => events[i] == 1).Select(d => d.ToString("MM-dd")));
        }

        [Fact]
        public void CalcMoonData_London15March2024()
        {
            // Arguments: day, month, year, zone, daylight flag, latitude, longitude and a trailing
            // 0.
            var data = moon.CalcMoonData(15, 3, 2024, 0, 0, 51.5, -0.1, 0);

            Assert.InRange(data.ageDays, 4.5, 5.5);
            Assert.InRange(data.phasePcnt, 20, 35);
            Assert.InRange(data.distanceKm, 370000, 385000);
            var events = data.riseSetEvents;
            Assert.Equal(Moon.MoonEventCalcResult.riseAndSetOnDate, events.pMoonCalcResult);
            Assert.Equal(2, events.nbrOfEvents);
            // On this date the set comes first, so it sits in slot 0 and the rise in slot 1, and
            // the message lists them in that order.
            Assert.False(events.pMoonRiseFirst);
            // Sets about 00:20, rises about 08:05.
            Assert.InRange(TimeSpan.Parse(events.pSetTimeLocal[0]).TotalHours, 0.1, 0.6);
            Assert.InRange(TimeSpan.Parse(events.pRiseTimeLocal[1]).TotalHours, 7.8, 8.4);
            Assert.Equal("Set: " + events.pSetTimeLocal[0] + "   Rise: " + events.pRiseTimeLocal[1], events.pMoonRiseSetMsg);
        }

        /// <summary>
        /// Each result has its own message shape; the regexes fix the exact spacing, which is two
        /// spaces before "Set" in the no-rise case and three elsewhere.
        /// </summary>
        [Theory]
        [InlineData(5, Moon.MoonEventCalcResult.downAllDay, "^Down all day$")]
        [InlineData(17, Moon.MoonEventCalcResult.upAllDay, "^Up all day$")]
        [InlineData(13, Moon.MoonEventCalcResult.noMoonSet, @"^Rise: \d\d:\d\d   Set: None$")]
        [InlineData(28, Moon.MoonEventCalcResult.noMoonRise, @"^Rise: None  Set: \d\d:\d\d$")]
        [InlineData(1, Moon.MoonEventCalcResult.riseAndSetOnDate, @"^Rise: \d\d:\d\d   Set: \d\d:\d\d$")]
        public void CalcMoonData_Tromso_March2024_ResultAndMessage(int pDay, Moon.MoonEventCalcResult pResult, string pMsg)
        {
            var events = moon.CalcMoonData(pDay, 3, 2024, 1, 0, 69.65, 18.96, 0).riseSetEvents;

            Assert.Equal(pResult, events.pMoonCalcResult);
            Assert.Matches(pMsg, events.pMoonRiseSetMsg);
        }
    }
}

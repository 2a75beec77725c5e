/*
 * Exercises Sun.SunRiseSet, which fills rise and set events for the horizon and three twilight
 * depths, and Sun.SunRADec, which returns position and distance through ref arguments. Events that
 * do not happen keep eventOccurred false, and their time string holds the gNeverRises or
 * gNeverSets sentinel.
 */
using System;
using VelleRio;
using Xunit;

namespace Astronomy.Tests
{
    public class SunTests
    {
        private readonly Sun sun = new Sun();

        [Fact]
        public void SunRiseSet_LondonMidsummer()
        {
            sun.SunRiseSet(new DateTime(2024, 6, 21), 1, 0, -0.1, 51.5);

            Assert.Equal("04:43", sun.HorizonSunRise.eventTimeStr);
            Assert.Equal("21:21", sun.HorizonSunSet.eventTimeStr);
            // Near midsummer at this latitude the Sun never sinks far enough for astronomical
            // twilight, so no dawn event occurs and the set time holds the never-sets sentinel.
            Assert.False(sun.AstroSunRise.eventOccurred);
            Assert.Equal(Sun.gNeverSets, sun.AstroSunSet.eventTimeStr);
        }

        [Fact]
        public void SunRiseSet_PolarNight_NeverRises()
        {
            sun.SunRiseSet(new DateTime(2024, 12, 21), 0, 1, 15.6, 78.2);

            Assert.False(sun.HorizonSunRise.eventOccurred);
            // At 78.2 degrees north in December the Sun stays below the horizon, so rise and set
            // both report the never-rises sentinel.
            Assert.Equal(Sun.gNeverRises, sun.HorizonSunRise.eventTimeStr);
            Assert.Equal(Sun.gNeverRises, sun.HorizonSunSet.eventTimeStr);
        }

        [Fact]
        public void SunRiseSet_FourZenithsGiveTwilightsInOrder()
        {
            sun.SunRiseSet(new DateTime(2024, 3, 15), 0, 0, -0.1, 51.5);

            // Orders the eight events from deepest dawn twilight through sunrise and sunset to
            // deepest dusk twilight.
            double[] times =
            {
                sun.AstroSunRise.eventTimeDbl, sun.NauticalSunRise.eventTimeDbl, sun.CivilSunRise.eventTimeDbl,
                sun.HorizonSunRise.eventTimeDbl, sun.HorizonSunSet.eventTimeDbl, sun.CivilSunSet.eventTimeDbl,
                sun.NauticalSunSet.eventTimeDbl, sun.AstroSunSet.eventTimeDbl
            };
            // Starting at 1 lets each time be compared with the one before it, so equal or swapped
            // times fail.
            for (int i = 1; i < times.Length; i++)
            {
                Assert.True(times[i] > times[i - 1], $"event {i} at {times[i]} is not after {times[i - 1]}");
            }
        }

        [Fact]
        public void SunRADec_MidsummerLocalTime()
        {
            // C# requires ref arguments to be assigned before the call.
            double ra = 0, dec = 0, au = 0;

            sun.SunRADec(21, 6, 2024, 13, 0, 0, 1, ref ra, ref dec, ref au);

            // Each check rounds both sides to the given number of decimal places before comparing.
            Assert.Equal(6.04, ra, 2);
            Assert.Equal(23.43, dec, 2);
            Assert.Equal(1.0163, au, 4);
        }
    }
}

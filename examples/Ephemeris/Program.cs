/*
 * Parses latitude, longitude, a yyyy-MM-dd date and a system time zone id from the command line.
 * It prints the Sun's rise, set and twilight times and its noon position, then the Moon's phase,
 * rise and set, and that year's new and full moons. Next come each planet's place and rise and
 * set, and, with two more arguments, a star's rise, transit and set plus an hourly
 * altitude-azimuth table. The zone's base offset (tz) and a 0/1 daylight flag (ds) are handed to
 * every library as two separate numbers. A wrong argument count prints the usage line and returns
 * 1; otherwise it returns 0.
 */
using System;
using System.Globalization;
using AWBLibrary;
using AWBMoonLib;
using QualeNor;
using VelleRio;

namespace Ephemeris
{
    /// <summary>
    /// Prints the Sun, Moon, planets and, when given, a star for one date at one place.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 4 && args.Length != 6)
            {
                Console.WriteLine("usage: Ephemeris latitude longitude yyyy-MM-dd timeZoneId [starRAhours starDecDegrees]");
                return 1;
            }

            var inv = CultureInfo.InvariantCulture;
            double latitude = double.Parse(args[0], inv);
            double longitude = double.Parse(args[1], inv);
            DateTime date = DateTime.ParseExact(args[2], "yyyy-MM-dd", inv);
            TimeZoneInfo zone = TimeZoneInfo.FindSystemTimeZoneById(args[3]);
            // BaseUtcOffset never includes daylight saving, so the summer hour travels separately
            // in ds; a zone at UTC-5 in summer gives tz -5 and ds 1.
            double tz = zone.BaseUtcOffset.TotalHours;
            // Daylight saving is tested at 12:00 on the given date, so one flag serves the whole
            // day.
            int ds = zone.IsDaylightSavingTime(date.AddHours(12)) ? 1 : 0;
            Console.WriteLine($"{date:yyyy-MM-dd} at {latitude}, {longitude}, {args[3]} (TZ {tz}, DS {ds})");

            var sun = new Sun();
            sun.SunRiseSet(date, ds, tz, longitude, latitude);
            Console.WriteLine($"Sun rise/set: horizon {sun.HorizonSunRise.eventTimeStr} {sun.HorizonSunSet.eventTimeStr}, " +
                              $"civil {sun.CivilSunRise.eventTimeStr} {sun.CivilSunSet.eventTimeStr}, " +
                              $"nautical {sun.NauticalSunRise.eventTimeStr} {sun.NauticalSunSet.eventTimeStr}, " +
                              $"astronomical {sun.AstroSunRise.eventTimeStr} {sun.AstroSunSet.eventTimeStr}");
            double ra = 0, dec = 0, au = 0;
            sun.SunRADec(date.Day, date.Month, date.Year, 12, 0, tz, ds, ref ra, ref dec, ref au);
            Console.WriteLine($"Sun at 12:00: RA {ra:F3} h, Dec {dec:F3}, {au:F4} AU");

            var moon = new Moon();
            // The Moon routines take a whole-hour offset, so a fractional zone is rounded:
            // Math.Round rounds halves to even, giving 6 for 5.5 and 10 for 9.5.
            var moonData = moon.CalcMoonData(date.Day, date.Month, date.Year, (int)Math.Round(tz), ds, latitude, longitude, 0);
            Console.WriteLine($"Moon: {moonData.phasePcnt}% lit, {moonData.ageDays:F1} days old, {moonData.distanceKm} km, " +
                              moonData.riseSetEvents.pMoonRiseSetMsg);
            // MoonNewFullDates fills these 30-slot arrays and sets phaseCount to the number of
            // slots used; only that many are read below.
            var phaseDates = new DateTime[30];
            var phaseEvents = new int[30];
            int phaseCount = 0;
            moon.MoonNewFullDates(date.Year, ref phaseDates, ref phaseEvents, ref phaseCount);
            for (int i = 0; i < phaseCount; i++)
            {
                // Event code 0 prints as new and anything else as full. Entries are joined with
                // commas and the last one ends the line, so a count of 0 prints nothing, not even
                // a newline.
                Console.Write((phaseEvents[i] == 0 ? "new " : "full ") + phaseDates[i].ToString("MM-dd") + (i < phaseCount - 1 ? ", " : "\n"));
            }

            // Planets at local midnight.
            DateTime utc = date.AddHours(-tz - ds);
            // JulianDate takes the day of the month with the time as a fraction. For 2024-03-15
            // with tz -5 and ds 1, utc is 04:00, so the day passed is 15 + 4/24 = 15.1667.
            double jd = ConvertDatesTimes.JulianDate(utc.Day + utc.TimeOfDay.TotalHours / 24, utc.Month, utc.Year);
            var vsop = new VSOP87Controller();
            // Walks every EPlanet value, skipping Earth and the All marker.
            foreach (GTypes.EPlanet planet in Enum.GetValues(typeof(GTypes.EPlanet)))
            {
                if (planet == GTypes.EPlanet.Earth || planet == GTypes.EPlanet.All)
                    continue;
                vsop.CalculatePlanetPosition(jd, latitude, longitude, TimeSpan.FromHours(tz), utc, args[3], date, planet);
                // Results are read by reflection from properties named after the planet plus a
                // suffix, such as "MarsRAStr". If no such property exists, GetProperty returns
                // null and the GetValue call throws.
                Func<string, object> get = name => typeof(VSOP87Controller).GetProperty(planet + name).GetValue(vsop);
                Console.WriteLine($"{planet,-8} RA {get("RAStr")}  Dec {get("DecStr")}  mag {get("Mag"):F1}  " +
                                  $"rise {get("riseTime")}  set {get("setTime")}");
            }

            // The star block runs only with six arguments: RA in hours, then Dec in degrees.
            if (args.Length == 6)
            {
                double starRA = double.Parse(args[4], inv);
                double starDec = double.Parse(args[5], inv);
                var rs = new RiseSet();
                rs.CalcObjectRiseSetTimes(longitude, latitude, ds, tz, date, starRA, starDec);
                // When the star does not both rise and set, Circumpolar separates always up from
                // never up.
                if (rs.RisesAndSets)
                    Console.WriteLine($"Star rises {Hm(rs.RiseLCT)} at azimuth {rs.RiseAzimuth:F0}, transits {Hm(rs.TransitLCT)}, " +
                                      $"sets {Hm(rs.SetLCT)} at azimuth {rs.SetAzimuth:F0}");
                else
                    Console.WriteLine(rs.Circumpolar ? "Star is circumpolar" : "Star never rises");
                // The 2-D table has one row per hour from noon to the next noon; its columns are
                // hour, azimuth and altitude.
                Array table = new AltAzData().GetRADec12to12AltAz(date, starRA, starDec, (int)Math.Round(tz), ds, latitude, longitude);
                for (int i = 0; i < table.GetLength(0); i++)
                {
                    Console.WriteLine($"  {table.GetValue(i, 0),2}h  az {table.GetValue(i, 1):F1}  alt {table.GetValue(i, 2):F1}");
                }
            }

            return 0;
        }

        /// <summary>
        /// Formats decimal hours as hh:mm, so 6.75 prints 06:45. The day part is not in the format,
        /// so 25 would print as 01:00.
        /// </summary>
        private static string Hm(double pHours) => TimeSpan.FromHours(pHours).ToString(@"hh\:mm");
    }
}

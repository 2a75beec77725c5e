/*
 * Computes the sun's rise and set times for one date and place, and its position at a given local
 * time, using closed-form low-precision solar formulas. SunRiseSet runs the private CalcRiseAndSet
 * eight times, once for each pair of rise and set at four zenith angles, and stores each result in
 * its own field for the read-only properties to return. SunRADec is independent of that state and
 * returns right ascension, declination and Earth–sun distance through ref parameters. Angle,
 * normalising and time conversions are delegated to a shared Calculatiions instance.
 */
using System;
using System.Globalization;
using AWBLibrary;

namespace VelleRio
{
    public class Sun
    {
        public enum RiseOrSetEventType
        {
            rise,
            sets
        }

        public struct RiseOrSetEvent
        {
            public RiseOrSetEventType eventType;

            public DateTime eventDate;

            /// <summary>
            /// False when the sun never reaches the event's zenith on that date; eventTimeStr then
            /// holds gNeverRises or gNeverSets and the numeric times are zero.
            /// </summary>
            public bool eventOccurred;

            public int eventTimeHrs;

            public int eventTimeMins;

            public string eventTimeStr;

            /// <summary>
            /// Event time in decimal hours after the zone and daylight offset, e.g. 6.5 for 06:30.
            /// </summary>
            public double eventTimeDbl;
        }

        private RiseOrSetEvent mHorizonSunRise;

        private RiseOrSetEvent mHorizonSunSet;

        private RiseOrSetEvent mAstroSunRise;

        private RiseOrSetEvent mAstroSunSet;

        private RiseOrSetEvent mCivilsunRise;

        private RiseOrSetEvent mCivilsunSet;

        private RiseOrSetEvent mNauticalSunRise;

        private RiseOrSetEvent mNauticalSunSet;

        public RiseOrSetEvent HorizonSunRise => mHorizonSunRise;

        public RiseOrSetEvent HorizonSunSet => mHorizonSunSet;

        public RiseOrSetEvent AstroSunRise => mAstroSunRise;

        public RiseOrSetEvent AstroSunSet => mAstroSunSet;

        public RiseOrSetEvent CivilSunRise => mCivilsunRise;

        public RiseOrSetEvent CivilSunSet => mCivilsunSet;

        public RiseOrSetEvent NauticalSunRise => mNauticalSunRise;

        public RiseOrSetEvent NauticalSunSet => mNauticalSunSet;

        /// <summary>
        /// Degrees per radian, so it converts radians to degrees despite its name; DEGS is the
        /// reverse factor.
        /// </summary>
        public const double RADS = 57.29577951308232;

        public const double DEGS = 0.017453292519943295;

        /// <summary>
        /// Zenith angles in degrees: 90.8333 puts the horizon slightly below the geometric one, and
        /// 96, 102 and 108 are the sun 6, 12 and 18 degrees below it.
        /// </summary>
        private const double gSunZenithStandard = 90.8333;

        private const double gSunZenithCivil = 96.0;

        private const double gSunZenithNautical = 102.0;

        private const double gSunZenithAstronomical = 108.0;

        public const string gNeverSets = "Never Sets";

        public const string gNeverRises = "Never Rises";

        private Calculatiions calc = new Calculatiions();

        public void SunRiseSet(DateTime pDate, int pDS, double pTZ, double pLongitude, double pLatitude)
        {
            // Both offsets are in hours and added to universal time, so zones east of Greenwich
            // are positive.
            double DSTZ = pDS + pTZ;
            CalcRiseAndSet(pDate, RiseOrSetEventType.rise, pLatitude, pLongitude, gSunZenithStandard, DSTZ, ref mHorizonSunRise);
            CalcRiseAndSet(pDate, RiseOrSetEventType.sets, pLatitude, pLongitude, gSunZenithStandard, DSTZ, ref mHorizonSunSet);
            CalcRiseAndSet(pDate, RiseOrSetEventType.rise, pLatitude, pLongitude, gSunZenithAstronomical, DSTZ, ref mAstroSunRise);
            CalcRiseAndSet(pDate, RiseOrSetEventType.sets, pLatitude, pLongitude, gSunZenithAstronomical, DSTZ, ref mAstroSunSet);
            CalcRiseAndSet(pDate, RiseOrSetEventType.rise, pLatitude, pLongitude, gSunZenithCivil, DSTZ, ref mCivilsunRise);
            CalcRiseAndSet(pDate, RiseOrSetEventType.sets, pLatitude, pLongitude, gSunZenithCivil, DSTZ, ref mCivilsunSet);
            CalcRiseAndSet(pDate, RiseOrSetEventType.rise, pLatitude, pLongitude, gSunZenithNautical, DSTZ, ref mNauticalSunRise);
            CalcRiseAndSet(pDate, RiseOrSetEventType.sets, pLatitude, pLongitude, gSunZenithNautical, DSTZ, ref mNauticalSunSet);
        }

        private void CalcRiseAndSet(DateTime pDate, RiseOrSetEventType pSetOrRise, double pLatitude, double plongitude, double pZenith, double pOffset, ref RiseOrSetEvent pEvent)
        {
            pEvent.eventType = pSetOrRise;
            pEvent.eventDate = pDate;
            pEvent.eventOccurred = true;
            pEvent.eventTimeHrs = 0;
            pEvent.eventTimeMins = 0;
            pEvent.eventTimeStr = "";
            pEvent.eventTimeDbl = 0.0;
            // N is the day of the year: for 1 March 2023, N1 = 91, N2 = 1, N3 = 2, giving 91 - 2 +
            // 1 - 30 = 60; in 2024 N3 becomes 1 and N is 61, covering the leap day.
            double N1 = Math.Floor(275.0 * pDate.Month / 9.0);
            double N2 = Math.Floor((pDate.Month + 9) / 12.0);
            double N3 = 1.0 + Math.Floor((pDate.Year - 4.0 * Math.Floor(pDate.Year / 4.0) + 2.0) / 3.0);
            double N = N1 - N2 * N3 + pDate.Day - 30.0;
            double lngHour = plongitude / 15.0;
            double t;
            // Starts from a guess of 06:00 or 18:00 local time, shifted by longitude in hours,
            // e.g. longitude -75 gives lngHour -5.
            if (pSetOrRise == RiseOrSetEventType.rise)
            {
                t = N + (6.0 - lngHour) / 24.0;
            }
            else
            {
                t = N + (18.0 - lngHour) / 24.0;
            }

            double M = 0.9856 * t - 3.289;
            double L = M + 1.916 * Math.Sin(calc.DegreesToRads(M)) + 0.02 * Math.Sin(calc.DegreesToRads(2.0 * M)) + 282.634;
            L = calc.Normalise0to360(L);
            // Math.Atan only returns -90 to 90 degrees, so the next steps move RA into the same
            // 90-degree quadrant as L before converting to hours.
            double RA = RADS * Math.Atan(0.91764 * Math.Tan(L * DEGS));
            RA = calc.Normalise0to360(RA);
            double Lquadrant = Math.Floor(L / 90.0) * 90.0;
            double RAquadrant = Math.Floor(RA / 90.0) * 90.0;
            RA += Lquadrant - RAquadrant;
            RA /= 15.0;
            // 0.39782 is the sine of the obliquity of the ecliptic, giving the sine of the sun's
            // declination.
            double sinDec = 0.39782 * Math.Sin(calc.DegreesToRads(L));
            double cosDec = Math.Cos(Math.Asin(sinDec));
            double cosH = (Math.Cos(pZenith * DEGS) - sinDec * Math.Sin(pLatitude * DEGS)) / (cosDec * Math.Cos(pLatitude * DEGS));
            // cosH above 1 means the sun stays below the zenith angle all day, below -1 that it
            // stays above it.
            if (cosH > 1.0)
            {
                pEvent.eventOccurred = false;
                pEvent.eventTimeStr = gNeverRises;
                pEvent.eventTimeHrs = 0;
                pEvent.eventTimeMins = 0;
                pEvent.eventTimeDbl = 0.0;
            }
            else if (cosH < -1.0)
            {
                pEvent.eventOccurred = false;
                pEvent.eventTimeStr = gNeverSets;
                pEvent.eventTimeHrs = 0;
                pEvent.eventTimeMins = 0;
                pEvent.eventTimeDbl = 0.0;
            }
            else
            {
                double H;
                // With cosH = 0 the acos is 90 degrees, so a rise gets H = 270 / 15 = 18 hours and
                // a set H = 6 hours.
                if (pSetOrRise == RiseOrSetEventType.rise)
                {
                    H = 360.0 - RADS * Math.Acos(cosH);
                }
                else
                {
                    H = RADS * Math.Acos(cosH);
                }

                H /= 15.0;
                // T is local mean time; subtracting lngHour turns it into universal time before
                // pOffset is added.
                double T = H + RA - 0.06571 * t - 6.622 - lngHour;
                T = calc.Normalise0to24(T);
                double UT = T + pOffset;
                UT = calc.Normalise0to24(UT);
                pEvent.eventTimeDbl = UT;
                double s = 0.0;
                // Seconds are computed but dropped, so eventTimeStr shows hours and minutes only.
                calc.DecimalToHMS(UT, ref pEvent.eventTimeHrs, ref pEvent.eventTimeMins, ref s);
                pEvent.eventTimeStr = pEvent.eventTimeHrs.ToString("00") + ":" + pEvent.eventTimeMins.ToString("00");
            }
        }

        public void SunRADec(int pDay, int pMonth, int pYear, int p24Hr, int pMins, double pTZ, int pDS, ref double pRA, ref double pDec, ref double pEarthSunDistanceAU)
        {
            // The parts are joined into a fixed ddMMyyyyHHmm string, so an impossible date such as
            // 30 February makes ParseExact throw FormatException.
            DateTime lDateTime = DateTime.ParseExact(pDay.ToString("00", CultureInfo.InvariantCulture) + pMonth.ToString("00", CultureInfo.InvariantCulture) + pYear.ToString("0000", CultureInfo.InvariantCulture) + p24Hr.ToString("00", CultureInfo.InvariantCulture) + pMins.ToString("00", CultureInfo.InvariantCulture), "ddMMyyyyHHmm", CultureInfo.InvariantCulture);
            DateTime lUTC = calc.LocalToUTC(lDateTime, pTZ, pDS);
            double lDecimalHour = lUTC.Hour + lUTC.Minute / 60.0;
            // Days since noon UT on 1 January 2000; the int terms use integer division, and at
            // that instant the sum is 730531, so n is 0.
            double n = 367 * lUTC.Year - 7 * (lUTC.Year + (lUTC.Month + 9) / 12) / 4 + 275 * lUTC.Month / 9 + lUTC.Day - 730531 - 0.5 + lDecimalHour / 24.0;
            double l = 280.461 + 0.9856474 * n;
            double g = 357.528 + 0.9856003 * n;
            l = calc.Normalise0to360(l);
            g = calc.Normalise0to360(g);
            double lambda = l + 1.915 * Math.Sin(calc.DegreesToRads(g)) + 0.02 * Math.Sin(calc.DegreesToRads(2.0 * g));
            pEarthSunDistanceAU = 1.00014 - 0.01671 * Math.Cos(calc.DegreesToRads(g)) - 0.00014 * Math.Cos(calc.DegreesToRads(2.0 * g));
            double epsilon = 23.439 - 4E-07 * n;
            // Atan2 keeps the quadrant, so no correction is needed here; the result is turned into
            // hours, while pDec stays in degrees.
            pRA = RADS * Math.Atan2(Math.Cos(calc.DegreesToRads(epsilon)) * Math.Sin(calc.DegreesToRads(lambda)), Math.Cos(calc.DegreesToRads(lambda)));
            pRA = calc.Normalise0to360(pRA);
            pRA /= 15.0;
            pDec = RADS * Math.Asin(Math.Sin(calc.DegreesToRads(epsilon)) * Math.Sin(calc.DegreesToRads(lambda)));
        }
    }
}

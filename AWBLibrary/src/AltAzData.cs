/*
 * Builds 24-row tables of hour, azimuth and altitude for a sky position, starting at noon of the
 * given date and running to 11:00 of the next day. The position is either a fixed RA/Dec or the
 * Moon, which is recomputed for each hour. Both public methods walk the hours 12..23 and then
 * 0..11, and move the date forward one day when the hour wraps. Each hour, with its date, time
 * zone and daylight offset, goes to the one shared RADecToAltAz instance. For the Moon, an RA and
 * Dec are first derived from FNday, FNrange, FNatn2 and a series of orbital terms. Rows are
 * floats: column 0 is the hour, 1 the azimuth and 2 the altitude.
 */
using System;
using System.Linq;

namespace AWBLibrary
{
    public class AltAzData
    {
        /// <summary>
        /// One converter instance is shared by both public methods and every hourly call.
        /// </summary>
        private readonly RADecToAltAzType radec = new RADecToAltAzType();

        /// <summary>
        /// pRA and pDec go to the converter unchanged. Latitude is converted to radians, while
        /// longitude is passed as given. The date fields are refreshed only when the hour wraps, so
        /// row 12 (hour 0) is the first row on the next day.
        /// </summary>
        public Array GetRADec12to12AltAz(DateTime pDateTime, double pRA, double pDec, int pTZ, int pDS,
            double pLatitude,
            double pLongitude)
        {
            // ****************************
            // *  RA ,Dec to Az,Alt Calcs *
            // ****************************
            //  Calculates the 24h of Az,Alt data starting at noon and running through midnight to the next noon
            // This should be sufficient for any type of session, so users also calls this routine and picks up the ones between 8pm to 4am
            Array xyz = Array.CreateInstance(typeof(float), 24, 3);
            int day, month, year;
            double latitude = pLatitude;
            Calculatiions cals = new Calculatiions();

            day = pDateTime.Day;
            month = pDateTime.Month;
            year = pDateTime.Year;

            latitude = cals.DegreesToRads(latitude);
            // Starting one below 12 makes the first row hour 12. Over the 24 passes j runs 12..23
            // and then 0..11, so row 11 is hour 23 and row 12 is hour 0 of the following day.
            int j = 11;
            for (int i = 0; i <= 23; i++)
            {
                j = j + 1;
                if (j == 24)
                {
                    j = 0;
                    // AddDays rolls the month and year over, so 31 Dec becomes 1 Jan of the next
                    // year.
                    pDateTime = pDateTime.AddDays(1.0);
                    day = pDateTime.Day;
                    month = pDateTime.Month;
                    year = pDateTime.Year;
                }

                RADecToAltAzType.RADecResult res = radec.RADecToAltAz(pRA, pDec, pLongitude, latitude, day,
                            month, year, j, pDS, pTZ);
                xyz.SetValue(j, i, 0); // Hour
                    xyz.SetValue(Convert.ToSingle(res.Az), i, 1);
                    xyz.SetValue(Convert.ToSingle(res.Alt), i, 2);
            }

            return xyz;
        }

        /// <summary>
        /// Uses pDs and pTZ as given, so fractional time zones such as +5.5 keep their half hour.
        /// </summary>
        public Array GetMoon12to12AltAz(DateTime Pdate, int pDs, double pTZ, double platitudeDegrees,
            double plongitudeDegrees)
        {
            // The table is allocated before the try so the catch can still return it; rows not yet
            // reached stay at zero.
            var xyz = Array.CreateInstance(typeof(float), 24, 3);
            double tpi; // 2 Pi
            double pi;  // Pi

            try
            {
                // Pi is taken as 4·atan(1). degs and rdgs convert radians to degrees and back, and
                // every orbital angle below is in radians.
                pi = 4.0 * Math.Atan(1.0);
                tpi = 2.0 * pi;
                double degs = 180 / pi;
                double rdgs = pi / 180;
                //Latitude of Observer
                double platitude = platitudeDegrees * GlobalConst.DEGSTORADS;
                
                double day, month, year;
                day = Pdate.Day;
                month = Pdate.Month;
                year = Pdate.Year;
                int hrs1 = 11;
                for (int bb = 0; bb <= 23; bb++)
                {
                    hrs1++;
                    if (hrs1 == 24)
                    {
                        hrs1 = 0;
                        Pdate = Pdate.AddDays(1.0);
                        day = Pdate.Day;
                        month = Pdate.Month;
                        year = Pdate.Year;
                    }

                    //time of day
                    double d1 = FNday(year, month, day, hrs1);
                    //    Calculate moon's ecliptic latitude and longitude
                    double N = FNrange((125.1228 - 0.0529538083 * d1) * rdgs, tpi);
                    // Each element is a linear function of the day number d1, reduced into 0..2π
                    // by FNrange. w0 is the fixed tilt between the orbit plane and the ecliptic,
                    // used in the rotation below.
                    double w0 = 5.1454 * rdgs;
                    double w = FNrange((318.0634 + 0.1643573223 * d1) * rdgs, tpi);
                    double a = 60.2666, // (Earth radii)
                        e = 0.0549,
                        M0 = FNrange((115.3654 + 13.0649929509 * d1) * rdgs, tpi),
                        M1 = FNrange((282.9404 + 0.0000470935 * d1) * rdgs, tpi),
                        M2 = FNrange((356.047 + 0.9856002585 * d1) * rdgs, tpi);
                    //'# Eccentric anomaly 
                    double E = M0 + e * Math.Sin(M0) * (1.0 + e * Math.Cos(M0));
                    // E comes from a one-step approximation to Kepler's equation. x and y then
                    // give the position in the orbit plane, v the angle from perigee via FNatn2,
                    // and r the distance in Earth radii.
                    double x = a * (Math.Cos(E) - e);
                    double y = a * (Math.Sqrt(1d - e * e) * Math.Sin(E));
                    double v = FNatn2(y, x, tpi, pi);
                    double r = Math.Sqrt(x * x + y * y);
                    // The orbit-plane position is rotated by node N, argument w and tilt w0 into
                    // ecliptic x, y and z, from which lonMoon and latMoon are taken.
                    x = r * (Math.Cos(N) * Math.Cos(v + w) -
                             Math.Sin(N) * Math.Sin(v + w) * Math.Cos(w0));
                    y = r * (Math.Sin(N) * Math.Cos(v + w) +
                             Math.Cos(N) * Math.Sin(v + w) * Math.Cos(w0));
                    double z = r * (Math.Sin(v + w) * Math.Sin(w0));
                    double lonMoon = FNatn2(y, x, tpi, pi);
                    double latMoon = FNatn2(z, Math.Sqrt(x * x + y * y), tpi, pi);
                    //        '----------------------
                    // Now the main task - moonlet
                    //        '---------------------
                    //        'Modified Ra, Dec postions

                    //# Mean longitude of the Sun
                    double Ms = M2 + M1;
                    // Lm, D and F are the angle combinations the perturbation series is written
                    // in. They stay in radians and are not range-reduced, which does no harm
                    // because they only feed Sin and Cos.
                    double Lm = M0 + w + N;
                    double D = Lm - Ms;
                    double F = Lm - N;
                    //# Longitude perturbation (degrees)
                    lonMoon = (-1.274 * Math.Sin(M0 - 2 * D) + 0.658 * Math.Sin(2 * D) -
                               0.186 * Math.Sin(M2) - 0.059 * Math.Sin(2 * M0 - 2 * D) -
                               0.057 * Math.Sin(M0 - 2 * D + M2) + 0.053 * Math.Sin(M0 + 2 * D) +
                               0.046 * Math.Sin(2 * D - M2) + 0.041 * Math.Sin(M0 - M2) -
                               0.035 * Math.Sin(D) - 0.031 * Math.Sin(M0 + M2) -
                               0.015 * Math.Sin(2 * F - 2 * D) +
                               0.011 * Math.Sin(M0 - 4 * D)) * rdgs + lonMoon;
                    //# Latitude perturbation (degrees)
                    latMoon = (-0.173 * Math.Sin(F - 2 * D) - 0.055 * Math.Sin(M0 - F - 2 * D) -
                               0.046 * Math.Sin(M0 + F - 2 * D) + 0.033 * Math.Sin(F + 2 * D) +
                               0.017 * Math.Sin(2 * M0 + F)) * rdgs + latMoon;
                    //        '# Distance perturbation (Earth radii)
                    double rm = r - 0.58 * Math.Cos(M0 - 2 * D) - 0.46 * Math.Cos(2 * D);
                    // Prepare for RA, Dec
                    double x1 = rm * Math.Cos(lonMoon) * Math.Cos(latMoon);
                    double y1 = rm * Math.Sin(lonMoon) * Math.Cos(latMoon);
                    double z1 = rm * Math.Sin(latMoon);
                    // The ecliptic position goes back to rectangular form with the perturbed
                    // distance rm. A rotation about the x axis by the obliquity ecl then gives
                    // equatorial x2, y2 and z2.
                    double ecl = (23.4393 - 0.0000003563 * d1) * rdgs;
                    double x2 = x1;
                    double y2 = y1 * Math.Cos(ecl) - z1 * Math.Sin(ecl);
                    double z2 = y1 * Math.Sin(ecl) + z1 * Math.Cos(ecl);
                    //        '# Calculate RA, Dec (deg)
                    double RA = FNatn2(y2, x2, tpi, pi);
                    // Atan keeps Dec within -π/2..π/2, while RA from FNatn2 lies in 0..2π.
                    double Dec = Math.Atan(z2 / Math.Sqrt(x2 * x2 + y2 * y2));

                    // RA goes to hours by degs/15, e.g. π rad → 180° → 12 h, and Dec goes to
                    // degrees. Latitude is passed in radians and longitude in degrees, the same
                    // units as in the first method.
                    RADecToAltAzType.RADecResult res = radec.RADecToAltAz(RA * degs / 15, Dec * degs,
                        plongitudeDegrees, platitude, Pdate.Day,
                        Pdate.Month, Pdate.Year, hrs1, pDs, pTZ);
                    // '  Az, Alt from RA, Dec, convert to Degs from rads, times are local time though, not UT
                    xyz.SetValue(hrs1, bb, 0);
                    xyz.SetValue(Convert.ToSingle(res.Az), bb, 1);
                    xyz.SetValue(Convert.ToSingle(res.Alt), bb, 2);
                }

                return xyz;
            }
            catch (Exception e13)
            {
                // On any exception the error is shown and the partly filled table is returned, so
                // callers never receive the exception.
                AwbMsg.MsgFatal(e13.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
                return xyz;
            }
        }

        /// <summary>
        /// Four-quadrant arctangent in 0..2π. Atan gives -π/2..π/2, X &lt; 0 adds π, and X &gt; 0
        /// with Y &lt; 0 adds 2π; e.g. Y=-1, X=1 gives -π/4 + 2π = 7π/4.
        /// </summary>
        static double FNatn2(double Y, double X, double tpi, double pi)
        {
            double val = Math.Atan(Y / X);

            if (X < 0)
            {
                val += pi;
            }

            if (Y < 0 & X > 0)
            {
                val += tpi;
            }

            return val;
        }
        
        /// <summary>
        /// The int casts make the divisions integer divisions and H/24 adds the fraction of the
        /// day. For example, 2000-01-01 at hour 0 gives 734000 - 3500 + 30 + 1 - 730530 = 1.
        /// </summary>
        static double FNday(double Y, double M, double D, double H)
        {
            // #26 FNday(d,m,y,h)=367*y-7*(y+(m+9)/12)/4+275*m/9+d-730530+h/24
            // Y is the year, M is the month, D is the day. H is the hour
            return 367 * Y - (int)Math.Round(7 * (Y + (int)Math.Round(M + 9) / 12)) / 4
                           + (int)Math.Round(275 * M) / 9 + D - 730530 + H / 24;
        }

        /// <summary>
        /// Removes whole turns using FNipart. A negative remainder is shifted up by one turn, so X
        /// = -1 gives tpi - 1 ≈ 5.283 and X = 7 gives about 0.717.
        /// </summary>
        static double FNrange(double X, double tpi)
        {
            double FNrangeRet;
            double e;
            double temp2 = X / tpi;
            e = tpi * (temp2 - FNipart(temp2));
            if (e < 0)
            {
                FNrangeRet = tpi + e;
            }
            else
            {
                FNrangeRet = e;
            }

            return FNrangeRet;
        }

        static double FNipart(double X)
        {
            double FNipartRet;
            // Truncates toward zero, e.g. -1.7 gives -1.
            FNipartRet = Math.Sign(X) * (int)Math.Floor(Math.Abs(X));
            return FNipartRet;
        }
    }
}

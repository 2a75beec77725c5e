using System;

namespace AWBLibrary
{
    /// <summary>
    /// Corrections, in degrees, that take VSOP87 ecliptic coordinates (degrees) to the FK5
    /// frame (Meeus, Astronomical Algorithms, eqn 32.3).
    /// </summary>
    public sealed class FK5Coordinates
    {
        public static double FK5Longitude(double pJulianDate, double pLongitude, double pLatitude)
        {
            double lPrime = LPrime(pJulianDate, pLongitude);
            // -0.09033" + 0.03916"(cos L' + sin L') tan B, arcseconds to degrees.
            return (-0.09033 + 0.03916 * (Math.Cos(lPrime) + Math.Sin(lPrime)) *
                    Math.Tan(pLatitude * GlobalConst.DEGSTORADS)) / 3600.0;
        }

        public static double FK5Latitude(double pJulianDate, double pLongitude)
        {
            double lPrime = LPrime(pJulianDate, pLongitude);
            return 0.03916 * (Math.Cos(lPrime) - Math.Sin(lPrime)) / 3600.0;
        }

        /// <summary>
        /// L' = L - 1.397°T - 0.00031°T², T in Julian centuries from J2000, returned in radians.
        /// </summary>
        private static double LPrime(double pJulianDate, double pLongitude)
        {
            double T = (pJulianDate - 2451545.0) / 36525.0;
            return (pLongitude - 1.397 * T - 0.00031 * T * T) * GlobalConst.DEGSTORADS;
        }
    }
}

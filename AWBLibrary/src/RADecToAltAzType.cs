using System;
using System.Linq;

namespace AWBLibrary
{
    public class RADecToAltAzType
    {
        /// <summary>
        /// A structure containing the results of calculating the Alt and Az
        /// </summary>
        public struct RADecResult
        {
            /// <summary>
            /// UT, GST and LST are in decimal hours. Alt and Az are in degrees.
            /// </summary>
            public double UT;
            public double GST;
            public double LST;
            public double Alt;
            public double Az;

            public RADecResult()
            {
                UT = 0;
                GST = 0;
                LST = 0;
                Alt = 0;
                Az = 0;
            }
        }
        private readonly Calculatiions calc = new Calculatiions();
        private readonly SiderialTime lst = new SiderialTime();

        /// <summary>
        /// Convert a given RA/DEC to Alt/Az providing the location on earth and time of the observation
        /// </summary>
        /// <param name="pRA">Right ascension in decimal hours</param>
        /// <param name="pDec">Declination in decimal Degrees</param>
        /// <param name="pLongitudeDegs">Longitude of the observation location (East is positive)</param>
        /// <param name="pLatitudeRads">Latitude of the observation location (North is positive)</param>
        /// <param name="pLocalDy">Day as day number</param>
        /// <param name="pLocalMn">Month as month number</param>
        /// <param name="pLocalYr">Year as yyyy format</param>
        /// <param name="pLocalTm">Time as decimal hours</param>
        /// <param name="pDS">Offset from UTC for hours (Daylight Saving time) e.g. Daylight Saving offet hours</param>
        /// <param name="pTZ">Offset from UTC for hours (Current time zone)) e.g. Central Standard Time zone offet hours</param>
        /// <returns>An RADecResult structure which includes The Alt and AZ values in decimal Degrees</returns>
        public RADecResult RADecToAltAz(double pRA, double pDec, // input
                                              double pLongitudeDegs, double pLatitudeRads,
                                              int pLocalDy, int pLocalMn, int pLocalYr, double pLocalTm, int pDS, double pTZ)
        {
            double HARads;
            double DecRads;
            double AzRads = 0;
            double AltRads = 0;
            RADecResult Result;
            Result = new RADecResult();

            // pDS is int, so it can only be whole hours here; pTZ may be a fraction such as 5.5.
            lst.ConvertLocalTimeToLST(pDS, pTZ, pLongitudeDegs, pLocalDy, pLocalMn, pLocalYr, pLocalTm, ref Result.UT, ref Result.GST, ref Result.LST);
            // Longitude stays in degrees, but latitude must already be in radians because
            // EquatorialToHorizontal uses it unchanged.
            double HA = HourAngle(pRA, Result.GST, pLongitudeDegs);
            DecRads = calc.DegreesToRads(pDec);
            // Hours become degrees (1 h = 15°) and then radians, so an HA of 2 h gives 30°, or
            // 0.5236 rad.
            HARads = calc.DegreesToRads(HA * 15);

            EquatorialToHorizontal(HARads, DecRads, pLatitudeRads, ref AzRads, ref AltRads);
            Result.Az = calc.RadsToDegrees(AzRads);
            Result.Alt = calc.RadsToDegrees(AltRads);

            return Result;

        }

        /// <summary>
        /// Calculate the Hour Angle of an object using the Right Ascentsion, the Greenwich siderial time and the object's longitude
        /// </summary>
        /// <param name="pRA">Right ascension of the object in decimal hours</param>
        /// <param name="pGST">Greenwich Siderial Time for the calc time in decimal hours</param>
        /// <param name="pLongitude">Longitude of the observation location (East is positive)</param>
        /// <returns>Hour Angle in decimal hours</returns>
        /// <remarks>HA = LST - RA and LST = GST + Longitude </remarks>

        private double HourAngle(double pRA, double pGST, double pLongitude)
        {
            // LST = GST + longitude/15 is wrapped, then HA = LST − RA is wrapped again. For
            // example, GST 10 h at longitude −90° gives LST 4 h, and with RA 6 h the HA of −2 h is
            // returned as 22 h.
            return calc.Normalise0to24(calc.Normalise0to24(pGST + pLongitude / 15) - pRA);

        }

        /// <summary>
        /// Convert an Equatorial Coordinate to a Horizontal Coordinate
        /// </summary>
        /// <param name="pAzEquatorial">Hour angle in radians for the Equatorial Coordinate</param>
        /// <param name="pDecEquatorial">Declination in radians</param>
        /// <param name="pLatitude">Observing location Latitude in radians</param>
        /// <param name="pAzHorizontal">Calculated Azimuth in radians for the Horizontal Coordinate</param>
        /// <param name="pAltHorizontal">Calculated Altitude in radians</param>
        private void EquatorialToHorizontal(double pAzEquatorial, double pDecEquatorial, double pLatitude, ref double pAzHorizontal, ref double pAltHorizontal)
        {
            // sin Alt = sin δ sin φ + cos δ cos φ cos H. Here pAzEquatorial holds the hour angle,
            // not an azimuth.
            pAltHorizontal = Math.Asin(Math.Sin(pDecEquatorial) * Math.Sin(pLatitude) + Math.Cos(pDecEquatorial) * Math.Cos(pLatitude) * Math.Cos(pAzEquatorial));
            // Acos only returns 0..π, so this alone cannot tell east from west. The denominator is
            // zero at a pole or with the object at the zenith.
            pAzHorizontal = Math.Acos((Math.Sin(pDecEquatorial) - Math.Sin(pLatitude) * Math.Sin(pAltHorizontal)) / (Math.Cos(pLatitude) * Math.Cos(pAltHorizontal)));
            // Because the equation has trouble with certain values, you must double check the math with the following
            if (Math.Sin(pAzEquatorial) > 0)
            {
                // A positive sin H puts the object west of the meridian. Its azimuth is then
                // mirrored into π..2π, counted from north through east, so 100° becomes 260°.
                pAzHorizontal = 2 * Math.PI - pAzHorizontal;
            }
        }

    }
}

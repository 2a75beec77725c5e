using System.Linq;

namespace AWBLibrary
{
    public sealed class Obliquity
    {
        /// <summary>
        /// Calculate the Obliquity of the Ecliptic from epoch, most likely 2000.
        /// </summary>
        /// <param name="pJulianDate">Julian Date of the calculation</param>
        /// <param name="pApprentOrMean">Mean Obliquity or Apparent Obliquity</param>
        /// <returns></returns>
        /// <remarks>from Astronomical Algorithms Meeus p147 Eqn 22.2 other way arcSec arcmin Deg</remarks>        
        public static double ObliquityOfEcliptic(double pJulianDate, SiderialTime.ApparentOrMean pApprentOrMean)
        {
            // pJulianDate is the Julian Date

            double U = (pJulianDate - 2451545) / 3652500;


            // U counts units of 10,000 Julian years (3,652,500 days) from JD 2451545. At U = 0 the
            // result is 84381.448″, which is 23°26′21.448″.
            double Result = 84381.448 - 4680.93 * U;
            double U2 = U * U;
            Result = Result - 1.55 * U2;

            // U2 is multiplied once per step, so the steps must stay in this order. It holds U²,
            // U³ and so on up to U¹⁰.
            U2 = U2 * U;
            Result = Result + 1999.25 * U2;

            U2 = U2 * U;
            Result = Result - 51.38 * U2;

            U2 = U2 * U;
            Result = Result - 249.67 * U2;

            U2 = U2 * U;
            Result = Result - 39.05 * U2;

            U2 = U2 * U;
            Result = Result + 7.12 * U2;

            U2 = U2 * U;
            Result = Result + 27.87 * U2;

            U2 = U2 * U;
            Result = Result + 5.79 * U2;

            U2 = U2 * U;
            Result = Result + 2.45 * U2;

            // Arcseconds to degrees.
            Result = Result / 3600;
            if (pApprentOrMean == SiderialTime.ApparentOrMean.Mean)
            {
                return Result;
            }
            else
            {
                // to get the Apparent you have to include Nutation because Nutation changes the
                // position of the North Pole of the Celestial Coordinate System so that
                // a declination of 90 should be 90 + correction in degrees
                double NutationCorrection = Nutation.CalcNutation(pJulianDate);
                // Both values are in degrees, so the nutation term adds directly.
                return Result + NutationCorrection;
            }
        }
    }
}

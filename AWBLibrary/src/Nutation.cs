/*
 * Computes two nutation corrections in degrees for a given Julian Date: one for the obliquity of
 * the ecliptic and one for ecliptic longitude. Obliquity.ObliquityOfEcliptic adds the first to the
 * mean obliquity when the apparent value is requested. Both static methods repeat the same steps
 * on their own. Each measures time in Julian centuries from JD 2451545.0, builds five angular
 * arguments as cubic polynomials in that time, then sums a fixed trigonometric series and scales
 * it to degrees. Neither keeps any state between calls, so they can be called in any order.
 */
using System;
using System.Linq;

namespace AWBLibrary
{
    public sealed class Nutation
    {
        /// <summary>
        /// Degrees-to-radians factor used by both methods, since the polynomials below give degrees
        /// and Math.Sin and Math.Cos need radians.
        /// </summary>
        const double gDegsToRads = (Math.PI / 180.0);
        /// <summary>
        /// Calculate the nutation in many points for the obliquity of the ecliptic
        /// </summary>
        /// <param name="pJulianDate">Julian Date. Time of the calc.</param>
        /// <returns>Value in degrees</returns>
        /// <remarks>
        /// from Astronomical Algorithms Eqn 22.3
        /// </remarks>
        public static double CalcNutation(double pJulianDate)
        {
            double MM, MS, FF, DD, NN;
            // in tenthousands of a seconds

            double T = (pJulianDate - 2451545.0) / 36525;
            // Powers of T, the Julian centuries since JD 2451545.0, feed the cubic terms below;
            // for example, JD 2488070.0 gives T = 36525 / 36525 = 1.
            double T2 = T * T;
            double T3 = T2 * T;

            // Each argument is a cubic in T in degrees and is converted to radians on the
            // following line. No reduction to 0..360 is done because Sin and Cos accept any angle.
            // At T = 0 this first one is simply 297.85036°.
            DD = 297.85036 + 445267.11148 * T - 0.0019142 * T2 + T3 / 189474;
            DD = DD * gDegsToRads;
            MS = 357.52772 + 35999.05034 * T - 0.0001603 * T2 - T3 / 300000;
            MS = MS * gDegsToRads;
            MM = 134.96298 + 477198.867398 * T + 0.0086972 * T2 + T3 / 56250;
            MM = MM * gDegsToRads;
            FF = 93.27191 + 483202.017538 * T - 0.0036825 * T2 + T3 / 327270;
            FF = FF * gDegsToRads;
            NN = 125.04452 - 1934.136261 * T + 0.0020708 * T2 + T3 / 450000;
            NN = NN * gDegsToRads;

            // Each term's coefficient, some with a small T-dependent part, is in units of 0.0001
            // arcsecond, so the sum is divided by 36000000 (10000 × 3600) to give degrees. For
            // example, the leading cos(NN) term alone at T = 0 contributes at most 92025 /
            // 36000000 ≈ 0.002556°, which is 9.2025″.
            return ((Math.Cos(NN) * (92025 + 8.9 * T) + Math.Cos(2 * (FF - DD + NN)) * (5736 - 3.1 * T) + Math.Cos(2 * (FF + NN)) * (977 - 0.5 * T) + Math.Cos(2 * NN) * (0.5 * T - 895) + Math.Cos(MS) * (54 - 0.1 * T) - 7 * Math.Cos(MM) + Math.Cos(MS + 2 * (FF - DD + NN)) * (224 - 0.6 * T) + 200 * Math.Cos(2 * FF + NN) + Math.Cos(MM + 2 * (FF + NN)) * (129 - 0.1 * T) + Math.Cos(2 * (FF - DD + NN) - MS) * (0.3 * T - 95) - 70 * Math.Cos(2 * (FF - DD) + NN) - 53 * Math.Cos(2 * (FF + NN) - MM) - 33 * Math.Cos(MM + NN) + 26 * Math.Cos(2 * (DD + FF + NN) - MM) + 32 * Math.Cos(NN - MM) + 27 * Math.Cos(MM + 2 * FF + NN) - 24 * Math.Cos(2 * (FF - MM) + NN) + 16 * Math.Cos(2 * (DD + FF + NN)) + 13 * Math.Cos(2 * (MM + FF + NN)) - 12 * Math.Cos(MM + 2 * (FF - DD + NN)) - 10 * Math.Cos(2 * FF + NN - MM) - 8 * Math.Cos(2 * DD - MM + NN) + 7 * Math.Cos(2 * (MS - DD + FF + NN)) + 9 * Math.Cos(MS + NN) + 7 * Math.Cos(MM + NN - 2 * DD) + 6 * Math.Cos(NN - MS) + 5 * Math.Cos(2 * (DD + FF) - MM + NN) + 3 * Math.Cos(MM + 2 * (FF + DD + NN)) - 3 * Math.Cos(MS + 2 * (FF + NN)) + 3 * Math.Cos(2 * (FF + NN) - MS) + 3 * Math.Cos(2 * (DD + FF) + NN) - 3 * Math.Cos(2 * (MM + FF + NN - DD)) - 3 * Math.Cos(MM + 2 * (FF - DD) + NN) + 3 * Math.Cos(2 * (DD - MM) + NN) + 3 * Math.Cos(2 * DD + NN) + 3 * Math.Cos(2 * (FF - DD) + NN - MS) + 3 * Math.Cos(NN - 2 * DD) + 3 * Math.Cos(2 * (MM + FF) + NN)) / 36000000);
        }
        /// <summary>
        /// Calculate the nutation in many points for the longitude of the ecliptic
        /// </summary>
        /// <param name="pJde">Julian Date. Time of the calc.</param>
        /// <returns>Value in degrees</returns>
        /// <remarks>
        /// from Astronomical Algorithms Eqn 22.3
        /// </remarks>
        public static double NutationInLongitude(ref double pJde) // found in Astronomical Algorithms p148 {Meeus}
        {
            // Computes the same T and the same five arguments as CalcNutation. pJde is passed by
            // ref but only read, so the caller's variable is left unchanged.
            double MM, MS, FF, DD, NN;
            // in tenthousands of a seconds

            double T = (pJde - 2451545.0) / 36525;
            double T2 = T * T;
            double T3 = T2 * T;

            DD = 297.85036 + 445267.11148 * T - 0.0019142 * T2 + T3 / 189474;
            DD = DD * gDegsToRads;
            MS = 357.52772 + 35999.05034 * T - 0.0001603 * T2 - T3 / 300000;
            MS = MS * gDegsToRads;
            MM = 134.96298 + 477198.867398 * T + 0.0086972 * T2 + T3 / 56250;
            MM = MM * gDegsToRads;
            FF = 93.27191 + 483202.017538 * T - 0.0036825 * T2 + T3 / 327270;
            FF = FF * gDegsToRads;
            NN = 125.04452 - 1934.136261 * T + 0.0020708 * T2 + T3 / 450000;
            NN = NN * gDegsToRads;

            // Sine series for longitude, scaled to degrees the same way. Its leading term, −171996
            // × sin(NN) at T = 0, contributes at most 171996 / 36000000 ≈ 0.00478° in either
            // direction, which is 17.1996″.
            return ((Math.Sin(NN) * (-171996 - 174.2 * T) + Math.Sin(2 * (FF + NN - DD)) * (-13187 - 1.6 * T) + Math.Sin(2 * (FF + NN)) * (-2274 - 0.2 * T) + Math.Sin(2 * NN) * (2062 + 0.2 * T) + Math.Sin(MS) * (1426 - 3.4 * T) + Math.Sin(MM) * (712 + 0.1 * T) + Math.Sin(MS + 2 * (FF + NN - DD)) * (1.2 * T - 517) + Math.Sin(2 * FF + NN) * (-386 - 0.4 * T) - 301 * Math.Sin(MM + 2 * (FF + NN)) + Math.Sin(2 * (FF + NN - DD) - MS) * (217 - 0.5 * T) - 158 * Math.Sin(MM - 2 * DD) + Math.Sin(2 * (FF - DD) + NN) * (129 + 0.1 * T) + 123 * Math.Sin(2 * (FF + NN) - MM) + 63 * Math.Sin(2 * DD) + Math.Sin(MM + NN) * (63 + 0.1 * T) - 59 * Math.Sin(2 * (DD + FF + NN) - MM) + Math.Sin(NN - MM) * (-58 - 0.1 * T) - 51 * Math.Sin(MM + 2 * FF + NN) + 48 * Math.Sin(2 * (MM - DD)) + 46 * Math.Sin(2 * (FF - MM) + NN) - 38 * Math.Sin(2 * (DD + FF + NN)) - 31 * Math.Sin(2 * (MM + FF + NN)) + 29 * Math.Sin(2 * MM) + 29 * Math.Sin(MM + 2 * (FF + NN - DD)) + 26 * Math.Sin(2 * FF) - 22 * Math.Sin(2 * (FF - DD)) + 21 * Math.Sin(2 * FF + NN - MM) + Math.Sin(2 * MS) * (17 - 0.1 * T) + 16 * Math.Sin(2 * DD - MM + NN) + Math.Sin(2 * (MS + FF + NN - DD)) * (0.1 * T - 16) - 15 * Math.Sin(MS + NN) - 13 * Math.Sin(MM + NN - 2 * DD) - 12 * Math.Sin(NN - MS) + 11 * Math.Sin(2 * (MM - FF)) - 10 * Math.Sin(2 * (FF + DD) + NN - MM) - 8 * Math.Sin(MM + 2 * (FF + DD + NN)) + 7 * Math.Sin(MS + 2 * (FF + NN)) - 7 * Math.Sin(MS + MM - 2 * DD) - 7 * Math.Sin(2 * (FF + NN) - MS) - 7 * Math.Sin(2 * DD + 2 * FF + NN) + 6 * Math.Sin(2 * DD + MM) + 6 * Math.Sin(2 * (MM + FF + NN - DD)) + 6 * Math.Sin(MM + 2 * (FF - DD) + NN) - 6 * Math.Sin(2 * (DD - MM) + NN) - 6 * Math.Sin(2 * DD + NN) + 5 * Math.Sin(MM - MS) - 5 * Math.Sin(2 * (FF - DD) + NN - MS) - 5 * Math.Sin(NN - 2 * DD) - 5 * Math.Sin(2 * (MM + FF) + NN) + 4 * Math.Sin(2 * (MM - DD) + NN) + 4 * Math.Sin(MS + 2 * (FF - DD) + NN) + 4 * Math.Sin(MM - 2 * FF) - 4 * Math.Sin(MM - DD) - 4 * Math.Sin(MS - 2 * DD) - 4 * Math.Sin(DD) + 3 * Math.Sin(MM + 2 * FF) - 3 * Math.Sin(2 * (FF + NN - MM)) - 3 * Math.Sin(MM - DD - MS) - 3 * Math.Sin(MS + MM) - 3 * Math.Sin(MM + 2 * (FF + NN) - MS) - 3 * Math.Sin(2 * (DD + FF + NN) - MS - MM) - 3 * Math.Sin(3 * MM + 2 * (FF + NN)) - 3 * Math.Sin(2 * (DD + FF + NN) - MS)) / 36000000);
        }
    }
}

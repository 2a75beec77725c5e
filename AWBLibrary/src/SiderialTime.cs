using System;
using System.Globalization;
using System.Linq;

namespace AWBLibrary
{
    public class SiderialTime
    {
        public enum ApparentOrMean
        {
            Apparent,
            Mean
        }

        private readonly Calculatiions calc = new Calculatiions();

        /// <summary>
        /// Convert a local clock time (e.g. CDT) into LST (Local Siderial Time) given an observation date, day, month and year and its time zone and longitude
        /// </summary>
        /// <param name="pDs">Daylight saving offset in hours, e.g. CDT = 1, CST = 0</param>
        /// <param name="pTz">Time zone offset from UTC in hours</param>
        /// <param name="pLongitude">Observation longitude</param>
        /// <param name="pDy">Observation day</param>
        /// <param name="pMn">Observation month</param>
        /// <param name="pYr">Observation year</param>
        /// <param name="pLocalTm">Observation time</param>
        /// <param name="pUT">Out: Universal time</param>
        /// <param name="pGST">Out: Greenwich Siderial Time</param>
        /// <param name="pLST">Out: Local Siderial Time</param>
        public void ConvertLocalTimeToLST(int pDs, double pTz,
            double pLongitude,
            int pDy, int pMn, int pYr, double pLocalTm, // input date and time
            ref double pUT, ref double pGST, ref double pLST)
        {
            // Normalise0to24withDay fills GSTAdj, and only +1 and −1 change T0.
            double GSTAdj = 0;
            Calendar cal = new Calendar();
            double Julian;
            double T, T0;

            Julian = cal.JulianIAUDate(pDy, pMn, pYr);
            // Calculated pUT at 00:00
            T = Julian / 36525 - 1;
            T0 = (T * (0.0513366 + T * (0.00002586222 - T * (0.000000001722))));
            // Subtracting 24·(yr−2000) hours, a whole number of days, keeps T0 small without
            // changing GST modulo 24.
            T0 = 6.697374558 + 2400 * (T - (pYr - 2000.0) / 100) + T0;
            T0 = calc.Normalise0to24(T0);

            // Local clock time becomes UT. The result can leave 0..24 and is wrapped with a day
            // count.
            pUT = pLocalTm - pDs - pTz;
            calc.Normalise0to24withDay(ref pUT, ref GSTAdj);

            // correct GST for our day
            if (GSTAdj == 1)
            {
                // When UT moves into another day, GST at 0 h of that day shifts by one day's
                // sidereal gain: 24 × 0.0027379 ≈ 0.0657 h, about 3 min 57 s.
                T0 = T0 + 0.0657098244; // one days worth convert hours to days with .0027379 
            }
            if (GSTAdj == -1)
            {
                T0 = T0 - 0.0657098244;
            }

            // UT hours are scaled to sidereal hours and added to GST at 0 h.
            pGST = pUT * 1.002737908 + T0;
            pGST = calc.Normalise0to24(pGST);

            pLST = pGST + pLongitude / 15;
            pLST = calc.Normalise0to24(pLST);
        }
        /// <summary>
        /// convert our HA from decimal to hh:mm:ss
        /// </summary> 
        public static string ConvertHourAngleInDegreesToHMS(double pHA)
        {
            double DecHAInSeconds;

            // One degree of hour angle is 4 minutes of time, or 240 s, so 15° gives 3600 s and
            // "01:00:00". TimeSpan.Hours drops whole days, so 375° also shows "01:00:00".
            DecHAInSeconds = Math.Abs(pHA) * 240;
            string Sign;
            // The TimeSpan is built from the absolute value, so the sign is added as text. −0.0
            // counts as positive.
            if (pHA >= 0)
                Sign = "";
            else
                Sign = "-";
            // Rounded to whole seconds first, so that 59.5 s or more carries into the minutes.
            var t = TimeSpan.FromSeconds(Math.Round(DecHAInSeconds, MidpointRounding.AwayFromZero));
            string Result = Sign + t.Hours.ToString("0#", CultureInfo.InvariantCulture) + ":" + t.Minutes.ToString("0#", CultureInfo.InvariantCulture) + ":" + (t.Seconds + t.Milliseconds / 1000d).ToString("0#", CultureInfo.InvariantCulture);
            return Result;
        }
    }
}

using System;
using System.Linq;

namespace AWBLibrary
{
    /// <summary>
    /// The results of the latest CalcObjectRiseSetTimes call live in fields, and each call clears
    /// and overwrites them.
    /// </summary>
    public class RiseSet
    {
        private enum ObjectRiseSetResult
        {
            OBJECT_RISES_AND_SETS = 0,
            OBJECT_NEVER_RISES = 1,
            OBJECT_CIRCUMPOLAR = 2
        }
        private readonly SiderialTime lst = new SiderialTime();
        private readonly Calendar cal = new Calendar();
        private readonly Calculatiions calc = new Calculatiions();
        private bool _RisesAndSets;
        private bool _Circumpolar;
        private bool _NeverRises;
        double _RiseLST;
        double _RiseGST;
        double _RiseUT;
        double _RiseLCT;
        double _RiseAzimuth;
        double _SetLST;
        double _SetGST;
        double _SetUT;
        double _SetLCT;
        double _SetAzimuth;
        double _TransitLCT;
        const double PI2 = 2 * Math.PI;
        public bool RisesAndSets
        {
            get
            {
                return _RisesAndSets;
            }
        }
        public bool Circumpolar
        {
            get
            {
                return _Circumpolar;
            }
        }
        public bool NeverRises
        {
            get
            {
                return _NeverRises;
            }
        }
        public double RiseLST
        {
            get
            {
                return _RiseLST;
            }
        }
        public double RiseGST
        {
            get
            {
                return _RiseGST;
            }
        }
        public double RiseUT
        {
            get
            {
                return _RiseUT;
            }
        }
        public double RiseLCT
        {
            get
            {
                return _RiseLCT;
            }
        }
        public double RiseAzimuth
        {
            get
            {
                return _RiseAzimuth;
            }
        }
        public double SetLST
        {
            get
            {
                return _SetLST;
            }
        }
        public double SetGST
        {
            get
            {
                return _SetGST;
            }
        }
        public double SetUT
        {
            get
            {
                return _SetUT;
            }
        }
        public double SetLCT
        {
            get
            {
                return _SetLCT;
            }
        }
        public double SetAzimuth
        {
            get
            {
                return _SetAzimuth;
            }
        }
        public double TransitLCT
        {
            get
            {
                return _TransitLCT;
            }
        }

        /// <summary>
        /// Sets every time and azimuth to 0 and all three flags to false. For circumpolar and
        /// never-rising objects those zeros remain.
        /// </summary>
        public void Initialize()
        {
            _RisesAndSets = false;
            _Circumpolar = false;
            _NeverRises = false;
            _RiseLST = 0;
            _RiseGST = 0;
            _RiseUT = 0;
            _RiseLCT = 0;
            _RiseAzimuth = 0;
            _SetLST = 0;
            _SetGST = 0;
            _SetUT = 0;
            _SetLCT = 0;
            _SetAzimuth = 0;
            _TransitLCT = 0;
        }

        /// <summary>
        /// pRA is in hours, while pDec and both coordinates are in degrees. The default
        /// displacement of 0.56666° (about 34′) puts rise and set at altitude −0.567° instead of 0.
        /// </summary>
        public void CalcObjectRiseSetTimes(double pLongitudeDegs, double pLatitudeDegs,
      int pDS, double pTZ, DateTime pLocalDate,
    double pRA, double pDec, double pAtmosDisplacementDegs = 0.56666)  // + to add to lat, - to subtract from Lat
        {
            ObjectRiseSetResult Result;
            // Cleared first so that exactly one of the three flags is true after the call.
            Initialize();
            double Latitude = calc.DegreesToRads(pLatitudeDegs);
            double Longitude = calc.DegreesToRads(pLongitudeDegs);
            // Degrees to radians, times 15, so an RA of 6 h becomes 90° in radians.
            double RA = calc.DegreesToRads(pRA) * 15;
            double Dec = calc.DegreesToRads(pDec);
            double AtmosphericDisplacement = calc.DegreesToRads(pAtmosDisplacementDegs);
            double RiseLST = 0;
            double RiseAzimuth = 0;
            double SetLST = 0;
            double SetAzimuth = 0;

            Result = CalcRiseSetLSTAzimuth(Latitude, Dec, RA, AtmosphericDisplacement, ref RiseLST, ref RiseAzimuth, ref SetLST, ref SetAzimuth);
            if (Result == ObjectRiseSetResult.OBJECT_CIRCUMPOLAR)
            {
                _Circumpolar = true;
            }
            else if (Result == ObjectRiseSetResult.OBJECT_NEVER_RISES)
            {
                _NeverRises = true;
            }
            else
            {
                _RisesAndSets = true;
                _RiseLST = RiseLST;
                _RiseAzimuth = calc.RadsToDegrees(RiseAzimuth);
                CalcTimesFromLST(pLocalDate, pLongitudeDegs, pDS, pTZ, RiseLST, ref _RiseGST, ref _RiseUT, ref _RiseLCT);
                _SetLST = SetLST;
                _SetAzimuth = calc.RadsToDegrees(SetAzimuth);
                CalcTimesFromLST(pLocalDate, pLongitudeDegs, pDS, pTZ, SetLST, ref _SetGST, ref _SetUT, ref _SetLCT);

                double MidnightUT = default, MidnightGST = default, MidnightLST = default;
                // LST at local midnight of pLocalDate. Only MidnightLST is used below.
                lst.ConvertLocalTimeToLST(pDS, pTZ, pLongitudeDegs, pLocalDate.Day, pLocalDate.Month, pLocalDate.Year, 0, ref MidnightUT, ref MidnightGST, ref MidnightLST); // get UT at 00:00
                // Sidereal hours from local midnight until LST equals RA are wrapped to 0..24 and
                // then divided by 1.0027378… sidereal hours per solar hour to give clock hours.
                // Example: RA 6 h with midnight LST 20 h gives −14 + 24 = 10 sidereal hours, or
                // 10 / 1.00274 ≈ 9.97 h.
                _TransitLCT = (pRA - MidnightLST + 24) % 24 / 1.0027378119113546;
                AdjustToRange0toN(ref _TransitLCT, 24);
            }
        }

        /// <summary>
        /// Calculate the Rise and Set LST
        /// </summary>
        /// <param name="pLatitudeRads">latitude of the observation postion</param>
        /// <param name="pDecRads">Declination of the object</param>
        /// <param name="pRARads">Right ascension of the object</param>
        /// <param name="pRiseLST">out: rise time in LST</param>
        /// <param name="pSetLST">out: set time in LST</param>
        /// <returns>rises or sets or circumstellar (does not rise or set)</returns>
        /// <remarks>Result is limited by the declination of the object, it must be between -90 and +90 Deg</remarks>
        private ObjectRiseSetResult CalcRiseSetLSTAzimuth(
            double pLatitudeRads, double pDecRads, double pRARads, double pAtmosDisplacementRads,
            ref double pRiseLST, ref double pRiseAzimuth, ref double pSetLST, ref double pSetAzimuth)
        {

            ObjectRiseSetResult returnResult;
            // Hour angle at which the altitude equals minus the displacement: cos H = −(sin d +
            // sin φ sin δ)/(cos φ cos δ).
            double cosHA = -(Math.Sin(pAtmosDisplacementRads) + Math.Sin(pLatitudeRads) * Math.Sin(pDecRads)) / (Math.Cos(pLatitudeRads) * Math.Cos(pDecRads));

            // Below −1 the object never sinks that low and stays up all day. Above 1 it never
            // climbs that high.
            if (cosHA < -1)
            {
                returnResult = ObjectRiseSetResult.OBJECT_CIRCUMPOLAR;
            }
            else if (cosHA > 1)
            {
                returnResult = ObjectRiseSetResult.OBJECT_NEVER_RISES;
            }
            else
            {
                returnResult = ObjectRiseSetResult.OBJECT_RISES_AND_SETS;

                // Azimuth at that same altitude. Acos gives 0..π, which is taken as the rising
                // side.
                double cosAz = (Math.Sin(pDecRads) + Math.Sin(pAtmosDisplacementRads) * Math.Sin(pLatitudeRads)) / (Math.Cos(pAtmosDisplacementRads) * Math.Cos(pLatitudeRads));

                double RiseSetHA = Math.Acos(cosHA);
                pRiseAzimuth = Math.Acos(cosAz);

                double HaHr;
                double RaHr;

                HaHr = calc.RadsToDegrees(RiseSetHA) / 15;
                RaHr = (calc.RadsToDegrees(pRARads) / 15);
                // Adding 24 keeps RA − HA from going negative before wrapping. For example, RA 6 h
                // with HA 5 h gives rise 25 → 1 h and set 11 h.
                pRiseLST = 24 + RaHr - HaHr;
                pSetLST = RaHr + HaHr;

                // The setting azimuth mirrors the rising one about the meridian, so rising at 70°
                // means setting at 290°.
                pSetAzimuth = PI2 - pRiseAzimuth;

                AdjustToRange0toN(ref pRiseLST, 24);
                AdjustToRange0toN(ref pRiseAzimuth, PI2);
                AdjustToRange0toN(ref pSetLST, 24);
                AdjustToRange0toN(ref pSetAzimuth, PI2);
            }

            return returnResult;
        }

    /// <summary>
    /// Calculate the GST, UT and LCT times
    /// </summary>
    /// <param name="pDate">Observation Date</param>
    /// <param name="pLongDegrees">Longitude of the observing location</param>
    /// <param name="pDS">Daylight saving offset in hours</param>
    /// <param name="pTZ">Time zone offset in hours</param>
    /// <param name="pLST">Local Siderial Time in decimal hours</param>
    /// <param name="pGST">Out: Greenwich Siderial Time in decimal hours</param>
    /// <param name="pUT">Out: Universal time in decimal hours</param>
    /// <param name="pLCT">Out: Local Clock time in decimal hours</param>        
    private void CalcTimesFromLST(DateTime pDate, double pLongDegrees, double pDS, double pTZ, double pLST, ref double pGST, ref double pUT, ref double pLCT)
        {
            // The Julian date is lowered to the greatest value ending in .5 that does not exceed
            // it, before the GST formula uses it.
            double Julian;
            double T, t0;

            // Greenwich Siderial Time in hours
            Julian = Math.Floor(cal.JulianIAUDate(pDate.Day, pDate.Month, pDate.Year) - 0.5) + 0.5;
            // T is Julian centuries and is zero when the adjusted value is 36525.
            T = Julian / 36525 - 1.0;
            t0 = T * (0.0513366 + T * (0.00002586222 - T * 0.000000001722));
            // 2400·(yr−2000)/100 equals 24·(yr−2000) hours, a whole number of days. Removing it
            // leaves GST unchanged modulo 24 while keeping t0 small. Together with 0.0513366·T the
            // rate comes to 2400.0513366 h per century.
            t0 = 6.697374558 + 2400 * (T - (pDate.Year - 2000.0) / 100) + t0;
            AdjustToRange0toN(ref t0, 24);

            // UT at 00:00 in hours
            T = t0 - (pDS + pTZ) * 1.002737908;
            // T now holds GST at local clock midnight, that is UT −(DS+TZ) scaled by 1.002737908
            // to sidereal hours. It is no longer a century count.
            AdjustToRange0toN(ref T, 24);

            // GST = LST − longitude/15, so LST 4 h at −90° gives 10 h.
            pGST = pLST - pLongDegrees / 15;
            AdjustToRange0toN(ref pGST, 24);
            double GST2 = pGST;
            // Adding 24 keeps the sidereal interval since local midnight positive.
            if (pGST < T)
                GST2 = GST2 + 24;

            // 0.9972695677 solar hours per sidereal hour, so the result is clock hours after local
            // midnight.
            pLCT = (GST2 - T) * (0.9972695677); // convert sidetime to mean time

            AdjustToRange0toN(ref pLCT, 24);

            // UT follows from clock time by removing both offsets.
            pUT = pLCT - pDS - pTZ;
            AdjustToRange0toN(ref pUT, 24);
        }

        /// <summary>
        /// Range check, adds to the variable to force the value to be less than N
        /// </summary>
        /// <param name="pNbr">Number that you want to adjust to a Range, reference so no return value needed</param>
        /// <param name="pN">Value of the number N that you want to set as the upper range of the check</param>
        /// <remarks>
        /// "Direct parameter pNbr is passed by reference so that the results can be stored in the original variable  e.g. RangeCheck(myvariable, 24)
        /// will store the adjusted result in the variable myvariable, with a range of 0 to 24". no return value needed
        /// </remarks>
        private void AdjustToRange0toN(ref double pNbr, double pN)
        {
            // Works by repeated steps of pN, so pN must be positive. The result lies in 0..pN
            // inclusive; with pN = 24, −30 becomes 18 and 50 becomes 2.
            while (pNbr < 0)
            {
                pNbr += pN;
            }

            while (pNbr > pN)
            {
                pNbr -= pN;
            }
        }
    }
}

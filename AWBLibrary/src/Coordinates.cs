/*
 * Converts altitude and azimuth in degrees, at a given latitude and local sidereal time, into
 * right ascension in hours and declination in degrees. Declination comes from the cosine rule and
 * the hour angle from Atan2.
 */
using System;

namespace AWBLibrary
{
    public class Coordinates
    {
        public void AltAzToRaDec(double pAltitude, double pAzimuth, double pLatitude, double pLST, ref double pRA,
            ref double pDec)
        {
            double hourAngle;
            // Azimuth here is counted from north: Az 0 on the horizon gives Dec = 90° - latitude,
            // and Az 90 makes the hour angle negative, i.e. east of the meridian.
            double d1 = Math.Asin(Math.Sin(pAltitude * GlobalConst.DEGSTORADS) *
                                  Math.Sin(pLatitude * GlobalConst.DEGSTORADS) +
                                  Math.Cos(pAltitude * GlobalConst.DEGSTORADS) *
                                  Math.Cos(pLatitude * GlobalConst.DEGSTORADS) *
                                  Math.Cos(pAzimuth * GlobalConst.DEGSTORADS));
            //calculated by cosine rule
            pDec = d1 * GlobalConst.RADSTODEGS;
            //using sine rule
            hourAngle = Math.Atan2(-Math.Sin(pAzimuth * GlobalConst.DEGSTORADS) *
                                   Math.Cos(pAltitude * GlobalConst.DEGSTORADS) /
                                   Math.Cos(pDec * GlobalConst.DEGSTORADS),
                (Math.Sin(pAltitude * GlobalConst.DEGSTORADS) - Math.Sin(pDec * GlobalConst.DEGSTORADS) *
                    Math.Sin(pLatitude * GlobalConst.DEGSTORADS)) /
                (Math.Cos(pDec * GlobalConst.DEGSTORADS) * Math.Cos(pLatitude * GlobalConst.DEGSTORADS))) *
                        GlobalConst.RADSTODEGS;

            // Atan2 gives degrees in -180..180, so dividing by 15 gives hours in -12..12. When
            // pLST is within 0..24, the single wrap steps below bring LST - HA into 0..24; e.g.
            // LST 2 h and HA 3 h give -1, then 23 h.
            hourAngle /= 15;
            pRA = pLST - hourAngle % 360;
            if (pRA >= 24)
            {
                pRA = pRA - 24;
            }

            if (pRA < 0)
            {
                pRA = 24 - Math.Abs(pRA);
            }
        }
    }
}

using System;

namespace AWBLibrary
{
    public class Calendar
    {
        public double UtToLocal(double pUT, int pTZ, int pDS)
        {
            // Wraps only once, so the sum must lie between -24 and 48.
            double UtToLocalRet = pUT + pTZ + pDS;

            if (UtToLocalRet < 0)
                UtToLocalRet = 24 - Math.Abs(UtToLocalRet);
            else if (UtToLocalRet >= 24)
                UtToLocalRet -= 24;

            return UtToLocalRet;
        }

        public double JulianIAUDate(double pDay, int pMonth, int pYear)
        {
            // January and February are counted as months 13 and 14 of the previous year, so the
            // leap day falls at the end of the counted year.
            if (pMonth <= 2)
            {
                pYear -= 1;
                pMonth += 12;
            }

            var a = Math.Floor((double)pYear / 100);
            // The Gregorian correction applies from 15 October 1582; earlier dates stay on the
            // Julian calendar, as JulianToCalendarDate reads them.
            var b = pYear * 10000 + pMonth * 100 + pDay >= 15821015 ? 2 - a + Math.Floor(a / 4) : 0;
            return Math.Floor(365.25 * (pYear + 4716)) + Math.Floor(30.6001 * (pMonth + 1)) +
                   pDay + b - 1524.5 - GlobalConst.JDLONGSHORTDIFF;
        }

        public void JulianToCalendarDate(double pJulianDate, ref int pYr, ref int pMn, ref double pDy)
        {
            // Takes a short day number as produced by JulianIAUDate, not a full Julian date.
            pJulianDate += GlobalConst.JDLONGSHORTDIFF; // convert from 100,000 yr format
            int jd = (int)Math.Round(Math.Floor(pJulianDate));
            double JJ = pJulianDate - jd;
            int jgreg = 2299161; //15 October 1582 

            double ja;
            if (jd >= jgreg)
            {
                double temp1 = Math.Floor(((jd - 1867216) - 0.25) / 36524.25);
                ja = jd + 1 + temp1 - Math.Floor(0.25 * temp1);
            }
            else
                ja = jd;
            
            // Julian days begin at noon, so the half day moves the fraction to run from midnight:
            // a fraction of 0.1667 becomes 0.6667, which is 16:00.
            // It is rounded to the nearest second here, so that a time within half a second of
            // midnight carries into the next day.
            double jj = Math.Round((JJ + 0.5) * 86400) / 86400;//decimal fraction of day JJ  = .1667, hence jj=.6667
            if (jj >= 1)
            {
                jj = jj - 1;
                ja = ja + 1;
            }

            double jb = ja + 1524;
            double temp6 = Math.Floor(6680 + ((jb - 2439870) - 122.1) / 365.25);
            double temp7 = Math.Floor(temp6 * 365.25);
            double temp8 = Math.Floor((jb - temp7) / 30.6001);

            pDy = Math.Floor(jb - temp7 - Math.Floor(temp8 * 30.6001));
            double temp13 = Math.Floor(temp8 - 1);
            double month = temp13;
            if (temp13 > 12)
            {
                month = temp13 - 12;
            }

            double year = temp6 - 4715;
            if (month > 2)
            {
                year = year - 1;
            }

            // No year zero: the result 0 becomes -1 (1 BC), and the sign is then removed, so BC
            // years come back positive.
            if (year <= 0)
            {
                year = year - 1;
            }

            int ih = (int)Math.Round(Math.Floor(jj * 24));
            int im = (int)Math.Round(Math.Floor((jj * 24 - ih) * 60));
            double s1 = ((jj * 24 - ih) * 60 - im) * 60;
            int s = (int)Math.Round(Math.Floor(s1));
            // Rounds to the nearest second; a rounded value of 60 is passed to TimeSpan, which
            // carries it into the minutes.
            if (s1 - s > 0.5)
                s = s + 1;

            // return it all out again
            if (year < 0)
            {
                year = -year;
            }

            pYr = (int)Math.Round(year);
            pMn = (int)Math.Round(month);
            TimeSpan t = new TimeSpan(ih, im, s);
            // pDy comes back as the day of the month plus the fraction of the day.
            pDy = pDy + t.TotalHours / 24.0;
        }
    }
}

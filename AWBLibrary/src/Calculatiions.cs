/*
 * Angle, time and date helpers used across the library. They convert units, split and join hour or
 * degree values, format them as strings, wrap values into 0–24, 0–360 and 0–1, and shift local
 * times to UT. LocalTimeToUT moves a date by whole days through Julian day numbers from the
 * Calendar instance, and ConvertDegreesToDMSString builds on DecimalToHMS. The string converters
 * report errors through AwbMsg and then rethrow them.
 */
using System;
using System.Globalization;

namespace AWBLibrary
{
    public class Calculatiions
    {
        /// <summary>
        /// Used only by LocalTimeToUT, to step a date back or forward by one day.
        /// </summary>
        private readonly Calendar cal = new Calendar();

        public double RadsToDegrees(double pRads)
        {
            return GlobalConst.RADSTODEGS * pRads;
        }

        public double DegreesToRads(double pDegrees)
        {
            return GlobalConst.DEGSTORADS * pDegrees;
        }

        public double FnInt(double pw)
        {
            // Truncates toward zero, e.g. -2.7 gives -2 and 2.7 gives 2.
            return Math.Sign(pw) * (int)Math.Floor(Math.Abs(pw));
        }

        public double GetFractionalAsSeconds(double pNbr)
        {
            // Keeps the sign of the input: 2.5 gives 30 and -2.5 gives -30.
            var wnum = Math.Truncate(pNbr);
            return (pNbr - wnum) * 60.0;
        }

        /// <summary>
        /// pTimeLocal must hold the hour in characters 0–1 and the minutes in characters 3–4, as in
        /// "02:30", and Ptz is whole hours. When the shifted hour leaves 0..24, the date is stepped
        /// through a Julian day number so the month and year roll over. Example: 02:30 with Ptz 5
        /// gives hour -3, wrapped to 21 on the previous day, and pUTDay becomes that day plus
        /// 21.5/24 ≈ 0.896.
        /// </summary>
        public void LocalTimeToUT(DateTime pDateLocal, string pTimeLocal, int Ptz, ref double pUT24Hr,
            ref int pUTMin, ref int pUTMonth, ref double pUTDay, ref int pUTYear)
        {
            double dayNumber = 0;

            pUTMonth = pDateLocal.Month;
            pUTDay = pDateLocal.Day;
            pUTYear = pDateLocal.Year;
            pUT24Hr = Convert.ToDouble(pTimeLocal.Substring(0, 2));
            pUTMin = Convert.ToInt16(pTimeLocal.Substring(3, 2));
            if (Ptz > 0)
            {
                pUT24Hr = pUT24Hr - Ptz;
                if (pUT24Hr < 0)
                {
                    pUT24Hr = pUT24Hr + 24;
                    dayNumber = cal.JulianIAUDate(pUTDay, pUTMonth, pUTYear);
                    dayNumber = dayNumber - 1;
                    cal.JulianToCalendarDate(dayNumber, ref pUTYear, ref pUTMonth, ref pUTDay);
                }
            }

            if (Ptz < 0)
            {
                pUT24Hr = pUT24Hr + Math.Abs(Ptz);
                if (pUT24Hr >= 24)
                {
                    pUT24Hr = pUT24Hr - 24;
                    dayNumber = cal.JulianIAUDate(pUTDay, pUTMonth, pUTYear);
                    dayNumber = dayNumber + 1;
                    cal.JulianToCalendarDate(dayNumber, ref pUTYear, ref pUTMonth, ref pUTDay);
                }
            }

            // The time is folded into pUTDay as a day fraction, while pUT24Hr and pUTMin still
            // hold it separately.
            pUTDay = pUTDay + (pUT24Hr + pUTMin / 60.0) / 24.0;
        }

        public void DecimalToHMS(double pDec, ref int pHr, ref int pMin, ref double pSec)
        {
            // Works on the magnitude and puts the sign back on the hour only. For inputs between
            // -1 and 0 the hour is 0 and carries no sign, so callers take the sign from the input,
            // as ConvertDegreesToDMSString does.
            var dec = Math.Abs(pDec);
            var sign = Math.Sign(pDec);
            var deg = Math.Floor(dec);
            var min = Math.Floor((dec - deg) * 60);
            var sec = (dec - deg - min / 60) * 3600;
            // Seconds are rounded to hundredths before the carries. For example, 1.9999999 gives
            // 59.9996 s, which rounds to 60.00, carries into 60 min and then gives 2 h 0 m 0 s.
            sec = Math.Round(sec * 100.0) / 100.0;
            if (sec >= 60.0)
            {
                sec = 0.0;
                min++;
            }

            if (min == 60.0)
            {
                min = 0.0;
                deg++;
            }

            pHr = (int)Math.Round(deg * sign);
            pMin = (int)Math.Round(min);
            pSec = sec;
        }

        public double HmsToDecimal(int pHr, int pMin, double pSec)
        {
            int sign;
            // Any negative part makes the whole value negative, so -1 h 30 m gives -1.5 and 0 h
            // -30 m gives -0.5.
            if (pHr < 0 || pMin < 0 || pSec < 0)
                sign = -1;
            else
                sign = 1;
            return ((Math.Abs(pSec) / 60.0 + Math.Abs(pMin)) / 60.0 + Math.Abs(pHr)) * sign;
        }

        public string ConvertHourAngleToHMSString(double pHA)
        {
            double secs;

            // There are 240 seconds of time per degree, so pHA is in degrees: 15.0 gives 3600 s,
            // printed as "01h 00m 00s". Because seconds are rounded to whole values, Milliseconds
            // below is always zero.
            secs = Math.Abs(pHA) * 240;
            string sign = pHA >= 0.0 ? "" : "-";
            // Rounded to whole seconds first, so that 59.5 s or more carries into the minutes.
            TimeSpan t = TimeSpan.FromSeconds(Math.Round(secs, MidpointRounding.AwayFromZero));
            return sign +
                   t.Hours.ToString("0#", CultureInfo.InvariantCulture) + "h " +
                   t.Minutes.ToString("0#", CultureInfo.InvariantCulture) + "m " +
                   (t.Seconds + t.Milliseconds / 1000.0).ToString("0#",
                       CultureInfo.InvariantCulture) + "s";
        }

        public string ConvertDegreesToDMSString(double pDegs)
        {
            try
            {
                string sign = "";
                int hrs = 0, min = 0;
                double sec = 0;

                DecimalToHMS(pDegs, ref hrs, ref min, ref sec);

                // The sign comes from pDegs because DecimalToHMS leaves the hours at 0 for inputs
                // such as -0.5, which prints as -0º 30' 00". The seconds are cut rather than
                // rounded, so 12.99 prints as 12.
                if (pDegs >= 0.0)
                    sign = "+";
                else
                    sign = "-";

                return sign + Math.Abs(hrs) + "º " + Math.Abs(min).ToString("00") + "' " +
                       Math.Abs((int)sec).ToString("00") + "\"";
            }
            catch (Exception ex)
            {
                AwbMsg.MsgFatal(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
                // The error is shown and the exception still reaches the caller.
                throw;
            }
        }

        public string ConvertSecomdsTHMSString(double pSeconds)
        {
            try
            {
                string sign = "";
                if (pSeconds >= 0.0)
                    sign = "";
                else
                {
                    sign = "-";
                    pSeconds = -pSeconds;
                }


                // TimeSpan.Hours drops whole days. For example, -3725 gives "-01:02:05".
                TimeSpan t = TimeSpan.FromSeconds(pSeconds);
                return sign + t.Hours.ToString("0#", CultureInfo.InvariantCulture) + ":" +
                       t.Minutes.ToString("0#", CultureInfo.InvariantCulture) + ":" +
                       t.Seconds.ToString("0#", CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                AwbMsg.MsgFatal(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw;
            }
        }

        public double TimeToFractionOfDay(string pTime)
        {
            /* Converts a HH:MM or HH:MM:SS or -HH:MM string into a fractional day
            */
            if (pTime == null) throw new ArgumentNullException(nameof(pTime));
            const double SecondsInDay = 86400;
            bool isNegative = false;
            string tempTime = pTime.Trim();
            //Check to see if pTime starts with a -, remove it if it does and make the result negative
            if (pTime.Substring(0, 1) == "-")
            {
                tempTime = tempTime.Substring(1);
                isNegative = true;
            }

            //Check to see if ptTime only has H:MM or H:MM:SS, If it does it prepends a 0
            if (tempTime.Substring(1, 1) == ":")
            {
                tempTime = "0" + tempTime;
            }

            //Check to see if pTime only has HH:MM if true add :00 to the str
            if (tempTime.Length == 5)
            {
                tempTime += ":00";
            }

            // Example: "-1:30" loses its sign, gains a leading zero to become "01:30" and then
            // ":00", parses to 5400 s and returns -0.0625. ParseExact with "HH" throws
            // FormatException for anything it cannot read, including hours above 23.
            DateTime dt = DateTime.ParseExact(tempTime, "HH:mm:ss", CultureInfo.InvariantCulture);
            double totalTime = (dt.Hour * 3600 + dt.Minute * 60 + dt.Second) / SecondsInDay;
            if (isNegative)
                totalTime = -totalTime;

            return totalTime;
        }

        public bool IsAngleBetween(int pAngle, int pAngleBetween1, int pAngleBetween2)
        {
            // Make sure angle bwetween pAngleBetween1 and pAngleBetween2
            pAngle = (360 + pAngle % 360) % 360;
            // The double modulo brings pAngle into 0..359, negatives included. The bounds get
            // 3,600,000 added first, which covers any bound down to that negative value. When the
            // first bound is larger, the range wraps through 0, so 350 to 10 contains 5 because 5
            // <= 10. Equal bounds fall to the wrapped test, which holds for every angle.
            pAngleBetween1 = (360 * 10000 + pAngleBetween1) % 360;
            pAngleBetween2 = (360 * 10000 + pAngleBetween2) % 360;
            if (pAngleBetween1 < pAngleBetween2)
            {
                return pAngleBetween1 <= pAngle && pAngle <= pAngleBetween2;
            }

            return pAngleBetween1 <= pAngle || pAngle <= pAngleBetween2;
        }

        public void Normalise0to24withDay(ref double pHr, ref double pNextPrevousDayIndicator)
        {
            // Make sure time between 0 and 24hrs. If to the next day then pNextDayIndicator = 1, previous day then pNextDayIndicator = -1
            //   Returns pNextPrevousDayIndicator: 0 means same day, -1 day before pDte and 1 means day after pDte
            pNextPrevousDayIndicator = 0.0;
            // The indicator records only the direction, never how many days were crossed, so -30
            // becomes 18 with -1. Exactly 24.0 is left unchanged with 0.
            while (pHr < 0.0)
            {
                pHr = pHr + 24.0;
                pNextPrevousDayIndicator = -1.0;
            }

            while (pHr > 24.0)
            {
                pHr = pHr - 24.0;
                pNextPrevousDayIndicator = 1.0;
            }
        }

        public double Normalise0to24(double pVal)
        {
            // Results lie in 0..24 inclusive; 24.0 and 0.0 both stay as they are.
            while (pVal > 24.0)
                pVal -= 24.0;
            while (pVal < 0.0)
                pVal += 24.0;
            return pVal;
        }

        /// <summary>
        /// Results lie in 0..360 inclusive; 360.0 is kept and not turned into 0.
        /// </summary>
        public double Normalise0to360(double pVal)
        {
            // Ensure angle is between 0 and 360
            while (pVal > 360.0)
                pVal -= 360.0;
            while (pVal < 0.0)
                pVal += 360.0;
            return pVal;
        }

        public void Normalise0to1(ref double pv)
        {
            // Normalise to between 0 and 1
            pv = pv - (int)pv;
            // The int cast truncates toward zero, so -0.25 stays -0.25 and is then lifted to 0.75,
            // while 2.75 gives 0.75.
            if (pv < 0.0)
                pv = pv + 1.0;
        }

        public DateTime LocalToUTC(DateTime pLocalDateTime, double pTZ, int pDS)
        {
            double dtAdjust;

            // pTZ is the timezone, GMT is 0, West are negative and East are positive
            // pDS is the date saving time, it in in hours and can also be a -ve number
            dtAdjust = pTZ + pDS;
            // Need the opposite sign, so we can add it to the local to keep everything Greenwhich centric
            dtAdjust = dtAdjust * -1;
            // Example: 22:00 local with pTZ -5 and pDS 1 gives an adjustment of +4 h, which is
            // 02:00 UTC the next day.
            return pLocalDateTime.AddHours(dtAdjust);
        }
    }
}

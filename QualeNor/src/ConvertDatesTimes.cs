/*
 * Static helpers that format hour angles, arcs and second counts as signed h/m/s or
 * degree-minute-second text, parse clock text into a signed fraction of a day, and turn calendar
 * dates into Julian Day numbers. The methods do not depend on each other, and the only shared
 * state is the static calc instance, which only ConvertDegreesToDMS reads. ConvertDegreesToDMS,
 * ConvertSecomdsTHMS and CalcJulian pass any exception to AwbMsg.MsgFatal with the method name and
 * then rethrow it, so callers still see the failure.
 */
using System;
using System.Reflection;
using System.Globalization;
using AWBLibrary;

namespace QualeNor
{
    public sealed class ConvertDatesTimes
    {
        /// <summary>
        /// One instance is shared by every call, and DecimalToHMS fills the three ref locals of
        /// ConvertDegreesToDMS.
        /// </summary>
        private static readonly Calculatiions calc = new();
        public static string ConvertHourAngleToHMS(double pHA)
        {
            // An hour angle in degrees becomes seconds at 240 s per degree (86400 / 360), so 15.0
            // gives 3600 s and "01h 00m 00s". Only the Hours, Minutes and Seconds parts are
            // printed, so a whole day (360 degrees) drops out of the text.
            // Rounded to whole seconds, so that 59.5 s or more carries into the minutes.
            double s = Math.Round(Math.Abs(pHA) * 240.0, MidpointRounding.AwayFromZero);
            // The sign comes from the input and the magnitude from its absolute value, so -15.0
            // gives "-01h 00m 00s".
            string sign = pHA >= 0 ? "" : "-";
            var ts = TimeSpan.FromSeconds(s);
            return $"{sign}{ts.Hours.ToString("0#", CultureInfo.InvariantCulture)}h " +
                   $"{ts.Minutes.ToString("0#", CultureInfo.InvariantCulture)}m " +
                   $"{(ts.Seconds + ts.Milliseconds / 1000.0).ToString("0#", CultureInfo.InvariantCulture)}s";
        }

        public static string ConvertDegreesToDMS(double pDegs)
        {
            try
            {
                string str = "";
                int Degs = 0;
                int Mins = 0;
                double Secs = 0;
                // Rounded to whole seconds of arc first, so that 59.5" or more carries into the
                // minutes.
                calc.DecimalToHMS(Math.Round(pDegs * 3600, MidpointRounding.AwayFromZero) / 3600, ref Degs, ref Mins, ref Secs);
                // The sign comes from pDegs itself, while each printed part uses its absolute
                // value.
                if (pDegs >= 0)
                    str = "+";
                else
                    str = "-";
                // Fix truncates the minutes toward zero; the seconds are already whole.
                return str + Math.Abs(Degs) + "º " + Microsoft.VisualBasic.Strings.Format(Math.Abs(Microsoft.VisualBasic.Conversion.Fix(Mins)), "00") + "' " + Microsoft.VisualBasic.Strings.Format(Math.Abs(Secs), "00") + "\"";
            }
            catch (Exception ex)
            {
                AwbMsg.MsgFatal(ex.Message, MethodBase.GetCurrentMethod().Name);
                throw;
            }
        }

        public static string ConvertSecomdsTHMS(double pSeconds)
        {
            try
            {
                string s;
                if (pSeconds >= 0)
                {
                    s = "";
                }
                else
                {
                    s = "-";
                    pSeconds = -pSeconds;
                }
                // Hours is the hour-of-day part, so whole days drop out and 90000 s gives
                // "01:00:00". Seconds drops any fraction, so -3725.9 gives "-01:02:05".
                TimeSpan ts = TimeSpan.FromSeconds(pSeconds);
                return s + ts.Hours.ToString("0#", CultureInfo.InvariantCulture) + ":" +
                           ts.Minutes.ToString("0#", CultureInfo.InvariantCulture) + ":" +
                           ts.Seconds.ToString("0#", CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                AwbMsg.MsgFatal(ex.Message, MethodBase.GetCurrentMethod().Name);
                throw;
            }
        }

        public static double TimeToFractionOfDay(string pTime)
        {
			if (pTime is null)
            {
                throw new ArgumentNullException(nameof(pTime));
            }
            var negate = false;
            string strTime = Microsoft.VisualBasic.Strings.Trim(pTime);
            if (Microsoft.VisualBasic.Strings.Left(strTime, 1) == "-")
            {
                strTime = Microsoft.VisualBasic.Strings.Right(strTime, strTime.Length - 1);
                negate = true;
            }
            // A one-digit hour is padded here and missing seconds are added below, so "-6:30"
            // becomes "06:30:00", which is 23400 s, or 0.2708333 of a day, returned as -0.2708333.
            // Input shorter than two characters makes Substring throw, and any other text that
            // does not fit the pattern makes ParseExact throw FormatException.
            if (strTime.Substring(1, 1) == ":")
                strTime = "0" + strTime;
            if (strTime.Length == 5)
                strTime = strTime + ":00";
            DateTime ts = DateTime.ParseExact(strTime, "HH:mm:ss", CultureInfo.InvariantCulture);
            double secs = ts.Hour * 3600 + ts.Minute * 60 + ts.Second;
            double fraction = secs / 86400.0;
            if (negate)
                return -fraction;
            return fraction;
        }

        /// <summary>
        /// Only the date fields are read, so the result is the Julian Day at 0h, and the -0.5
        /// shifts from the noon start of the Julian day. For 2000-01-01: Mc=13, Yc=1999, W=19,
        /// C=-13, S=36109 and E=428, which total 2451544.5.
        /// </summary>
        public static double CalcJulian(DateTime pdate)
        {
            try
            {
                int D;
                int M;
                int Y;
                int U;
                int Mc;
                int Yc;
                double C;
                double W;
                double S;
                double E;
                D = pdate.Day;
                M = pdate.Month;
                Y = pdate.Year;
                U = 0;
                Mc = M;
                Yc = Y;
                C = 0d;
                if (Yc < 0)
                {
                    Yc = Yc + 1;
                }
                // January and February count as months 13 and 14 of the previous year, so the leap
                // day falls at the end of the counted year.
                if (M < 3)
                {
                    Mc = M + 12;
                    Yc = Yc - 1;
                }
                // Dates before 1582-10-15 take this empty branch and keep C at 0, so they are
                // counted in the Julian calendar. Because & binds tighter than |, each & group is
                // tested as one condition.
                if (Y < 1582 | Y == 1582 & M < 10 | Y == 1582 & M == 10 & D < 15)
                {
                }
                else
                {
                    // From 1582.10.15 then apply Gregorian correction
                    W = Microsoft.VisualBasic.Conversion.Int(Yc / 100d);
                    C = 2d - W + Microsoft.VisualBasic.Conversion.Int(W / 4d);
                }
                if (Yc < 0)
                {
                    S = CalcITG(365.25d * Yc - 0.75, U) - 694025d;
                }
                else
                {
                    S = Microsoft.VisualBasic.Conversion.Int(365.25d * Yc) - 694025d;
                }
                E = Microsoft.VisualBasic.Conversion.Int(30.6001d * (Mc + 1));
                return C + S + E + D - 0.5d + 2415020.0d;
            }
            catch (Exception ex)
            {
                AwbMsg.MsgFatal(ex.Message, MethodBase.GetCurrentMethod().Name);
                throw;
            }
        }

        /// <summary>
        /// Uses the same month shift as CalcJulian, but B always applies, so dates before
        /// 1582-10-15 are treated as Gregorian, and pDay may hold a fraction of a day. For day 1.5
        /// of January 2000: A=19, B=-13, and 2452653+428+1.5-13-1524.5 = 2451545.0.
        /// </summary>
        public static double JulianDate(double pDay, int pMonth, int pYear)
        {
            if (pMonth <= 2)
            {
                pYear -= 1;
                pMonth += 12;
            }
            double A = Math.Floor(pYear / 100.0);
            double B = 2 - A + Math.Floor(A / 4.0);
            return Math.Floor(365.25 * (pYear + 4716)) + Math.Floor(30.6001 * (pMonth + 1)) + pDay + B - 1524.5;
        }

        private static double CalcITG(double pW, int pFlag0)
        {
            return Microsoft.VisualBasic.Conversion.Int(pW) + pFlag0 * Math.Sign(pW) * Microsoft.VisualBasic.Conversion.Int((Math.Sign(pW) - 1) / 2d) * Math.Sign(pW - Microsoft.VisualBasic.Conversion.Int(pW));
        }
    }
}

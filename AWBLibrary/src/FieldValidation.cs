// FieldValidation.cs
// Field validation methods. Validation methods are compatible with Windows usage
// :Contains methods for validating data entry fields and allowing
//     data field validation to be centralised (e.g. valid date will work for english locale with mm-dd-yyyy AND 
//     other mm/dd/yyyy).
// :Methods:
//    UtlInitCap
//    UtlAlphaOnly
//    UtlAlphaNumOnly
//    UtlNumericOnly
//    UtlRealOnly
//    UtlValidateReal
//    UtlValidDate
//    UtlValidTime
//    UtlGetTodayShortDate     - UTILITY, - Get system date.
//    UtlGetTodayShortTime     - UTILITY, - Get system time.
//    UtlIsDigit
//    UtlChangeCursor          - UTILITY, - Changes the cursor based on boolean value.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace AWBLibrary
{
    public sealed class FieldValidation
    {
        /// <summary>
        /// Inclusive year limits used by UtlValidDate and its messages.
        /// </summary>
        private const Int16 MIN_DATE = 1900;
        private const Int16 MAX_DATE = 2100;

        /// <summary>
        /// Arguments for UtlChangeCursor.
        /// </summary>
        public const Int16 Working = 0;
        public const Int16 Normal = 1;

        /// <summary>
        /// Lower-casing first lets all-capital words be title-cased in the current thread culture,
        /// so "NEW YORK" becomes "New York". A null pstr throws.
        /// </summary>
        public static string UtlInitCap(string pstr)
        {
            var TI = Thread.CurrentThread.CurrentCulture.TextInfo;
            return TI.ToTitleCase(pstr.ToLower());
        }

        /// <summary>
        /// Key filter that returns the key code to accept a key, or 0 with a beep to reject it. It
        /// accepts A–Z (65–90), a–z (97–122), space, backspace and tab, and rejects codes 91–96
        /// between the two letter ranges.
        /// </summary>
        public static Int16 UtlAlphaOnly(Int16 pKeyAscii)
        {
            Int16 UtlAlphaOnlyRet = 0;
            Char vbTab = '\t';

            if (pKeyAscii < 65 | pKeyAscii > 122 | pKeyAscii >= 91 & pKeyAscii <= 96)
            {
                if ((pKeyAscii != 32) & (pKeyAscii != 8) & (pKeyAscii != vbTab))
                {
                    UtlAlphaOnlyRet = 0;
                    Console.Beep();
                }
                else
                {
                    UtlAlphaOnlyRet = pKeyAscii;
                }
            }
            else
            {
                UtlAlphaOnlyRet = pKeyAscii;
            }

            return UtlAlphaOnlyRet;
        }

        /// <summary>
        /// Same filter as UtlAlphaOnly plus the digits 48–57. The punctuation codes 58–64 between
        /// the digits and the capitals are rejected.
        /// </summary>
        public static Int16 UtlAlphaNumOnly(Int16 pKeyAscii)
        {
            Int16 UtlAlphaNumOnlyRet = 0;
            Char vbTab = '\t';

            if (pKeyAscii < 48 | pKeyAscii > 122 | pKeyAscii >= 91 & pKeyAscii <= 96 | pKeyAscii >= 58 & pKeyAscii <= 64)
            {
                if ((pKeyAscii != 32) & (pKeyAscii != 8) & (pKeyAscii != vbTab))
                {
                    UtlAlphaNumOnlyRet = 0;
                    Console.Beep();
                }
                else
                {
                    UtlAlphaNumOnlyRet = pKeyAscii;
                }
            }
            else
            {
                UtlAlphaNumOnlyRet = pKeyAscii;
            }

            return UtlAlphaNumOnlyRet;
        }

        /// <summary>
        /// With pSign, "+" (43) and "-" (45) are accepted before any other check. Otherwise only
        /// digits, backspace and tab pass; space is rejected here, unlike in the alphabetic
        /// filters.
        /// </summary>
        public static Int16 UtlNumericOnly(Int16 pKeyAscii, bool pSign = false)
        {
            Int16 UtlNumericOnlyRet = 0;
            Char vbTab = '\t';

            if (pSign == true)
                if (pKeyAscii == 43 || pKeyAscii == 45)
                {
                    UtlNumericOnlyRet = pKeyAscii;
                    return UtlNumericOnlyRet;
                }

            if (pKeyAscii < 48 | pKeyAscii > 57)
            {
                if ((pKeyAscii != 8) & (pKeyAscii != vbTab))
                {
                    UtlNumericOnlyRet = 0;
                    Console.Beep();
                }
                else
                {
                    UtlNumericOnlyRet = pKeyAscii;
                }
            }
            else
            {
                UtlNumericOnlyRet = pKeyAscii;
            }

            return UtlNumericOnlyRet;
        }

        /// <summary>
        /// Like UtlNumericOnly, but it also accepts "." (46) and "," (44) so either decimal
        /// separator can be typed. How many separators appear, and where, is left to a whole-string
        /// check such as UtlValidateReal.
        /// </summary>
        public static Int16 UtlRealOnly(Int16 pKeyAscii, bool pSign = false)
        {
            Int16 UtlRealOnlyRet = 0;

            if (pSign == true)
            {
                if (pKeyAscii == 43 || pKeyAscii == 45)
                {
                    UtlRealOnlyRet = pKeyAscii;
                    return UtlRealOnlyRet;
                }
            }

            if (pKeyAscii < 48 || pKeyAscii > 57)
            {
                if (pKeyAscii != 8 && pKeyAscii != 46 && pKeyAscii != 44 && pKeyAscii != 9)
                {
                    UtlRealOnlyRet = 0;
                    Console.Beep();
                }
                else
                {
                    UtlRealOnlyRet = pKeyAscii;
                }
            }
            else
            {
                UtlRealOnlyRet = pKeyAscii;
            }

            return UtlRealOnlyRet;
        }

        public static bool UtlValidateReal(string pValue)
        {
            try
            {
                double v;
                v = Convert.ToDouble(pValue);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool UtlValidDate(string pstrVal, ref DateTime Pdate, ref int Pday, ref int pMonth,
            ref int pYear, ref string pErrStr)
        {
            // This text is replaced on every failing path; on success pErrStr keeps it.
            pErrStr = "Inavlid date - check format and check that year is between " +
                      MIN_DATE.ToString(CultureInfo.InvariantCulture) + "  " +
                      MAX_DATE.ToString(CultureInfo.InvariantCulture);

            try
            {
                // TryParse uses the current culture, so "01/02/2000" is read month first or day
                // first depending on that culture. Pday, pMonth and pYear are set only when
                // parsing succeeds.
                if (!DateTime.TryParse(pstrVal, out Pdate))
                {
                    pErrStr = "Inavlid date format";
                    return false;
                }

                Pday = Pdate.Day;
                pMonth = Pdate.Month;
                pYear = Pdate.Year;

                // Both limits are inclusive, so 1900 and 2100 pass and 2101 fails.
                if (pYear < MIN_DATE || pYear > MAX_DATE)
                {
                    pErrStr = "Date must be between years " + MIN_DATE.ToString(CultureInfo.InvariantCulture) +
                              " " + MAX_DATE.ToString(CultureInfo.InvariantCulture);
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                pErrStr = "Date must be between years " + MIN_DATE.ToString(CultureInfo.InvariantCulture) +
                          " " + MAX_DATE.ToString(CultureInfo.InvariantCulture);
                return false;
            }
        }

        /// <summary>
        /// Same steps as UtlValidDate, with year limits supplied by the caller; both are inclusive.
        /// </summary>
        public static bool UtlValidDateRange(string pstrVal, int pMinYear, int pMaxYear, ref DateTime Pdate,
            ref int Pday, ref int pMonth, ref int pYear, ref string pErrStr)
        {
            pErrStr = "Inavlid date - check format and check that year is between " +
                      pMinYear.ToString(CultureInfo.InvariantCulture) + "  " +
                      pMaxYear.ToString(CultureInfo.InvariantCulture);

            try
            {
                if (!DateTime.TryParse(pstrVal, out Pdate))
                {
                    pErrStr = "Inavlid date format";
                    return false;
                }

                Pday = Pdate.Day;
                pMonth = Pdate.Month;
                pYear = Pdate.Year;

                if (pYear < pMinYear | pYear > pMaxYear)
                {
                    pErrStr = "Date must be between years " + pMinYear.ToString(CultureInfo.InvariantCulture) + " " +
                              pMaxYear.ToString(CultureInfo.InvariantCulture);
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                pErrStr = "Invalid date, date must be valid and between years " +
                          pMinYear.ToString(CultureInfo.InvariantCulture) + " " +
                          pMaxYear.ToString(CultureInfo.InvariantCulture);
                return false;
            }
        }

        /// <summary>
        /// Accepts digits and "-" in any order, so "-12" and "1-2" pass while "1.5" and " 12" fail.
        /// Null or empty gives false.
        /// </summary>
        public static bool UtlIsNumber(string pNumber)
        {
            if (string.IsNullOrEmpty(pNumber))
                return false;
            var regex = new Regex("[^0-9-]");
            return !regex.IsMatch(pNumber);
        }

        public static bool UtlValidTime(string pstrVal, ref int pHr, ref int pMin)
        {
            try
            {
                DateTime t;
                // A fixed date is put in front so that only the time part has to parse. Seconds,
                // if given, are accepted but dropped.
                if (!DateTime.TryParse("1/1/2000 " + pstrVal, out t))
                {
                    return false;
                }

                pHr = t.Hour;
                pMin = t.Minute;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool UtlIsDigit(string pchr)
        {
            // Null is mapped to an empty string and so gives false. Only a string holding exactly
            // one digit gives true.
            switch (pchr ?? "")
            {
                case "0":
                case "1":
                case "2":
                case "3":
                case "4":
                case "5":
                case "6":
                case "7":
                case "8":
                case "9":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Formatted with the current culture's short date pattern.
        /// </summary>
        public static string UtlGetTodayShortDate()
        {
            return DateTime.Today.ToShortDateString();
        }

        public static string UtlGetTodayShortTime()
        {
            return DateTime.Now.ToShortTimeString();
        }

        public static void UtlChangeCursor(Int16 pType)
        {
            // Any value other than Working, unknown ones included, restores the default cursor.
            switch (pType)
            {
                case Working:
                    Cursor.Current = Cursors.WaitCursor;
                    break;
                case Normal:
                    Cursor.Current = Cursors.Default;
                    break;
                default:
                    Cursor.Current = Cursors.Default;
                    break;
            }
        }

        public static bool ValNbrRange(string pStr, double pLow, double pHigh, double pVal)
        {
            // Both bounds are inclusive. On failure a message titled "Validation" is shown, with
            // pLow and pHigh printed in the current culture.
            if (pVal < pLow | pVal > pHigh)
            {
                AwbMsg.MsgOK(pStr + " must be between " + pLow + " and " + pHigh, "Validation");
                return false;
            }

            return true;
        }
    }
}

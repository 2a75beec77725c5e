/*
 * Tests FieldValidation. Key filters return the key code when it is allowed and 0 when it is not.
 * Dates are checked against a year range, with exact error texts. The tests also cover 12-hour
 * time parsing, number, real and single-digit checks, and title case. ValNbrRange is tested only
 * on its passing branch.
 */
using System;
using AWBLibrary;
using Xunit;

namespace Astronomy.Tests
{
    public class FieldValidationTests
    {
        [Fact]
        public void FieldValidation_KeysDatesTimesNumbersAndTitleCase()
        {
            DateTime date = default;
            int day = 0, month = 0, year = 0, hr = 0, min = 0;
            string err = "";

            // Key codes go in and come out as short.
            Assert.Equal(0, FieldValidation.UtlAlphaOnly((short)'1'));
            Assert.Equal((short)'a', FieldValidation.UtlAlphaOnly((short)'a'));
            // The second argument lets the numeric filter accept a sign.
            Assert.Equal((short)'+', FieldValidation.UtlNumericOnly((short)'+', true));
            Assert.False(FieldValidation.UtlValidDate("1899-12-31", ref date, ref day, ref month, ref year, ref err));
            Assert.Equal("Date must be between years 1900 2100", err);
            // "9:30 PM" is read as 21:30.
            Assert.True(FieldValidation.UtlValidTime("9:30 PM", ref hr, ref min));
            Assert.Equal(new[] { 21, 30 }, new[] { hr, min });
            Assert.False(FieldValidation.UtlIsNumber("1a"));
            // Every word keeps its first letter upper case and has the rest lowered, so "NGC"
            // becomes "Ngc".
            Assert.Equal("Ngc Object", FieldValidation.UtlInitCap("NGC OBJECT"));
        }

        [Fact]
        public void ValNbrRange_AcceptsBothLimitsWithoutMessage()
        {
            // Only the passing branch: a failing value shows a message box.
            Assert.True(FieldValidation.ValNbrRange("Latitude", -90, 90, -90));
            Assert.True(FieldValidation.ValNbrRange("Latitude", -90, 90, 90));
        }

        /// <summary>
        /// Columns give the expected result for the alpha, alpha-numeric, numeric and real filters.
        /// Backspace and tab pass all four, while space passes only the two letter filters. '.' and
        /// ',' pass only the real filter. '[' and ':' follow 'Z' and '9' in ASCII and test the
        /// range edges. Without the sign flag, '+' is rejected by every filter.
        /// </summary>
        [Theory]
        [InlineData('a', true, true, false, false)]
        [InlineData('Z', true, true, false, false)]
        [InlineData('5', false, true, true, true)]
        [InlineData(' ', true, true, false, false)]
        [InlineData('\b', true, true, true, true)]
        [InlineData('\t', true, true, true, true)]
        [InlineData('.', false, false, false, true)]
        [InlineData(',', false, false, false, true)]
        [InlineData('[', false, false, false, false)]
        [InlineData(':', false, false, false, false)]
        [InlineData('+', false, false, false, false)]
        public void KeyFilters_PassAllowedKeysAndZeroTheRest(char pKey, bool pAlpha, bool pAlphaNum, bool pNumeric, bool pReal)
        {
            short key = (short)pKey;

            Assert.Equal(pAlpha ? key : 0, FieldValidation.UtlAlphaOnly(key));
            Assert.Equal(pAlphaNum ? key : 0, FieldValidation.UtlAlphaNumOnly(key));
            Assert.Equal(pNumeric ? key : 0, FieldValidation.UtlNumericOnly(key));
            Assert.Equal(pReal ? key : 0, FieldValidation.UtlRealOnly(key));
        }

        [Theory]
        [InlineData('+')]
        [InlineData('-')]
        public void NumericAndRealFilters_AcceptSignOnlyWhenAsked(char pKey)
        {
            short key = (short)pKey;

            // With the sign flag both filters accept + and -; the real filter rejects them by
            // default.
            Assert.Equal(key, FieldValidation.UtlNumericOnly(key, true));
            Assert.Equal(key, FieldValidation.UtlRealOnly(key, true));
            Assert.Equal(0, FieldValidation.UtlRealOnly(key));
        }

        /// <summary>
        /// Years 1900 and 2100 are both accepted. A date that does not exist, 30 February, gets the
        /// format error rather than the range error, and the message text must match exactly.
        /// </summary>
        [Theory]
        [InlineData("1900-01-01", true, "")]
        [InlineData("2100-12-31", true, "")]
        [InlineData("2101-01-01", false, "Date must be between years 1900 2100")]
        [InlineData("2024-02-30", false, "Inavlid date format")]
        [InlineData("not a date", false, "Inavlid date format")]
        public void UtlValidDate_AcceptsInclusiveYearRangeOnly(string pDate, bool pValid, string pErr)
        {
            DateTime date = default;
            int day = 0, month = 0, year = 0;
            string err = "";

            Assert.Equal(pValid, FieldValidation.UtlValidDate(pDate, ref date, ref day, ref month, ref year, ref err));
            // The parsed year is checked only on success.
            if (!pValid)
                Assert.Equal(pErr, err);
            else
                Assert.Equal(int.Parse(pDate.Substring(0, 4)), year);
        }

        /// <summary>
        /// The range error message is built from the years passed in.
        /// </summary>
        [Theory]
        [InlineData("1999-12-31", false, "Date must be between years 2000 2010")]
        [InlineData("2010-06-01", true, "")]
        [InlineData("31st June", false, "Inavlid date format")]
        public void UtlValidDateRange_UsesGivenYears(string pDate, bool pValid, string pErr)
        {
            DateTime date = default;
            int day = 0, month = 0, year = 0;
            string err = "";

            Assert.Equal(pValid, FieldValidation.UtlValidDateRange(pDate, 2000, 2010, ref date, ref day, ref month, ref year, ref err));
            if (!pValid)
                Assert.Equal(pErr, err);
        }

        [Fact]
        public void NumberTimeAndDigitChecks()
        {
            int hr = -1, min = -1;

            // A failed parse leaves hr at -1, so the outputs are not written when the time is
            // rejected.
            Assert.False(FieldValidation.UtlValidTime("25:00", ref hr, ref min));
            Assert.Equal(-1, hr);
            Assert.True(FieldValidation.UtlIsNumber("-12"));
            // An empty string does not count as a number.
            Assert.False(FieldValidation.UtlIsNumber(""));
            Assert.True(FieldValidation.UtlValidateReal("12.5"));
            Assert.False(FieldValidation.UtlValidateReal("12.5x"));
            Assert.True(FieldValidation.UtlIsDigit("7"));
            // Only a single digit character passes, so "77" fails.
            Assert.False(FieldValidation.UtlIsDigit("77"));
        }
    }
}

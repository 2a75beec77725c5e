/*
 * Computes moon figures for a date and site: the dates of a year's phase events at half-lunation
 * steps, and for one day the lit percentage, age, distance, ecliptic position, and rise and set
 * times with azimuths. CalcMoonData drives the daily figures by running MoonRiseSet, MoonInfo and
 * CalcMoonParams independently of one another; CalcMoonParams calls Nutat and SunCalc, and SunCalc
 * calls Anomaly. MoonNewFullDates stands alone and appends into arrays the caller supplies.
 * Besides the two helper objects made with the instance, the class keeps no fields, so nothing
 * computed in one call feeds another.
 */
using System;
using System.Globalization;
using System.Linq;
using AWBLibrary;


namespace AWBMoonLib
{
    public class Moon
    {
        /// <summary>
        /// Tags written into eventType for each crossing; MoonRiseSet compares slot 0 against
        /// MOONRISE to decide whether the rise or the set is reported first.
        /// </summary>
        public const string MOONRISE = "RISE";
        public const string MOONSET = "SET";
        /// <summary>
        /// One full turn in radians; it scales fractions of a revolution into angles and is added
        /// or subtracted to wrap angles into 0 to 2π.
        /// </summary>
        private const double gTP = 2d * Math.PI;
        /// <summary>
        /// Degrees-to-radians factor; dividing by it converts back to degrees, as the azimuth step
        /// does.
        /// </summary>
        private const double gRADS = Math.PI / 180d;

        /// <summary>
        /// Both helpers are created once per instance and shared by every method: calc is called
        /// for normalising, angle and hh:mm conversions, cal for day numbers, calendar dates and
        /// the UT-to-local shift.
        /// </summary>
        private readonly Calculatiions calc = new Calculatiions();
        private readonly AWBLibrary.Calendar cal = new AWBLibrary.Calendar();

        /// <summary>
        /// Outcome of one day's rise/set search, set at the end of MoonRiseSet from which crossings
        /// were found and, when none were, from the sign of the last altitude value; it selects the
        /// message text.
        /// </summary>
        public enum MoonEventCalcResult
        {
            riseAndSetOnDate,
            noMoonRise,
            noMoonSet,
            downAllDay,
            upAllDay
        }

        /// <summary>
        /// Result of CalcMoonData, assembled from three separate calculations for the same date.
        /// </summary>
        public struct MoonData
        {
            /// <summary>
            /// Whole percent plus 0.5, e.g. a lit fraction of 0.734 becomes 73.5.
            /// </summary>
            public double phasePcnt;
            /// <summary>
            /// Fraction of the mean cycle times 29.53, e.g. a fraction of 0.5 gives 14.765 days.
            /// </summary>
            public double ageDays;
            /// <summary>
            /// Whole kilometres, rounded half up, held as a double.
            /// </summary>
            public double distanceKm;
            /// <summary>
            /// Degrees, 5.1 times a sine, so within plus or minus 5.1.
            /// </summary>
            public double eclipLat;
            /// <summary>
            /// Degrees; not wrapped, so the periodic terms can push it slightly below 0 or above
            /// 360.
            /// </summary>
            public double eclipLong;
            public MoonRiseSetEvents riseSetEvents;
        }

        /// <summary>
        /// Per-day rise/set results as parallel arrays indexed by event order: slot k has its rise
        /// fields filled when eventType[k] is RISE and its set fields when it is SET, while the
        /// other side stays blank or zero.
        /// </summary>
        public struct MoonRiseSetEvents
        {
            /// <summary>
            /// Count of events found; after trimming the arrays are one slot longer than this, and
            /// with no events they keep their initial 11 slots.
            /// </summary>
            public int nbrOfEvents;
            public string[] eventType;
            public string[] pRiseTimeUT;
            public string[] pSetTimeUT;
            public string[] pRiseTimeLocal;
            public string[] pSetTimeLocal;
            /// <summary>
            /// Local time as decimal hours from UtToLocal, kept alongside the hh:mm text.
            /// </summary>
            public double[] pRiseTimeLocalDbl;
            public double[] pSetTimeLocalDbl;
            /// <summary>
            /// Azimuth in degrees, rounded to one decimal.
            /// </summary>
            public double[] pRiseAz;
            public double[] pSetAz;
            public MoonEventCalcResult pMoonCalcResult;
            /// <summary>
            /// True when slot 0 is a rise; set only when at least one event was found.
            /// </summary>
            public bool pMoonRiseFirst;
            /// <summary>
            /// Display text built from the first one or two slots according to pMoonCalcResult.
            /// </summary>
            public string pMoonRiseSetMsg;
            public string pMoonRiseSetAzMsg;
        }

        /// <summary>
        /// Works through 32 successive phase events spaced half a mean lunation apart, starting
        /// near the beginning of pYr, and keeps those whose date falls in pYr. Each kept date goes
        /// at index pTotalEvents in pNewOrFullDate, with flag 0 or 1 at the same index in
        /// pNewOrFullEvent, and pTotalEvents then grows by one; it is not reset, so the caller
        /// chooses the start index and must size both arrays for up to 32 new entries.
        /// </summary>
        public void MoonNewFullDates(int pYr, ref DateTime[] pNewOrFullDate, ref int[] pNewOrFullEvent, ref int pTotalEvents)
        {
            int mEvent = 0;
            int mJd;
            double mCTJD;
            int mDy;
            int mMn = 0;
            int mYr = 0;
            double mNM;
            double mT;
            double mT2;
            double mT3;
            double mJD;
            double mM;
            double mM1;
            double mF;
            double mP;
            double mQ;
            double mW;
            double mGam;
            double mUt;
            double mDayUt = 0.0;

            // Whole lunations from the base year to pYr, truncated; e.g. pYr 2000 gives floor(100
            // × 12.3685) = 1236, so the first candidate can fall shortly before the year starts,
            // which the year test below filters out.
            mNM = Math.Floor((pYr - 1900) * 12.3685);
            // Time in centuries for the small polynomial terms; 2000 gives 1.005.
            mT = (pYr - 1899.5) / 100.0;
            mT2 = mT * mT;
            mT3 = mT * mT * mT;
            // Whole-day part of the start: the 29.53058868-day step is split into 29 days here and
            // 0.53058868 days carried in mM, e.g. 2415020 + 29 × 1236 = 2450864.
            mJD = 2415020.0 + 29.0 * mNM;
            // mM gathers the fractional-day offset of the first event; for 2000 the main term is
            // 0.75933 + 0.53058868 × 1236 ≈ 656.57 days, which the floor in the loop moves into
            // mJd.
            mM = 0.0001178 * mT2 - 0.000000155 * mT3;
            mM = mM + 0.75933 + 0.53058868 * mNM;
            mM = mM - 0.000837 * mT - 0.000335 * mT2;
            // Each angle keeps only the fractional part of mNM × rate before scaling by 360, so
            // the degrees stay small instead of growing with mNM.
            mM1 = mNM * 0.08084821133;
            mM1 = 360.0 * (mM1 - (Math.Floor(mM1))) + 359.2242;
            mM1 = mM1 + -0.0000333 * mT2;
            mM1 = mM1 - 0.00000347 * mT3;
            mF = mNM * 0.07171366128;
            mF = 360.0 * (mF - (Math.Floor(mF))) + 306.0253;
            mF = mF + 0.0107306 * mT2;
            mF = mF + 0.00001236 * mT3;
            mW = mNM * 0.08519585128;
            mW = 360.0 * (mW - (Math.Floor(mW))) + 21.2964;
            mW = mW + -0.0016528 * mT2;
            mW = mW + -0.00000239 * mT3;

            // 31 steps of 14.765294 days span about 457.7 days from the first candidate, more than
            // a year.
            for (int j = 0; j <= 31; j++)
            {
                // mJD is a whole number, so this is the base day plus 14 whole days per step; the
                // other 0.765294 days per step go into mCTJD, together making the 14.765294-day
                // step.
                mJd = (int)Math.Round(mJD + 14 * j);
                mCTJD = mM + 0.765294 * j;
                // Lunations advanced so far; the angle rates below are per lunation, so mP scales
                // them.
                mP = j / 2.0;
                mQ = (mM1 + mP * 29.10535608) * gRADS;
                mUt = (mF + mP * 385.81691806) * gRADS;
                mGam = (mW + mP * 390.67050646) * gRADS;
                // Periodic corrections in days added to the fractional offset; the same set is
                // applied to both kinds of event.
                mCTJD = mCTJD + -0.4068 * Math.Sin(mUt);
                mCTJD = mCTJD + (0.1734 - 0.000393 * mT) * Math.Sin(mQ);
                mCTJD = mCTJD + 0.0161 * Math.Sin(2.0 * mUt);
                mCTJD = mCTJD + 0.0104 * Math.Sin(2.0 * mGam);
                mCTJD = mCTJD + -0.0074 * Math.Sin(mQ - mUt);
                mCTJD = mCTJD + -0.0051 * Math.Sin(mQ + mUt);
                mCTJD = mCTJD + 0.0021 * Math.Sin(2.0 * mQ);
                mCTJD = mCTJD + 0.001 * Math.Sin(2.0 * mGam - mUt);
                // Moves the whole days of mCTJD into mJd and keeps the fraction in [0,1); e.g.
                // 656.9 adds 656 and leaves 0.9, while -0.3 subtracts 1 and leaves 0.7.
                mJd = (int)(mJd + Math.Floor(mCTJD));
                mCTJD = mCTJD - Math.Floor(mCTJD);

                // Subtracting the same base again hands JulianToCalendarDate a day count relative
                // to it; the day of month comes back with its fraction of a day.
                cal.JulianToCalendarDate(mJd + mCTJD - 2415020.0, ref mYr, ref mMn, ref mDayUt);
                // Drops the time of day, e.g. 14.83 becomes 14.
                mDy = (int)Math.Round(Math.Truncate(mDayUt));
                // Events outside pYr are skipped but still toggle mEvent, so the flag stays tied
                // to the step number.
                if (mYr == pYr)
                {
                    // Fixed-width formatting and parsing with the same invariant pattern yield a
                    // DateTime at midnight, e.g. 5 March 2000 becomes "05/03/2000".
                    string _sDate = mDy.ToString("00", CultureInfo.InvariantCulture) + "/" + mMn.ToString("00", CultureInfo.InvariantCulture) + "/" + mYr.ToString("0000", CultureInfo.InvariantCulture);
                    pNewOrFullDate[pTotalEvents] = DateTime.ParseExact(_sDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                    pNewOrFullEvent[pTotalEvents] = mEvent;
                    pTotalEvents = pTotalEvents + 1;
                }

                // The flag is 0 on even steps and 1 on odd ones.
                mEvent = mEvent == 0 ? 1 : 0;
            }
        }

        /// <summary>
        /// Builds the daily MoonData: rise and set over the whole UT day at the given site, age and
        /// ecliptic position from the date alone, and distance and phase at pUTtime hours UT on
        /// that date. pTZ and pDS affect only the local rise/set times, and pLatitude and
        /// pLongitude only the rise/set search.
        /// </summary>
        public MoonData CalcMoonData(int pUTDy, int pUTMn, int PUTyr, int pTZ, int pDS, 
                                                                 double pLatitude, double pLongitude, double pUTtime)
        {
            MoonData mMoonData;
            double mPhase = 0;

            // The search covers 0h to 24h UT of the date whatever pUTtime is.
            MoonRiseSetEvents mRiseSetEvents = MoonRiseSet(pUTDy, pUTMn, PUTyr, pTZ, pDS, pLatitude, pLongitude);

            double mAge = 0;
            double mEclipLat = 0;
            double mEclipLong = 0;
            MoonInfo(pUTDy, pUTMn, PUTyr, ref mAge, ref mEclipLat, ref mEclipLong);

            double mMS = 0;
            double mMD = 0;
            double mMM = 0;
            double mBM = 0;
            double mmM = 0;
            double mDistance = 0;
            // pUTtime is added as pUTtime / 24 days inside CalcMoonParams, so it is expected in
            // hours.
            CalcMoonParams(pUTDy, pUTMn, PUTyr, pUTtime, ref mMS, ref mMD, ref mMM, ref mBM, ref mmM, ref mDistance, ref mPhase);

            mMoonData.phasePcnt = mPhase;
            mMoonData.ageDays = mAge; 
            mMoonData.distanceKm = mDistance;
            mMoonData.eclipLat = mEclipLat;
            mMoonData.eclipLong = mEclipLong;
            mMoonData.riseSetEvents = mRiseSetEvents;

            return mMoonData;
        }

        /// <summary>
        /// Mean-cycle estimate of age and ecliptic position: converts the date to a day number,
        /// then turns its offset from fixed reference days into fractions of four periods that feed
        /// a few sine terms. Only the date is used, with no time of day.
        /// </summary>
        private void MoonInfo(int pDy, int pMn, int Pyr, ref double pAge, ref double pEclipLat, ref double pEclipLong)
        {
            // January and February count in the previous year: for pMn 1 or 2, (12 - pMn) / 10 is
            // 1.1 or 1.0, truncating to 1; from March on it truncates to 0.
            double mY = Pyr - (int)((12.0 - pMn) / 10.0);
            // Shifts months so March is 0; e.g. 3 + 9 = 12 wraps to 0, and January gives 10.
            double mM = pMn + 9;
            if (mM >= 12)
            {
                mM = mM - 12;
            }

            // Worked for 1 March 2000: mY 2000, mM 0, mNS = 365.25 × 6712 = 2451558, mNB 0, mNC =
            // (int)(69 × 0.75) - 38 = 13, so mJd = 2451558 + 0 + 1 + 59 - 13 = 2451605.
            double mNS = (int)(365.25 * (mY + 4712.0));
            double mNB = (int)(30.6 * mM + 0.5);
            double mNC = (int)(((int)Math.Floor((mY / 100.0 + 49.0))) * 0.75) - 38.0;
            double mJd = mNS + mNB + pDy + 59.0;
            // Only day numbers above 2299160 get mNC subtracted; earlier ones stay uncorrected.
            if (mJd > 2299160.0)
            {
                mJd = mJd - mNC;
            }

            // Days since a reference day divided by the period give a count of cycles; after
            // Normalise0to1, mT is used as the fraction of the current cycle.
            double mT = (mJd - 2451550.1) / 29.530588853;
            calc.Normalise0to1(ref mT);
            double mAG = mT;
            // Age in days from the cycle fraction, e.g. 0.25 gives 7.3825.
            double mAGE = mAG * 29.53;
            mAG = mAG * gTP;

            mT = (mJd - 2451562.2) / 27.55454988;
            calc.Normalise0to1(ref mT);
            double mSR = mT;
            mSR = mSR * gTP;

            mT = (mJd - 2451565.2) / 27.212220817;
            calc.Normalise0to1(ref mT);
            double mLS = mT;
            mLS = mLS * gTP;

            // The latitude argument mLS comes from its own period, separate from the longitude
            // arguments.
            double mEclipLat = 5.1 * Math.Sin(mLS);

            mT = (mJd - 2451555.8) / 27.321582241;
            calc.Normalise0to1(ref mT);
            double mT2 = mT;

            // 360 × mT2 is the mean longitude in degrees; the three sine terms together add at
            // most 8.3 degrees either way, and the sum is not wrapped.
            double longSunMoon = (360.0 * mT2) + 6.3 * Math.Sin(mSR) + 1.3 * Math.Sin(2.0 * mAG - mSR) + 0.7 * Math.Sin(2.0 * mAG);

            pAge = mAGE;
            pEclipLat = mEclipLat;
            pEclipLong = longSunMoon;
        }

        /// <summary>
        /// Finds when the moon crosses the rise/set altitude during the UT day at this site.
        /// Coordinates are computed at 0h, 12h and 24h, interpolated hour by hour, and an altitude
        /// function V is evaluated at each hour boundary; a sign change marks a crossing, whose
        /// time within the hour comes from a quadratic through V at the hour's start, middle and
        /// end. Each crossing fills one slot, then the result kind, trimmed arrays and messages are
        /// set.
        /// </summary>
        private MoonRiseSetEvents MoonRiseSet(int pDy, int pMn, int Pyr, int pTZ, int pDS, 
                                                                    double pLatitude, double pLongitude)
        {
            MoonRiseSetEvents mMoonRiseSetEvents = default;
            // Initial capacity; each array gets one extra slot, 11 in all, and r counts the slots
            // used.
            mMoonRiseSetEvents.nbrOfEvents = 10;

            mMoonRiseSetEvents.eventType = new string[(mMoonRiseSetEvents.nbrOfEvents + 1)];
            mMoonRiseSetEvents.pRiseTimeUT = new string[(mMoonRiseSetEvents.nbrOfEvents + 1)];
            mMoonRiseSetEvents.pSetTimeUT = new string[(mMoonRiseSetEvents.nbrOfEvents + 1)];
            mMoonRiseSetEvents.pRiseTimeLocal = new string[(mMoonRiseSetEvents.nbrOfEvents + 1)];
            mMoonRiseSetEvents.pSetTimeLocal = new string[(mMoonRiseSetEvents.nbrOfEvents + 1)];
            mMoonRiseSetEvents.pRiseTimeLocalDbl = new double[(mMoonRiseSetEvents.nbrOfEvents + 1)];
            mMoonRiseSetEvents.pSetTimeLocalDbl = new double[(mMoonRiseSetEvents.nbrOfEvents + 1)];
            mMoonRiseSetEvents.pRiseAz = new double[(mMoonRiseSetEvents.nbrOfEvents + 1)];
            mMoonRiseSetEvents.pSetAz = new double[(mMoonRiseSetEvents.nbrOfEvents + 1)];
            mMoonRiseSetEvents.pMoonRiseFirst = false;
            double[,] F;
            double mGMST;
            double mAlm0;
            double mDelm0;
            double mV0;
            double mV2;
            double mLst0;
            double mLst2;
            double mHa0;
            double mHa1;
            double mHa2;
            double ffa;
            double ffNew;
            int r;
            double mH;
            double mFrac;
            double dRa;
            int mMoonH;
            int mMoonM;
            double a;
            double b;
            double c;
            double mRadMoon;
            double mDec;
            int mHH;
            int mMM;
            double mSS;
            double mTUT;
            double mTLocal;

            // Slots 0 to 9 start as empty strings and zeros; slot 10 keeps its default.
            for (int i = 0; i < mMoonRiseSetEvents.nbrOfEvents; i++)
            {
                mMoonRiseSetEvents.eventType[i] = "";
                mMoonRiseSetEvents.pRiseTimeUT[i] = "";
                mMoonRiseSetEvents.pSetTimeUT[i] = "";
                mMoonRiseSetEvents.pRiseTimeLocal[i] = "";
                mMoonRiseSetEvents.pSetTimeLocal[i] = "";
                mMoonRiseSetEvents.pRiseTimeLocalDbl[i] = 0;
                mMoonRiseSetEvents.pSetTimeLocalDbl[i] = 0;
                mMoonRiseSetEvents.pRiseAz[i] = 0;
                mMoonRiseSetEvents.pSetAz[i] = 0;
            }

            // Indices 1 to 3 are used: rows for the three sample times (0h, 12h, 24h), columns for
            // the angle ffa, the angle ffNew and the distance term.
            F = new double[4, 4];
            mV0 = 0.0;
            mV2 = 0.0;
            r = 0;
            mMoonH = 0;
            mMoonM = 0;
            mSS = 0.0;

            // Radians added to the sidereal angle for each hour of the search loop.
            double st = 0.26251616834300473d;
            mMoonRiseSetEvents.pMoonCalcResult = MoonEventCalcResult.riseAndSetOnDate;
            double mLat = pLatitude;
            double mLong = pLongitude;
            // mZone is 0, so mDST is 0: sidereal time and sample positions are for 0h UT, and pTZ
            // and pDS enter only through UtToLocal.
            double mZone = 0.0;
            // Longitude in turns; 86400 × mLong later adds it as seconds of sidereal time, so
            // positive (east) longitudes increase the local angle.
            mLong = mLong / 360.0;
            double mDST = mZone / 24.0;

            double mYear = Pyr;

            double mMonth = pMn;
            double mDay = pDy;
            double mAdjust = 1.0;

            //-- Gregorian calendar adjustment
            if (mYear < 1582.0)
            {
                // Before 1582 mAdjust zeroes the Gregorian terms below.
                mAdjust = 0.0;
            }

            // == Get Sythetic Julian date for midnight on input day

            double mInt = Math.Floor(mDay);
            // For a whole day number ts is -0.5, which the branch below turns into +0.5 with mTemp
            // one day lower.
            double ts = mDay - mInt - 0.5d;

            // Worked for 1 January 2000: mTemp starts at -3500, mGreg comes to -15, the next steps
            // add 30 + 1 - 15 and then 1721027 + 2 + 734000, giving 2451545; ts then becomes 0.5
            // and mTemp 2451544, so mJd below is -0.5.
            double mTemp = -(Math.Floor(7.0 * (Math.Floor((mMonth + 9.0) / 12.0) + mYear) / 4.0));
            double mGreg = 0.0;

            if (mAdjust != 0.0)
            {
                // n1 and n2 shift the year used for the century correction by month; for January
                // 2000, n1 is -1 and floor(8 / 7) is 1, giving 1999 and then -floor(20 × 3 / 4) =
                // -15.
                double n1 = Math.Sign(mMonth - 9.0);
                double n2 = Math.Abs(mMonth - 9.0);
                mGreg = Math.Floor(mYear + n1 * Math.Floor(n2 / 7.0));
                mGreg = -(Math.Floor((Math.Floor(mGreg / 100.0) + 1.0) * 3.0 / 4.0));
            }

            mTemp = mTemp + Math.Floor(275 * mMonth / 9.0) + mInt + (mAdjust * mGreg);
            mTemp = mTemp + 1721027.0 + 2 * mAdjust + 367 * mYear;

            if (ts < 0.0)
            {
                ts = ts + 1.0d;
                mTemp = mTemp - 1.0d;
            }

            // Days from the reference day 2451545 plus the fraction, -0.5 for the 1 January 2000
            // trace.
            double mJd = mTemp - 2451545.0 + ts;
            // Centuries of 36525 days from that reference.
            double t = mJd / 36525.0d;

            // -- Greenwich mean siderial time, Kaplan eq. 2
            double mGS1 = 24110.5 + 8640184.813 * t;
            // Sidereal time in seconds plus the longitude offset; dividing by 86400 and keeping
            // the fraction gives a turn, then radians. For mJd -0.5 at longitude 0: t ≈ -1.369e-5,
            // mGS1 ≈ 23992.2 s, 0.27769 turn, about 99.97 degrees.
            double mGS = mGS1 + 86636.6 * mDST + 86400.0 * mLong;
            mGS /= 86400.0;

            mGS = mGS - (Math.Floor(mGS));
            mGMST = mGS * 360.0 * gRADS;

            // Positions at three times, half a day apart

            mJd = mJd + mDST;

            // Three samples at mJd, mJd + 0.5 and mJd + 1 days. ts, mDay, mTemp and mAdjust are
            // reused here as scratch angles, so their date meanings are gone from this point.
            for (int i = 1; i <= 3; i++)
            {
                // Each argument is linear in mJd in revolutions; only its fractional part is kept
                // before conversion to radians.
                double mGam1 = 0.606434 + 0.03660110129 * mJd;
                double mM1 = 0.374897 + 0.03629164709 * mJd;
                ts = 0.259091 + 0.0367481952 * mJd;
                mDay = 0.827362 + 0.03386319198 * mJd;
                mTemp = 0.347343d - 0.00014709391 * mJd;
                mAdjust = 0.993126d + 0.0027377785 * mJd;
                double mSr = mGam1 - Math.Floor(mGam1);
                double mRm = mM1 - Math.Floor(mM1);
                double mRs = ts - (Math.Floor(ts));
                mDay = mDay - (Math.Floor(mDay));
                mTemp = mTemp - Math.Floor(mTemp);
                double mLs = mAdjust - (Math.Floor(mAdjust));
                // Convert from revolutions to radians

                double mAl0 = mSr * gTP;
                mRm = mRm * gTP;
                mRs = mRs * gTP;
                mDay = mDay * gTP;
                mTemp = mTemp * gTP;
                mLs = mLs * gTP;
                // mGs and mGs2 are combined below: mGs / sqrt(mGs2) gives the sine for ffNew, and
                // sqrt(mGs2) scales the distance term mRadLong.
                double mGs = 0.39558 * Math.Sin(mRs + mTemp);
                mGs = mGs + 0.0820 * Math.Sin(mRs);
                mGs = mGs + 0.03257 * Math.Sin(mRm - mRs - mTemp);
                mGs = mGs + 0.01092 * Math.Sin(mRm + mRs + mTemp);
                mGs = mGs + 0.00666 * Math.Sin(mRm - mRs);
                mGs = mGs - 0.00644 * Math.Sin(mRm + mRs - 2.0 * mDay + mTemp);
                mGs = mGs - 0.00331 * Math.Sin(mRs - 2.0 * mDay + mTemp);
                mGs = mGs - 0.00304 * Math.Sin(mRs - 2.0 * mDay);
                mGs = mGs - 0.0024 * Math.Sin(mRm - mRs - 2.0 * mDay - mTemp);
                mGs = mGs + 0.00226 * Math.Sin(mRm + mRs);
                mGs = mGs - 0.00108 * Math.Sin(mRm + mRs - 2.0 * mDay);
                mGs = mGs - 0.00079 * Math.Sin(mRs - mTemp);
                mGs = mGs + 0.00078 * Math.Sin(mRs + 2.0 * mDay + mTemp);

                double mGs2 = 1 - 0.10828 * Math.Cos(mRm);
                mGs2 = mGs2 - 0.0188 * Math.Cos(mRm - 2.0 * mDay);
                mGs2 = mGs2 - 0.01479 * Math.Cos(2.0 * mDay);
                mGs2 = mGs2 + 0.00181 * Math.Cos(2.0 * mRm - 2.0 * mDay);
                mGs2 = mGs2 - 0.00147 * Math.Cos(2.0 * mRm);
                mGs2 = mGs2 - 0.00105 * Math.Cos(2.0 * mDay - mLs);
                mGs2 = mGs2 - 0.00075 * Math.Cos(mRm - 2.0 * mDay + mLs);

                // The whole series is divided by sqrt(mGs2 - mGs²) before being used as a sine.
                double mSl = (0.10478 * Math.Sin(mRm) - 0.04105 * Math.Sin(2.0 * mRs + 2.0 * mTemp) -
                0.0213 * Math.Sin(mRm - 2.0 * mDay) - 0.01779 * Math.Sin(2.0 * mRs + mTemp) +
                0.01774 * Math.Sin(mTemp) + 0.00987 * Math.Sin(2.0 * mDay) -
                0.00338 * Math.Sin(mRm - 2.0 * mRs - 2.0 * mTemp) - 0.00309 * Math.Sin(mLs) -
                0.0019 * Math.Sin(2.0 * mRs) - 0.00144 * Math.Sin(mRm + mTemp) -
                0.00144 * Math.Sin(mRm - 2.0 * mRs - mTemp) - 0.00113 * Math.Sin(mRm + 2.0 * mRs + 2.0 * mTemp) -
                0.00094 * Math.Sin(mRm - 2.0 * mDay + mLs) - 0.00092 * Math.Sin(2.0 * mRm - 2.0 * mDay)) /
                Math.Sqrt(mGs2 - mGs * mGs);

                // atan(x / sqrt(1 - x²)) equals asin(x) for |x| < 1, so both angles come out in
                // (-π/2, π/2); ffa adds this to mAl0.
                ffa = mAl0 + Math.Atan(mSl / Math.Sqrt(1.0 - mSl * mSl));
                mSl = mGs / Math.Sqrt(mGs2);
                ffNew = Math.Atan(mSl / Math.Sqrt(1.0 - mSl * mSl));
                double mRadLong = 60.40974 * Math.Sqrt(mGs2);

                F[i, 1] = ffa;
                F[i, 2] = ffNew;
                F[i, 3] = mRadLong;

                // Advance half a day to the next sample.
                mJd = mJd + 0.5;
            }

            // Unwraps the first angle so the three samples increase, e.g. 6.2 then 0.1 becomes 6.2
            // then 0.1 + 2π ≈ 6.383, keeping the quadratic interpolation continuous.
            if (F[2, 1] <= F[1, 1])
                F[2, 1] = F[2, 1] + gTP;
            if (F[3, 1] <= F[2, 1])
                F[3, 1] = F[3, 1] + gTP;
            // Threshold angle from the middle sample's distance term, 90.567 - 41.685 / F[2,3]
            // degrees in radians; V below is zero when the altitude equals 90 degrees minus this
            // angle.
            double semiDiam = gRADS * (90.567d - 41.685d / F[2, 3]);
            double mSinLat = Math.Sin(mLat * gRADS);
            double mCosLat = Math.Cos(mLat * gRADS);
            double mCosSemi = Math.Cos(semiDiam);
            bool mMoonRisen = false;
            bool mMoonSet = false;
            // ra0 and dec0 hold the position at the start of the current hour, carried from the
            // previous hour's end.
            double ra0 = F[1, 1];
            double dec0 = F[1, 2];

            for (mH = 0; mH <= 23; mH++)
            {
                // Fraction of the 24-hour span at the end of hour mH; the samples sit at 0, 0.5
                // and 1 of that span, matching Interp.
                mFrac = (mH + 1) / 24.0;
                double a1 = F[1, 1];
                double b1 = F[2, 1];
                double c1 = F[3, 1];
                mAlm0 = Interp(a1, b1, c1, mFrac);
                double a2 = F[1, 2];
                double b2 = F[2, 2];
                double c2 = F[3, 2];
                mDelm0 = Interp(a2, b2, c2, mFrac);
                // Local sidereal angles at the start and end of the hour.
                mLst0 = mGMST + mH * st;
                mLst2 = mLst0 + st;
                // Keeps the end-of-hour angle from falling below the start after wrapping.
                if (mAlm0 < ra0)
                    mAlm0 = mAlm0 + gTP;

                mHa0 = mLst0 - ra0;
                mHa2 = mLst2 - mAlm0;
                // Hour angle and declination at mid-hour are straight averages of the two ends.
                mHa1 = (mHa2 + mHa0) / 2.0;
                mDec = (mDelm0 + dec0) / 2.0;

                // V0 is computed only for the first hour; later hours reuse the previous hour's
                // mV2, carried at the bottom of the loop.
                if (mH <= 0)
                    mV0 = (mSinLat * Math.Sin(dec0)) + (mCosLat * Math.Cos(dec0) * Math.Cos(mHa0)) - mCosSemi;

                // V is sin(altitude) minus cos(semiDiam); positive means above the threshold.
                mV2 = (mSinLat * Math.Sin(mDelm0)) + (mCosLat * Math.Cos(mDelm0) * Math.Cos(mHa2)) - mCosSemi;
                // A sign change between the hour's ends marks a crossing within it; Math.Sign of
                // exactly 0 also differs from plus or minus.
                if (Math.Sign(mV0) != Math.Sign(mV2))
                {
                    double am = (mSinLat * Math.Sin(mDec)) + (mCosLat * Math.Cos(mDec) * Math.Cos(mHa1)) - mCosSemi;

                    // b, c and mV0 are the coefficients of V(x) = b x² + c x + V0 passing through
                    // V0 at x 0, am at 0.5 and mV2 at 1; mRadMoon is its discriminant, and a
                    // negative one records nothing for the hour.
                    b = (2.0 * mV2) - (4.0 * am) + (2.0 * mV0);
                    c = (4.0 * am) - (3.0 * mV0) - mV2;
                    mRadMoon = (c * c) - (4.0 * b * mV0);
                    if (mRadMoon >= 0)
                    {
                        mRadMoon = Math.Sqrt(mRadMoon);

                        // The first root is used when it lies in [0,1], otherwise the other root.
                        mFrac = (-c + mRadMoon) / (2.0 * b);
                        if (mFrac > 1 | mFrac < 0)
                        {
                            mFrac = (-c - mRadMoon) / (2.0 * b);
                        }

                        // Adds half a minute so flooring the minutes rounds to the nearest minute;
                        // e.g. mH 5 and mFrac 0.995 give 6.0033, written 06:00.
                        double ss = mH + mFrac + 0.008333333333333333;
                        mHH = (int)Math.Round(Math.Floor(ss));
                        mMM = (int)Math.Round(Math.Floor(((ss - mHH) * 60.0)));

                        // Going from below to above the threshold is a rise: the UT time is stored
                        // as text, UtToLocal with pTZ and pDS gives the local fields, and r moves
                        // to the next slot.
                        if (mV0 < 0 & mV2 > 0)
                        {  // Moon rise
                            mMoonRisen = true;
                            mMoonRiseSetEvents.eventType[r] = MOONRISE;
                            mMoonRiseSetEvents.pRiseTimeUT[r] = mHH.ToString("00") + ":" + mMM.ToString("00");
                            mTUT = calc.HmsToDecimal(mHH, mMM, 0);
                            mTLocal = cal.UtToLocal(mTUT, pTZ, pDS);
                            calc.DecimalToHMS(mTLocal, ref mMoonH, ref mMoonM, ref mSS);
                            mMoonRiseSetEvents.pRiseTimeLocalDbl[r] = mTLocal;
                            mMoonRiseSetEvents.pRiseTimeLocal[r] = mMoonH.ToString("00") + ":" + mMoonM.ToString("00");
                            r++;
                        }

                        // Falling through the threshold is a set, stored the same way; the two
                        // conditions exclude each other, so one crossing fills one slot.
                        if (mV0 > 0 & mV2 < 0)
                        { // Moon set
                            mMoonRiseSetEvents.eventType[r] = MOONSET;
                            mMoonSet = true;
                            mMoonRiseSetEvents.pSetTimeUT[r] = mHH.ToString("00") + ":" + mMM.ToString("00");
                            mTUT = calc.HmsToDecimal(mHH, mMM, 0);
                            mTLocal = cal.UtToLocal(mTUT, pTZ, pDS);
                            calc.DecimalToHMS(mTLocal, ref mMoonH, ref mMoonM, ref mSS);
                            mMoonRiseSetEvents.pSetTimeLocalDbl[r] = mTLocal;
                            mMoonRiseSetEvents.pSetTimeLocal[r] = mMoonH.ToString("00") + ":" + mMoonM.ToString("00");
                            r++;
                        }

                        // Azimuth of the event
                        dRa = mHa0 + (mFrac * (mHa2 - mHa0));
                        // dRa is the hour angle at the event by linear interpolation. atan(a / b)
                        // covers only half a turn, so b < 0 adds 180 and negatives wrap by 360: a
                        // 1, b -1 gives -45 + 180 = 135; a -1, b 1 gives -45 + 360 = 315.
                        a = -Math.Cos(mDec) * Math.Sin(dRa);
                        b = mCosLat * Math.Sin(mDec) - mSinLat * Math.Cos(mDec) * Math.Cos(dRa);
                        c = Math.Atan(a / b) / gRADS;
                        if (b < 0)
                            c = c + 180.0;
                        if (c < 0)
                            c = c + 360.0;
                        if (c > 360.0)
                            c = c - 360.0;

                        // r was already advanced, so the event just written is at r - 1.
                        if (mV0 < 0 & mV2 > 0)
                            mMoonRiseSetEvents.pRiseAz[r - 1] = Math.Round(c, 1);
                        if (mV0 > 0 & mV2 < 0)
                            mMoonRiseSetEvents.pSetAz[r - 1] = Math.Round(c, 1);
                    }
                }

                // End-of-hour values become the next hour's start values.
                ra0 = mAlm0;
                dec0 = mDelm0;
                mV0 = mV2;
            }

            mMoonRiseSetEvents.pMoonCalcResult = MoonEventCalcResult.riseAndSetOnDate;

            // With no crossing, the sign of the last V decides whether the moon stayed below or
            // above the threshold all day, and r is reset to 0.
            if (!mMoonRisen & !mMoonSet)
            {
                if (mV2 < 0)
                {
                    mMoonRiseSetEvents.pMoonCalcResult = MoonEventCalcResult.downAllDay;
                    r = 0;
                }

                if (mV2 > 0)
                {
                    mMoonRiseSetEvents.pMoonCalcResult = MoonEventCalcResult.upAllDay;
                    r = 0;
                }
            }
            else
            {
                // With one kind of crossing absent, the result names the absent one; if both
                // occurred it stays riseAndSetOnDate.
                if (!mMoonRisen)
                    mMoonRiseSetEvents.pMoonCalcResult = MoonEventCalcResult.noMoonRise;
                if (!mMoonSet)
                    mMoonRiseSetEvents.pMoonCalcResult = MoonEventCalcResult.noMoonSet;
            }

            // Arrays are trimmed to r + 1 slots only when events exist; otherwise they keep 11.
            mMoonRiseSetEvents.nbrOfEvents = r;
            if (r > 0)
            {
                Array.Resize(ref mMoonRiseSetEvents.eventType, mMoonRiseSetEvents.nbrOfEvents + 1);
                Array.Resize(ref mMoonRiseSetEvents.pRiseTimeUT, mMoonRiseSetEvents.nbrOfEvents + 1);
                Array.Resize(ref mMoonRiseSetEvents.pSetTimeUT, mMoonRiseSetEvents.nbrOfEvents + 1);
                Array.Resize(ref mMoonRiseSetEvents.pRiseTimeLocal, mMoonRiseSetEvents.nbrOfEvents + 1);
                Array.Resize(ref mMoonRiseSetEvents.pSetTimeLocal, mMoonRiseSetEvents.nbrOfEvents + 1);
                Array.Resize(ref mMoonRiseSetEvents.pRiseTimeLocalDbl, mMoonRiseSetEvents.nbrOfEvents + 1);
                Array.Resize(ref mMoonRiseSetEvents.pSetTimeLocalDbl, mMoonRiseSetEvents.nbrOfEvents + 1);
                Array.Resize(ref mMoonRiseSetEvents.pRiseAz, mMoonRiseSetEvents.nbrOfEvents + 1);
                Array.Resize(ref mMoonRiseSetEvents.pSetAz, mMoonRiseSetEvents.nbrOfEvents + 1);

                if (mMoonRiseSetEvents.eventType[0] == MOONRISE)
                {
                    mMoonRiseSetEvents.pMoonRiseFirst = true;
                }
                else
                {
                    mMoonRiseSetEvents.pMoonRiseFirst = false;
                }
            }

            mMoonRiseSetEvents.pMoonRiseSetMsg = "";
            mMoonRiseSetEvents.pMoonRiseSetAzMsg = "";

            switch (mMoonRiseSetEvents.pMoonCalcResult)
            {
                case MoonEventCalcResult.riseAndSetOnDate:
                    {
                        // Takes the set from slot 1 when slot 0 is a rise, and the rise from slot
                        // 1 otherwise.
                        if (mMoonRiseSetEvents.pMoonRiseFirst == true)
                        {
                            mMoonRiseSetEvents.pMoonRiseSetMsg = "Rise: " + mMoonRiseSetEvents.pRiseTimeLocal[0] +
                                "   Set: " + mMoonRiseSetEvents.pSetTimeLocal[1];
                            // double.ToString() uses the current culture, so the decimal separator
                            // follows the machine settings.
                            mMoonRiseSetEvents.pMoonRiseSetAzMsg = "Rise: " + mMoonRiseSetEvents.pRiseAz[0].ToString() +
                                "   Set: " + mMoonRiseSetEvents.pSetAz[1].ToString();
                        }
                        else
                        {
                            mMoonRiseSetEvents.pMoonRiseSetMsg = "Set: " + mMoonRiseSetEvents.pSetTimeLocal[0] +
                                "   Rise: " + mMoonRiseSetEvents.pRiseTimeLocal[1];
                            mMoonRiseSetEvents.pMoonRiseSetAzMsg = "Set: " + mMoonRiseSetEvents.pSetAz[0].ToString() +
                                 "   Rise: " + mMoonRiseSetEvents.pRiseAz[1].ToString();
                        }

                        break;
                    }

                // Only sets occurred, so slot 0 is a set.
                case MoonEventCalcResult.noMoonRise:
                    {
                        mMoonRiseSetEvents.pMoonRiseSetMsg = "Rise: None  Set: " + mMoonRiseSetEvents.pSetTimeLocal[0];
                        mMoonRiseSetEvents.pMoonRiseSetAzMsg = "Rise: None  Set: " + mMoonRiseSetEvents.pSetAz[0].ToString();
                        break;
                    }

                // Only rises occurred, so slot 0 is a rise.
                case MoonEventCalcResult.noMoonSet:
                    {
                        mMoonRiseSetEvents.pMoonRiseSetMsg = "Rise: " + mMoonRiseSetEvents.pRiseTimeLocal[0] + "   Set: None";
                        mMoonRiseSetEvents.pMoonRiseSetAzMsg = "Rise: " + mMoonRiseSetEvents.pRiseAz[0].ToString() +
                            "   Set None";
                        break;
                    }

                case MoonEventCalcResult.downAllDay:
                    {
                        mMoonRiseSetEvents.pMoonRiseSetMsg = "Down all day";
                        mMoonRiseSetEvents.pMoonRiseSetAzMsg = "Down all day";
                        break;
                    }

                case MoonEventCalcResult.upAllDay:
                    {
                        mMoonRiseSetEvents.pMoonRiseSetMsg = "Up all day";
                        mMoonRiseSetEvents.pMoonRiseSetAzMsg = "Up all day";
                        break;
                    }
            }

            return mMoonRiseSetEvents;
        }

        /// <summary>
        /// Computes moon and sun arguments for the date plus pUTime hours, then from trigonometric
        /// series the moon's longitude pMMM, latitude pBM and an angle pMM, the distance from pMM,
        /// and the phase from the angle between moon and sun longitudes. pMS and pMD come back in
        /// radians with the other angles.
        /// </summary>
        private void CalcMoonParams(int pUTDy, int pUTMn, int PUTyr, double pUTime, 
                                                            ref double pMS, ref double pMD, ref double pMM, 
                                                            ref double pBM, ref double pMMM, ref double pDistance, 
                                                            ref double pPhase)
        {
            double mT2 = 0;
            double dumPhase = 0;
            double mSunLong = 0;
            double mSunRadius = 0;
            double mSunAnomaly = 0;
            double mSunT = 0;
            double mMoonLatitude = 0;
            double m;
            double f;
            double n;
            double l;
            double m1;
            double omin;
            double phase;

            // Day count from the calendar helper; it is divided by 36525 for centuries and by the
            // periods below, so it is in days.
            double mJD = cal.JulianIAUDate(pUTDy, pUTMn, PUTyr);

            // Centuries including the time of day, pUTime hours being pUTime / 24 days.
            double mT = (mJD / 36525.0) + (pUTime / (24.0 * 36525.0));
            double mT2sq = mT * mT;

            double mA = 27.32158213;
            double mD = 365.2596407;
            double mB = 27.55455094;
            double mC = 29.53058868;
            double mE = 27.21222039;
            double mF = 6798.363307;

            // The time of day goes into the day count too, so the periodic fractions below are for
            // the exact moment.
            mJD = mJD + (pUTime / 24);
            mA = mJD / mA;
            mD = mJD / mD;
            mB = mJD / mB;
            mC = mJD / mC;
            mE = mJD / mE;
            mF = mJD / mF;

            // Keeps the fractional revolution times 360, giving degrees in [0, 360) for each mean
            // argument.
            mA = 360.0 * (mA - (int)Math.Floor(mA));
            mD = 360.0 * (mD - (int)Math.Floor(mD));
            mB = 360.0 * (mB - (int)Math.Floor(mB));
            mC = 360.0 * (mC - (int)Math.Floor(mC));
            mE = 360.0 * (mE - (int)Math.Floor(mE));
            mF = 360.0 * (mF - (int)Math.Floor(mF));

            // Each argument is a constant plus its periodic part plus a small T² term; l uses -mF,
            // so it decreases with time.
            m = 270.434164 + mA - (0.001133 - 0.0000019 * mT) * mT2sq;
            pMS = 358.475833 + mD - (0.00015 + 0.0000033 * mT) * mT2sq;
            pMD = 296.104608 + mB + (0.009192 + 0.0000144 * mT) * mT2sq;
            f = 350.737486 + mC - (0.001436 - 0.0000019 * mT) * mT2sq;
            n = 11.250889 + mE - (0.003211 + 0.0000003 * mT) * mT2sq;
            l = 259.183275 - mF + (0.002078 + 0.0000022 * mT) * mT2sq;

            // a1, mCorr, sinNode and a3 are small periodic additions applied to several arguments
            // below.
            double a1 = Math.Sin(calc.DegreesToRads(51.2 + 20.2 * mT));
            double sinNode = Math.Sin(calc.DegreesToRads(l));

            m1 = 346.560d + (132.87d - 0.0091731d * mT) * mT;
            double mCorr = 0.003964 * Math.Sin(calc.DegreesToRads(m1));
            omin = calc.DegreesToRads(l + 275.05d - 2.3d * mT);
            double a3 = Math.Sin(omin);

            m = m + 0.000233 * a1 + mCorr + 0.001964 * sinNode;
            pMS = pMS - 0.001778 * a1;
            pMD = pMD + 0.000817 * a1 + mCorr + 0.002541 * sinNode;
            n = n + mCorr - 0.024691 * sinNode - 0.004328 * a3;
            f = f + 0.002011 * a1 + mCorr + 0.001964 * sinNode;
 
            // Terms containing pMS are scaled by mESinE, those containing 2 pMS by its square.
            double mESinE = 1 - (0.002495 + 0.00000752 * mT) * mT;
            double mESinE2 = mESinE * mESinE;

            // Everything above is in degrees; it is converted here before the sine series.
            m = calc.DegreesToRads(m);
            pMS = calc.DegreesToRads(pMS);
            l = calc.DegreesToRads(l);
            f = calc.DegreesToRads(f);
            n = calc.DegreesToRads(n);
            pMD = calc.DegreesToRads(pMD);

            double mLon = 6.288750 * Math.Sin(pMD) + 1.274018 * Math.Sin(2.0 * f - pMD);
            mLon = mLon + 0.658309 * Math.Sin(2.0 * f) + 0.213616 * Math.Sin(2.0 * pMD);
            mLon = mLon - mESinE * 0.185596 * Math.Sin(pMS) - 0.114336 * Math.Sin(2.0 * n);
            mLon = mLon + 0.058793 * Math.Sin(2.0 * (f - pMD));
            mLon = mLon + 0.057212 * mESinE * Math.Sin(2.0 * f - pMS - pMD) + 0.053320 * Math.Sin(2.0 * f + pMD);
            mLon = mLon + 0.045874 * mESinE * Math.Sin(2.0 * f - pMS) + 0.041024 * mESinE * Math.Sin(pMD - pMS);
            mLon = mLon - 0.034718 * Math.Sin(f) - mESinE * 0.030465 * Math.Sin(pMS + pMD);
            mLon = mLon + 0.015326 * Math.Sin(2.0 * (f - n)) - 0.012528 * Math.Sin(2.0 * n + pMD);
            mLon = mLon - 0.010980 * Math.Sin(2.0 * n - pMD) + 0.010674 * Math.Sin(4.0 * f - pMD);
            mLon = mLon + 0.010034 * Math.Sin(3.0 * pMD) + 0.008548 * Math.Sin(4.0 * f - 2.0 * pMD);
            mLon = mLon - mESinE * 0.007910 * Math.Sin(pMS - pMD + 2.0 * f) - mESinE * 0.006783 * Math.Sin(2.0 * f + pMS);
            mLon = mLon + 0.005162 * Math.Sin(pMD - f) + mESinE * 0.005000 * Math.Sin(pMS + f);
            mLon = mLon + 0.003862 * Math.Sin(4.0 * f) + mESinE * 0.004049 * Math.Sin(pMD - pMS + 2.0 * f);
            mLon = mLon + 0.003996 * Math.Sin(2.0 * (pMD + f)) + 0.003665 * Math.Sin(2.0 * f - 3.0 * pMD);
            mLon = mLon + mESinE * 0.002695 * Math.Sin(2.0 * pMD - pMS) + 0.002602 * Math.Sin(pMD - 2.0 * (n + f));
            mLon = mLon + mESinE * 0.002396 * Math.Sin(2.0 * (f - pMD) - pMS) - 0.002349 * Math.Sin(pMD + f);
            mLon = mLon + mESinE2 * 0.002249 * Math.Sin(2.0 * (f - pMS)) - mESinE * 0.002125 * Math.Sin(2.0 * pMD + pMS);
            mLon = mLon - mESinE2 * 0.002079 * Math.Sin(2.0 * pMS) + mESinE2 * 0.002059 * Math.Sin(2.0 * (f - pMS) - pMD);
            mLon = mLon - 0.001773 * Math.Sin(pMD + 2.0 * (f - n)) - 0.001595 * Math.Sin(2.0 * (n + f));
            mLon = mLon + mESinE * 0.001220 * Math.Sin(4.0 * f - pMS - pMD) - 0.001110 * Math.Sin(2.0 * (pMD + n));
            mLon = mLon + 0.000892 * Math.Sin(pMD - 3.0 * f) - mESinE * 0.000811 * Math.Sin(pMS + pMD + 2.0 * f);
            mLon = mLon + mESinE * 0.000761 * Math.Sin(4.0 * f - pMS - 2.0 * pMD);
            mLon = mLon + mESinE2 * 0.000704 * Math.Sin(pMD - 2.0 * (pMS + f));
            mLon = mLon + mESinE * 0.000693 * Math.Sin(pMS - 2.0 * (pMD - f));
            mLon = mLon + mESinE * 0.000598 * Math.Sin(2.0 * (f - n) - pMS);
            mLon = mLon + 0.000550 * Math.Sin(pMD + 4.0 * f) + 0.000538 * Math.Sin(4.0 * pMD);
            mLon = mLon + mESinE * 0.000521 * Math.Sin(4.0 * f - pMS) + 0.000486 * Math.Sin(2.0 * pMD - f);
            mLon = mLon + mESinE2 * 0.000717 * Math.Sin(pMD - 2.0 * pMS);

            // The series sum is in degrees; converted, it is added to m, which is already in
            // radians.
            pMMM = m + calc.DegreesToRads(mLon);

            // Wraps pMMM into [0, 2π]; the loops handle any number of turns.
            while (pMMM < 0.0)
            { 
                pMMM = pMMM + gTP; 
            }
            
            while (pMMM > gTP)
            {
                pMMM = pMMM - gTP; 
            }

            double mLatSum = 5.128189 * Math.Sin(n) + 0.280606 * Math.Sin(pMD + n);
            mLatSum = mLatSum + 0.277693 * Math.Sin(pMD - n) + 0.173238 * Math.Sin(2.0 * f - n);
            mLatSum = mLatSum + 0.055413 * Math.Sin(2.0 * f + n - pMD) + 0.046272 * Math.Sin(2.0 * f - n - pMD);
            mLatSum = mLatSum + 0.032573 * Math.Sin(2.0 * f + n) + 0.017198 * Math.Sin(2.0 * pMD + n);
            mLatSum = mLatSum + 0.009267 * Math.Sin(2.0 * f + pMD - n) + 0.008823 * Math.Sin(2.0 * pMD - n);
            mLatSum = mLatSum + mESinE * 0.008247 * Math.Sin(2.0 * f - pMS - n) + 0.004323 * Math.Sin(2.0 * (f - pMD) - n);
            mLatSum = mLatSum + 0.004200 * Math.Sin(2.0 * f + n + pMD) + mESinE * 0.003372 * Math.Sin(n - pMS - 2.0 * f);
            mLatSum = mLatSum + mESinE * 0.002472 * Math.Sin(2.0 * f + n - pMS - pMD);
            mLatSum = mLatSum + mESinE * 0.002222 * Math.Sin(2.0 * f + n - pMS);
            mLatSum = mLatSum + mESinE * 0.002072 * Math.Sin(2.0 * f - n - pMS - pMD);
            mLatSum = mLatSum + mESinE * 0.001877 * Math.Sin(n - pMS + pMD) + 0.001828 * Math.Sin(4.0 * f - n - pMD);
            mLatSum = mLatSum - mESinE * 0.001803 * Math.Sin(n + pMS) - 0.001750 * Math.Sin(3.0 * n);
            mLatSum = mLatSum + mESinE * 0.001570 * Math.Sin(pMD - pMS - n) - 0.001487 * Math.Sin(n + f);
            mLatSum = mLatSum - mESinE * 0.001481 * Math.Sin(n + pMS + pMD) + mESinE * 0.001417 * Math.Sin(n - pMS - pMD);
            mLatSum = mLatSum + mESinE * 0.001350 * Math.Sin(n - pMS) + 0.001330 * Math.Sin(n - f);
            mLatSum = mLatSum + 0.001106 * Math.Sin(n + 3.0 * pMD) + 0.001020 * Math.Sin(4.0 * f - n);
            mLatSum = mLatSum + 0.000833 * Math.Sin(n + 4.0 * f - pMD) + 0.000781 * Math.Sin(pMD - 3.0 * n);
            mLatSum = mLatSum + 0.000670 * Math.Sin(n + 4.0 * f - 2.0 * pMD) + 0.000606 * Math.Sin(2.0 * f - 3.0 * n);
            mLatSum = mLatSum + 0.000597 * Math.Sin(2.0 * (f + pMD) - n);
            mLatSum = mLatSum + mESinE * 0.000492 * Math.Sin(2.0 * f + pMD - pMS - n) + 0.000450 * Math.Sin(2.0 * (pMD - f) - n);
            mLatSum = mLatSum + 0.000439 * Math.Sin(3.0 * pMD - n) + 0.000423 * Math.Sin(n + 2.0 * (f + pMD));
            mLatSum = mLatSum + 0.000422 * Math.Sin(2.0 * f - n - 3.0 * pMD) - mESinE * 0.000367 * Math.Sin(pMS + n + 2.0 * f - pMD);
            mLatSum = mLatSum - mESinE * 0.000353 * Math.Sin(pMS + n + 2.0 * f) + 0.000331 * Math.Sin(n + 4.0 * f);
            mLatSum = mLatSum + mESinE * 0.000317 * Math.Sin(2.0 * f + n - pMS + pMD);
            mLatSum = mLatSum + mESinE2 * 0.000306 * Math.Sin(2.0 * (f - pMS) - n) - 0.000283 * Math.Sin(pMD + 3.0 * n);

            double mParam3 = 0.0004664 * Math.Cos(l);
            double mParam4 = 0.0000754 * Math.Cos(omin);

            // Latitude sum converted to radians and scaled by 1 - mParam3 - mParam4.
            pBM = calc.DegreesToRads(mLatSum) * (1.0 - mParam3 - mParam4);
            // pMM is summed in degrees and converted below: with only the constant term, 0.950724
            // degrees is 0.0165932 rad, and 6378.14 / sin of that is about 384,400 km.
            pMM = 0.950724 + 0.051818 * Math.Cos(pMD) + 0.009531 * Math.Cos(2.0 * f - pMD);
            pMM = pMM + 0.007843 * Math.Cos(2.0 * f) + 0.002824 * Math.Cos(2.0 * pMD);
            pMM = pMM + 0.000857 * Math.Cos(2.0 * f + pMD) + mESinE * 0.000533 * Math.Cos(2.0 * f - pMS);
            pMM = pMM + mESinE * 0.000401 * Math.Cos(2.0 * f - pMD - pMS);
            pMM = pMM + mESinE * 0.000320 * Math.Cos(pMD - pMS) - 0.000271 * Math.Cos(f);
            pMM = pMM - mESinE * 0.000264 * Math.Cos(pMS + pMD) - 0.000198 * Math.Cos(2.0 * n - pMD);
            pMM = pMM + 0.000173 * Math.Cos(3.0 * pMD) + 0.000167 * Math.Cos(4.0 * f - pMD);
            pMM = pMM - mESinE * 0.000111 * Math.Cos(pMS) + 0.000103 * Math.Cos(4.0 * f - 2.0 * pMD);
            pMM = pMM - 0.000084 * Math.Cos(2.0 * pMD - 2.0 * f) - mESinE * 0.000083 * Math.Cos(2.0 * f + pMS);
            pMM = pMM + 0.000079 * Math.Cos(2.0 * f + 2.0 * pMD) + 0.000072 * Math.Cos(4.0 * f);
            pMM = pMM + mESinE * 0.000064 * Math.Cos(2.0 * f - pMS + pMD) - mESinE * 0.000063 * Math.Cos(2.0 * f + pMS - pMD);
            pMM = pMM + mESinE * 0.000041 * Math.Cos(pMS + f) + mESinE * 0.000035 * Math.Cos(2.0 * pMD - pMS);
            pMM = pMM - 0.000033 * Math.Cos(3.0 * pMD - 2.0 * f) - 0.000030 * Math.Cos(pMD + f);
            pMM = pMM - 0.000029 * Math.Cos(2.0 * (n - f)) - mESinE * 0.000029 * Math.Cos(2.0 * pMD + pMS);
            pMM = pMM + mESinE2 * 0.000026 * Math.Cos(2.0 * (f - pMS)) - 0.000023 * Math.Cos(2.0 * (n - f) + pMD);
            pMM = pMM + mESinE * 0.000019 * Math.Cos(4.0 * f - pMS - pMD);

            pMM = calc.DegreesToRads(pMM);

            // Nutat fills dumPhase and mT2 with degrees, its arcsecond sums divided by 3600.
            Nutat(pUTDy, pUTMn, PUTyr, ref dumPhase, ref mT2);

            double mDistanceKm = 6378.14 / Math.Sin(pMM);
            // Rounds half up to whole kilometres but keeps a double.
            pDistance = (int)Math.Floor(mDistanceKm + 0.5);

            // Sun longitude comes back in radians, wrapped to [0, 2π].
            SunCalc(pUTDy, pUTMn, PUTyr, pUTime, ref mSunLong, ref mSunRadius, ref mSunAnomaly, ref mSunT);

            double x = Math.Cos(pMMM - mSunLong) * Math.Cos(mMoonLatitude);
            // y runs from about 0 when x is 1 to about π when x is -1.
            double y = 1.570796327 - Math.Asin(x);
            double z = Math.Sin(y);
            // Small correction in degrees, largest where z is 1; pd becomes π minus y minus that
            // correction.
            double pd = 0.1468 * z * (1 - 0.0549 * Math.Sin(pMD));
            pd = pd / (1.0 - 0.0167 * Math.Sin(pMS));
            pd = Math.PI - y - calc.DegreesToRads(pd);
            // (1 + cos pd) / 2 is the lit fraction, rounded to three decimals, then pPhase is
            // whole percent plus 0.5. E.g. y = π/2 with both sine factors near 1: pd ≈ π/2 -
            // 0.002562, fraction 0.50128 → 0.501 → 50 + 0.5 = 50.5.
            phase = (Math.Floor((1.0 + Math.Cos(pd)) / 2.0 * 1000.0 + 0.5)) / 1000.0;
            pPhase = (int)(Math.Floor((phase * 100.0))) + 0.5;
        }

        /// <summary>
        /// Solves Kepler's equation E - e sin E = M by Newton steps starting from E = M, then
        /// converts E to the true anomaly with 2 atan(sqrt((1 + e) / (1 - e)) tan(E / 2)). pAe
        /// returns E in radians and pAt the true anomaly in (-π, π). pEc must lie in [0, 1) for the
        /// square root and the steps to behave.
        /// </summary>
        private void Anomaly(double pAm, double pEc, 
                                           ref double pAt, ref double pAe)
        {
            //*
            //* CONVERT MEAN ANOMALY TO NEAREST OCCURRING TRUE ANOMALY
            //*
            double mW1 = pAm - gTP * Math.Floor(pAm / gTP);
            // mW1 is the mean anomaly reduced to [0, 2π), e.g. 7 becomes 7 - 2π ≈ 0.7168, and the
            // iteration starts from it.
            pAe = mW1;

            double mW = 0;
            double mW2 = 0;
      
            do 
            {
                mW = pAe - pEc * Math.Sin(pAe) - mW1;
                // Stops once the residual is below 1e-6 radians; the true anomaly is set only on
                // this path.
                if (Math.Abs(mW) < 0.000001)
                {
                    mW2 = Math.Sqrt((1.0 + pEc) / (1.0 - pEc)) * Math.Tan(pAe / 2.0);
                    pAt = 2.0 * Math.Atan(mW2);
                    break;
                }
                else
                {
                    // The step is not kept in mW, so the loop goes on until the residual is small.
                    pAe = pAe - mW / (1.0 - pEc * Math.Cos(pAe));
                }
            } while (Math.Abs(mW) >= 0.000001);
        }

        /// <summary>
        /// Sun position for the date and pUT hours: mean longitude and anomaly in degrees,
        /// eccentricity E, true anomaly from Anomaly, then small perturbation terms. pSr returns
        /// the longitude in radians wrapped to [0, 2π], pRr the radius, pAm the mean anomaly in
        /// radians and pT the time in centuries.
        /// </summary>
        private void SunCalc(int pDy, int pMn, int pYr, double pUT,
                                            ref double pSr, ref double pRr, ref double pAm, ref double pT)
        {
            double mJD = cal.JulianIAUDate(pDy, pMn, pYr);
            // 876600 is 24 × 36525, so pUT hours are added as centuries.
            pT = (mJD / 36525.0) + (pUT / 876600.0);
            double TS = pT * pT;

            //*
            //* NORMALIZE MEAN LONGITUDE
            double mT = 100.0021359 * pT;
            // Fractional revolutions times 360, as in the other methods.
            mT = 360.0 * (mT - (int)Math.Floor(mT));
            double Lm = 279.69668 + 0.0003025 * TS + mT;

            //* MEAN ANOMALY

            mT = 99.99736042 * pT;
            mT = 360.0 * (mT - (int)Math.Floor(mT));
            double Ms = 358.47583 - (0.00015 + 0.0000033 * pT) * TS + mT;
            double E = 0.01675104 - 0.0000418 * pT - 0.000000126 * TS;
            pAm = calc.DegreesToRads(Ms);

            //* DETERMINE TRUE ANOMALY

            double At = 0.0;
            double Ae = 0.0;
            // Anomaly receives the mean anomaly in radians and E, and returns the true and
            // eccentric anomalies in At and Ae.
            Anomaly(pAm, E, ref At, ref Ae);

            //* PERTURBATION ARGUMENTS
            mT = 62.55209472 * pT;
            mT = 360.0 * (mT - (int)Math.Floor(mT));
            double L = calc.DegreesToRads(153.23 + mT);

            mT = 125.1041894 * pT;
            mT = 360.0 * (mT - (int)Math.Floor(mT));
            double w = calc.DegreesToRads(216.57 + mT);

            mT = 91.56766028 * pT;
            mT = 360.0 * (mT - (int)Math.Floor(mT));
            double F = calc.DegreesToRads(312.69 + mT);

            mT = 1236.853095 * pT;
            mT = 360.0 * (mT - (int)Math.Floor(mT));
            double M1 = calc.DegreesToRads(350.74 - 0.00144 * TS + mT);

            double P = calc.DegreesToRads(231.19 + 20.2 * pT);

            mT = 183.1353208 * pT;
            mT = 360.0 * (mT - (int)Math.Floor(mT));
            double D = calc.DegreesToRads(353.4 + mT);

            //* AMPLITUDE OF LARGE PERTURBATIONS

            double a = 0.00134 * Math.Cos(L) + 0.00154 * Math.Cos(w) + 0.002 * Math.Cos(F);
            // a is a correction in degrees added to the longitude; b is added to the radius.
            a = a + 0.00179 * Math.Sin(M1) + 0.00178 * Math.Sin(P);
            double b = 0.00000543 * Math.Sin(L) + 0.00001575 * Math.Sin(w);
            b = b + 0.00001627 * Math.Sin(F) + 0.00003076 * Math.Cos(M1);
            b = b + 0.00000927 * Math.Sin(D);

            //* OBTAIN APPARENT SUN LONGITUDE AND GEOCENTRIC RADIUS

            pSr = At + calc.DegreesToRads(Lm - Ms + a);
            // pSr adds the true anomaly to mean longitude minus mean anomaly plus a; the radius
            // uses E with the eccentric anomaly Ae, plus b.
            pRr = 1.0000002 * (1.0 - E * Math.Cos(Ae)) + b;
            while (pSr < 0.0) { pSr = pSr + gTP; }
            while (pSr > gTP) { pSr = pSr - gTP; }
        }

        /// <summary>
        /// Two short trigonometric series for the date alone, with no time of day: mean arguments
        /// in radians, then a sine series returned in pDp and a cosine series in pD0, both
        /// converted from arcseconds to degrees.
        /// </summary>
        private void Nutat(int pDy, int pMn, int pYr, ref double pD0, ref double pDp)
        {
            double mJD1 = cal.JulianIAUDate(pDy, pMn, pYr);
            double TJD = mJD1 / 36525.0;
            double TJDS = TJD * TJD;

            // NEXT ARE SUN AND MOON MEAN ORBITAL ELEMENTS

            double mT = 100.0021358 * TJD;
            mT = 360.0 * (mT - (int)Math.Floor(mT));
            double L = calc.DegreesToRads(279.6967 + 0.000303 * TJDS + mT);
            // F, DD and DO are doubled arguments used directly in the series.
            double F = 2.0 * L;

            mT = 1336.855231 * TJD;
            mT = 360.0 * (mT - (int)Math.Floor(mT));
            double D = calc.DegreesToRads(270.4342 - 0.001133 * TJDS + mT);
            double DD = 2.0 * D;

            mT = 99.99736056 * TJD;
            mT = 360.0 * (mT - (int)Math.Floor(mT));
            double Ms = calc.DegreesToRads(358.4758 - 0.00015 * TJDS + mT);

            mT = 1325.552359 * TJD;
            mT = 360.0 * (mT - (int)Math.Floor(mT));
            double Mm = calc.DegreesToRads(296.1046 + 0.009192 * TJDS + mT);

            mT = 5.372616667 * TJD;
            mT = 360.0 * (mT - (int)Math.Floor(mT));
            double px = calc.DegreesToRads(259.1833 + 0.002078 * TJDS - mT);
            double DO = 2.0 * px;

            //* ARGUMENTS FOR TERMS EXCEEDING .002"

            pDp = (-17.2327 - 0.01737 * TJD) * Math.Sin(px);
            pDp = pDp + (-1.2729 - 0.00013 * TJD) * Math.Sin(F);
            pDp = pDp + 0.2088 * Math.Sin(DO);
            pDp = pDp - 0.2037 * Math.Sin(DD) + (0.1261 - 0.00031 * TJD) * Math.Sin(Ms);
            pDp = pDp + 0.0675 * Math.Sin(Mm) - (0.0497 - 0.00012 * TJD) * Math.Sin(F + Ms);
            pDp = pDp - 0.0342 * Math.Sin(DD - px) - 0.0261 * Math.Sin(DD + Mm);
            pDp = pDp + 0.0214 * Math.Sin(F - Ms) - 0.0149 * Math.Sin(F - DD + Mm);
            pDp = pDp + 0.0124 * Math.Sin(F - px) + 0.0114 * Math.Sin(DD - Mm);

            pD0 = (9.21 + 0.00091 * TJD) * Math.Cos(px);
            pD0 = pD0 + (0.5522 - 0.00029 * TJD) * Math.Cos(F) - 0.0904 * Math.Cos(DO);
            pD0 = pD0 + 0.0884 * Math.Cos(DD) + 0.0216 * Math.Cos(F + Ms);
            pD0 = pD0 + 0.0183 * Math.Cos(DD - px) + 0.0113 * Math.Cos(DD + Mm);
            pD0 = pD0 - 0.0093 * Math.Cos(F - Ms) - 0.0066 * Math.Cos(F - px);

            // Both sums are in arcseconds; dividing by 3600 gives degrees.
            pDp = pDp / 3600.0;
            pD0 = pD0 / 3600.0;
        }

        /// <summary>
        /// Quadratic through pF0 at 0, pF1 at 0.5 and pF2 at 1, evaluated at pP, with a and b as
        /// first and second differences. E.g. 1, 2, 4 at 0.75: a 1, b 1, result 1 + 0.75 × (2 +
        /// 0.5) = 2.875; pP of 0, 0.5 and 1 returns the three inputs exactly.
        /// </summary>
        private double Interp(double pF0, double pF1, double pF2, double pP)
        {
            double a = pF1 - pF0;
            double b = pF2 - pF1 - a;
            return pF0 + pP * (2.0 * a + b * (2.0 * pP - 1.0));
        }
    }
}

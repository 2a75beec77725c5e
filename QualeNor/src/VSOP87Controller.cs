/*
 * Computes where the Sun, the planets and Pluto appear from Earth, along with their apparent size,
 * magnitude, illuminated percentage and local rise and set times, and stores the results in public
 * numeric and string properties. CalculatePlanetPosition drives the work. It calls CalcPlanetLBR,
 * which picks a per-body routine that sums VSOP87Lib series (or, for Pluto, a trigonometric fit on
 * the calendar date) and writes L, B and R properties in degrees and distance. The caller reads
 * those properties right away, subtracts Earth's vector, corrects for light time by repeating both
 * lookups at an earlier Julian date, applies FK5, nutation and an obliquity rotation, and hands
 * the result to a RiseSet instance. Because the L, B and R properties also serve as scratch space
 * between these calls, their order inside CalculatePlanetPosition must be kept. Apart from the
 * local DST helper, each method catches its own exceptions and reports them through
 * AwbMsg.MsgFatal instead of rethrowing.
 */
using System;
using Microsoft.VisualBasic;
using AWBLibrary;
using System.Reflection;

namespace QualeNor
{
    /// <summary>
    /// Holds one group of result properties per body. A call for one body rewrites that body's
    /// results and the L, B and R of Earth and that body, and leaves every other body's values as
    /// they were.
    /// </summary>
    public class VSOP87Controller
    {
        // Variables defined
        // string variables for DisplayValues
        public string EarthRAStr { get; set; } = "";
        /// <summary>
        /// The RA and Dec strings come from ConvertDatesTimes applied to the matching RA and Dec
        /// numbers, which are in degrees. The Size strings come from the Size numbers, also in
        /// degrees. Each string stays "" until its body is calculated.
        /// </summary>
        public string EarthDecStr { get; set; } = "";
        public string EarthSizeStr { get; set; } = "";
        /// <summary>
        /// The rise and set strings are built as "HH:mm" from a zero-padded hour and minute. The
        /// seconds from the conversion are dropped.
        /// </summary>
        public string EarthriseTime { get; set; } = "";
        public string EarthsetTime { get; set; } = "";
        public string MarsRAStr { get; set; } = "";
        public string MarsDecStr { get; set; } = "";
        public string MarsSizeStr { get; set; } = "";
        public string MarsriseTime { get; set; } = "";
        public string MarssetTime { get; set; } = "";
        public string JupiterRAStr { get; set; } = "";
        public string JupiterDecStr { get; set; } = "";
        public string JupiterSizeStr { get; set; } = "";
        public string JupiterriseTime { get; set; } = "";
        public string JupitersetTime { get; set; } = "";
        public string SaturnRAStr { get; set; } = "";
        public string SaturnDecStr { get; set; } = "";
        public string SaturnSizeStr { get; set; } = "";
        public string SaturnriseTime { get; set; } = "";
        public string SaturnsetTime { get; set; } = "";
        public string UranusRAStr { get; set; } = "";
        public string UranusDecStr { get; set; } = "";
        public string UranusSizeStr { get; set; } = "";
        public string UranusriseTime { get; set; } = "";
        public string UranussetTime { get; set; } = "";
        public string NeptuneRAStr { get; set; } = "";
        public string NeptuneDecStr { get; set; } = "";
        public string NeptuneSizeStr { get; set; } = "";
        public string NeptuneriseTime { get; set; } = "";
        public string NeptunesetTime { get; set; } = "";
        public string PlutoRAStr { get; set; } = "";
        public string PlutoDecStr { get; set; } = "";
        public string PlutoSizeStr { get; set; } = "";
        public string PlutoriseTime { get; set; } = "";
        public string PlutosetTime { get; set; } = "";
        public string SunRAStr { get; set; } = "";
        public string SunDecStr { get; set; } = "";
        public string SunSizeStr { get; set; } = "";
        public string SunriseTime { get; set; } = "";
        public string SunsetTime { get; set; } = "";
        public string MercuryRAStr { get; set; } = "";
        public string MercuryDecStr { get; set; } = "";
        public string MercurySizeStr { get; set; } = "";
        public string MercuryriseTime { get; set; } = "";
        public string MercurysetTime { get; set; } = "";
        public string VenusRAStr { get; set; } = "";
        public string VenusDecStr { get; set; } = "";
        public string VenusSizeStr { get; set; } = "";
        public string VenusriseTime { get; set; } = "";
        public string VenussetTime { get; set; } = "";
        // double variables for public properties
        public double EarthL { get; set; }
        /// <summary>
        /// After each Calc*LBR routine, L and B are in degrees and R is a distance. L is reduced to
        /// the range 0 up to 360 for every VSOP87 body. Pluto's L and every B are left as computed.
        /// </summary>
        public double EarthB { get; set; }
        public double EarthR { get; set; }
        /// <summary>
        /// RA is stored in degrees from 0 up to 360, not in hours. Dec is in degrees, from -90 to
        /// +90.
        /// </summary>
        public double EarthRA { get; set; }
        public double EarthDec { get; set; }
        public double EarthSize { get; set; }
        public double EarthMag { get; set; }
        public double EarthDist { get; set; }
        public double EarthPhase { get; set; }
        public double MarsL { get; set; }
        public double MarsB { get; set; }
        public double MarsR { get; set; }
        public double MarsRA { get; set; }
        public double MarsDec { get; set; }
        /// <summary>
        /// Size is the angular diameter in degrees, Mag the visual magnitude, Dist the geocentric
        /// distance and Phase the illuminated percentage. CalculatePlanetPosition writes all four
        /// for the body it was asked for.
        /// </summary>
        public double MarsSize { get; set; }
        public double MarsMag { get; set; }
        public double MarsDist { get; set; }
        public double MarsPhase { get; set; }
        public double JupiterL { get; set; }
        public double JupiterB { get; set; }
        public double JupiterR { get; set; }
        public double JupiterRA { get; set; }
        public double JupiterDec { get; set; }
        public double JupiterSize { get; set; }
        public double JupiterDist { get; set; }
        public double JupiterMag { get; set; }
        public double JupiterPhase { get; set; }
        public double SaturnL { get; set; }
        public double SaturnB { get; set; }
        public double SaturnR { get; set; }
        public double SaturnRA { get; set; }
        public double SaturnDec { get; set; }
        public double SaturnSize { get; set; }
        public double SaturnMag { get; set; }
        public double SaturnDist { get; set; }
        public double SaturnPhase { get; set; }
        public double UranusL { get; set; }
        public double UranusB { get; set; }
        public double UranusR { get; set; }
        public double UranusRA { get; set; }
        public double UranusDec { get; set; }
        public double UranusSize { get; set; }
        public double UranusMag { get; set; }
        public double UranusDist { get; set; }
        public double UranusPhase { get; set; }
        public double NeptuneL { get; set; }
        public double NeptuneB { get; set; }
        public double NeptuneRA { get; set; }
        public double NeptuneR { get; set; }
        public double NeptuneSize { get; set; }
        public double NeptuneDec { get; set; }
        public double NeptuneMag { get; set; }
        public double NeptuneDist { get; set; }
        public double NeptunePhase { get; set; }
        public double PlutoL { get; set; }
        public double PlutoB { get; set; }
        public double PlutoR { get; set; }
        public double PlutoRA { get; set; }
        public double PlutoDec { get; set; }
        public double PlutoSize { get; set; }
        public double PlutoMag { get; set; }
        public double PlutoDist { get; set; }
        public double PlutoPhase { get; set; }
        public double SunL { get; set; }
        public double SunB { get; set; }
        public double SunR { get; set; }
        public double SunRA { get; set; }
        public double SunDec { get; set; }
        public double SunSize { get; set; }
        public double SunMag { get; set; }
        public double SunDist { get; set; }
        public double SunPhase { get; set; }
        public double MercuryL { get; set; }
        public double MercuryB { get; set; }
        public double MercuryR { get; set; }
        public double MercuryRA { get; set; }
        public double MercuryDec { get; set; }
        public double MercurySize { get; set; }
        public double MercuryMag { get; set; }
        public double MercuryDist { get; set; }
        public double MercuryPhase { get; set; }
        public double VenusL { get; set; }
        public double VenusB { get; set; }
        public double VenusR { get; set; }
        public double VenusRA { get; set; }
        public double VenusDec { get; set; }
        public double VenusSize { get; set; }
        public double VenusMag { get; set; }
        public double VenusDist { get; set; }
        public double VenusPhase { get; set; }
        // class instances
        private readonly Calculatiions calc = new();
        /// <summary>
        /// The same RiseSet instance serves every call. Its RiseLCT and SetLCT are read right after
        /// CalcObjectRiseSetTimes, so they always belong to the most recent body.
        /// </summary>
        private readonly RiseSet rs = new();

        //' Note: methods use degrees for angular measurements.
        public void CalculatePlanetPosition(double pJulianDt, double gLatitude, double gLongitude,
                                        TimeSpan gTZ, DateTime pCalcUTDateTime, string cbTimeZonesSelectedValue,
                                        DateTime gLocalDateTime,
                                        GTypes.EPlanet pPlanet)
        {
            // This routine is the core of the VSOP87 implementation. It was assembled from several different planet code routines.
            // It calculates the position of a planet and Sun based on parameters.

            try
            {
                double L, B, R;
                double AccR = 0;
                double EX = 0;
                double EY = 0;
                double EZ = 0;
                double X = 0;
                double Y = 0;
                double Z = 0;
                double T;
                double Alpha, Delta;
                double LReal;
                double rdelta;
                double psi;
                double dtt;
                double phi;
                double h0;

                //' calculate Earth(Sun) position as it appears from the Earth first
                CalcPlanetLBR(pJulianDt, pCalcUTDateTime, GTypes.EPlanet.Earth); //' yes, it is Earth...

                // CalcEarthLBR leaves EarthL and EarthB in degrees, so they are turned back into
                // radians for the trigonometry below. EarthR is the Sun-Earth distance.
                L = EarthL * GTypes.PI / 180.0;
                B = EarthB * GTypes.PI / 180.0;
                R = EarthR;
                // AccR keeps Earth's heliocentric distance for the phase-angle triangle. R is
                // overwritten twice later, first by the body's own distance and then by the
                // light-time pass.
                AccR = EarthR;

                // Converts spherical to rectangular heliocentric coordinates. For example, B = 0
                // and L = 90 degrees give a vector of about (0, R, 0).
                EX = (R * Math.Cos(B)) * Math.Cos(L);
                EY = (R * Math.Cos(B) * Math.Sin(L));
                EZ = (R * Math.Sin(B));

                //  CAREFUL!
                //  By definition, vector EARTH must be zero when planet = sun!
                if(pPlanet == GTypes.EPlanet.Sun)
                {
                    // CalcSunLBR already returns geocentric values (Earth's series turned through
                    // 180 degrees with B negated). Subtracting Earth's vector again would double
                    // it, so the Earth vector is cleared.
                    EX = 0.0;
                    EY = 0.0;
                    EZ = 0.0;
                }

                // Select planet
                CalcPlanetLBR(pJulianDt, pCalcUTDateTime, pPlanet);
                // Copies the requested body's L, B and R, set by the CalcPlanetLBR call just
                // above, into the locals. The Sun case reads geocentric values; the planet cases
                // read heliocentric ones.
                switch (pPlanet)
                {
                    case GTypes.EPlanet.Sun:
                        L = SunL * GTypes.PI / 180.0;
                        B = SunB * GTypes.PI / 180.0;
                        R = SunR;
                        // LReal is the Sun-body distance r, used below in the phase angle and in r
                        // times Δ in the magnitude formulas. It is set only in this first pass.
                        LReal = R;
                        break;
                    case GTypes.EPlanet.Mercury:
                        L = MercuryL * GTypes.PI / 180.0;
                        B = MercuryB * GTypes.PI / 180.0;
                        R = MercuryR;
                        LReal = R;
                        break;
                    case GTypes.EPlanet.Venus:
                        L = VenusL * GTypes.PI / 180.0;
                        B = VenusB * GTypes.PI / 180.0;
                        R = VenusR;
                        LReal = R;
                        break;
                    case GTypes.EPlanet.Mars:
                        L = MarsL * GTypes.PI / 180.0;
                        B = MarsB * GTypes.PI / 180.0;
                        R = MarsR;
                        LReal = R;
                        break;
                    case GTypes.EPlanet.Jupiter:
                        L = JupiterL * GTypes.PI / 180.0;
                        B = JupiterB * GTypes.PI / 180.0;
                        R = JupiterR;
                        LReal = R;
                        break;
                    case GTypes.EPlanet.Saturn:
                        L = SaturnL * GTypes.PI / 180.0;
                        B = SaturnB * GTypes.PI / 180.0;
                        R = SaturnR;
                        LReal = R;
                        break;
                    case GTypes.EPlanet.Uranus:
                        L = UranusL * GTypes.PI / 180.0;
                        B = UranusB * GTypes.PI / 180.0;
                        R = UranusR;
                        LReal = R;
                        break;
                    case GTypes.EPlanet.Neptune:
                        L = NeptuneL * GTypes.PI / 180.0;
                        B = NeptuneB * GTypes.PI / 180.0;
                        R = NeptuneR;
                        LReal = R;
                        break;
                    case GTypes.EPlanet.Pluto:
                        L = PlutoL * GTypes.PI / 180.0;
                        B = PlutoB * GTypes.PI / 180.0;
                        R = PlutoR;
                        LReal = R;
                        break;
                    default:
                        // Earth and All fall here. L, B and R keep the Earth values loaded above,
                        // and LReal is 0.
                        LReal = 0;
                        // Need a default so the compiler does not complain.
                        break;
                }

                // Subtracting Earth from the body gives the geocentric vector. For example, Earth
                // at (1, 0, 0) and Mars at (1.524, 0, 0) give (0.524, 0, 0), so T = 0.524.
                X = (R * Math.Cos(B) * Math.Cos(L));
                Y = (R * Math.Cos(B) * Math.Sin(L));
                Z = (R * Math.Sin(B));
                X -= EX;
                Y -= EY;
                Z -= EZ;

                // T is the geometric Earth-body distance, and T0 keeps that value for the
                // light-time step and for every later use of T.
                T = (Math.Sqrt((X * X) + (Y * Y) + (Z * Z)));
                var T0 = T;
                // don't mess with T

                //' T (above) was the distance to the planet above. To avoid
                //' confusion, T0 is the distance to the planet. So, T0 can be called the
                //' "true distance" of the planet. The actual planet will be light time
                //' away, or, to good approximation, T0*0.00577551830441213 days away.
                //' That means that the planet moves a little in its orbit in the time that
                //' light from the planet hits the Earth to make an image.  So the calculations
                //' must be readjusted for some initial value assumptions. But they must be made with respect to the center
                //' of the mass of the Earth since the orbits are described in that frame.

                rdelta = T0 * 0.00577551830441213308; //day
                // Light-time pass. For example, T0 = 5 gives rdelta of about 0.0289 days, roughly
                // 41.6 minutes. Earth and the body are both recomputed at pJulianDt - rdelta.
                // These calls overwrite the Earth and body L, B and R properties, so after this
                // method those properties describe the earlier instant.
                CalcPlanetLBR(pJulianDt - rdelta, pCalcUTDateTime, GTypes.EPlanet.Earth);
                L = EarthL * GTypes.PI / 180.0;
                B = EarthB * GTypes.PI / 180.0;
                R = EarthR;
                EX = (R * Math.Cos(B) * Math.Cos(L));
                EY = (R * Math.Cos(B) * Math.Sin(L));
                EZ = (R * Math.Sin(B));

                CalcPlanetLBR(pJulianDt - rdelta, pCalcUTDateTime, pPlanet);
                // Repeats the first selection without touching LReal, so phase and magnitude keep
                // the first-pass Sun-body distance. With no default case, Earth and All leave L, B
                // and R at the Earth values from the call just before.
                switch (pPlanet)
                {
                    case GTypes.EPlanet.Sun:
                        L = SunL * GTypes.PI / 180.0;
                        B = SunB * GTypes.PI / 180.0;
                        R = SunR;
                        break;
                    case GTypes.EPlanet.Mercury:
                        L = MercuryL * GTypes.PI / 180.0;
                        B = MercuryB * GTypes.PI / 180.0;
                        R = MercuryR;
                        break;
                    case GTypes.EPlanet.Venus:
                        L = VenusL * GTypes.PI / 180.0;
                        B = VenusB * GTypes.PI / 180.0;
                        R = VenusR;
                        break;
                    case GTypes.EPlanet.Mars:
                        L = MarsL * GTypes.PI / 180.0;
                        B = MarsB * GTypes.PI / 180.0;
                        R = MarsR;
                        break;
                    case GTypes.EPlanet.Jupiter:
                        L = JupiterL * GTypes.PI / 180.0;
                        B = JupiterB * GTypes.PI / 180.0;
                        R = JupiterR;
                        break;
                    case GTypes.EPlanet.Saturn:
                        L = SaturnL * GTypes.PI / 180.0;
                        B = SaturnB * GTypes.PI / 180.0;
                        R = SaturnR;
                        break;
                    case GTypes.EPlanet.Uranus:
                        L = UranusL * GTypes.PI / 180.0;
                        B = UranusB * GTypes.PI / 180.0;
                        R = UranusR;
                        break;
                    case GTypes.EPlanet.Neptune:
                        L = NeptuneL * GTypes.PI / 180.0;
                        B = NeptuneB * GTypes.PI / 180.0;
                        R = NeptuneR;
                        break;
                    case GTypes.EPlanet.Pluto:
                        L = PlutoL * GTypes.PI / 180.0;
                        B = PlutoB * GTypes.PI / 180.0;
                        R = PlutoR;
                        break;
                }

                // The recomputed vector points to where the body was when its light left. From
                // here on only its direction feeds Alpha and Delta; the distance used is still T0.
                X = (R * Math.Cos(B) * Math.Cos(L));
                Y = (R * Math.Cos(B) * Math.Sin(L));
                Z = (R * Math.Sin(B));
                X -= EX;
                Y -= EY;
                Z -= EZ;

                //' Get apparent Ra/Dec
                Alpha = Math.Atan(Y / X); //'Radians(W)
                // Atan alone gives -90 to +90 degrees, so π is added when X < 0 and 2π when the
                // result is still negative. For example, X = -1 and Y = -1 give 45 + 180 = 225
                // degrees, and X = 1 and Y = -1 give -45 + 360 = 315 degrees.
                if (X < 0) Alpha += 4 * Math.Atan(1);
                if (Alpha < 0) Alpha += 8 * Math.Atan(1);
                Alpha *= (180.0 / GTypes.PI); //' degrees

                // Latitude comes from the height over the horizontal length, so it lies between
                // -90 and +90 degrees. At this point Alpha and Delta are geocentric ecliptic
                // longitude and latitude in degrees.
                Delta = Math.Atan(Z / (Math.Sqrt((X * X) + (Y * Y))));
                Delta *= (180.0 / GTypes.PI); //' degrees

                //'  transformation  into mean coordinates Alpha(mean),Delta(mean)

                // the mean coordinates are on the equator of earth date. We have to remove the
                // effects of precession, nutation and other factors before getting good positions.
                psi = FK5Coordinates.FK5Longitude(pJulianDt, Alpha, Delta);

                // FK5Latitude is given Alpha before psi is added on the next line. Swapping these
                // two lines would feed the latitude correction an already-corrected longitude.
                Delta += FK5Coordinates.FK5Latitude(pJulianDt, Alpha);
                Alpha += psi;

                T = T0;
                // avoid confusion later

                //'  transformation  into ecliptical coordinates

                var EclObl = Obliquity.ObliquityOfEcliptic(pJulianDt, SiderialTime.ApparentOrMean.Apparent) * GTypes.PI / 180.0;

                // The nutation in longitude is added to the degree value. pJulianDt is passed by
                // ref, but nothing after this line reads it.
                Alpha += Nutation.NutationInLongitude(ref pJulianDt);

                //' Calculating current magnitudes of planets
                //' but first calculate phase angle

                dtt = (((LReal * LReal) + (T * T) - (AccR * AccR)) / (2.0 * LReal * T));

                // This expression equals the arccos of dtt, and dtt is the law of cosines for the
                // Sun-body-Earth triangle with sides r = LReal, Δ = T and R = AccR. At Mars
                // opposition, r = 1.524, Δ = 0.524 and R = 1 give dtt = 1.597152 / 1.597152 = 1,
                // so phi = 0 degrees.
                phi = (Math.Atan((-dtt / Math.Sqrt(((-dtt * dtt) + 1.0)))) + 2.0 * Math.Atan(1.0)) * (180.0 / GTypes.PI); //' phase angle as a function of relative distance

                // h0 is the illuminated percentage 50 × (1 + cos phi). It is 100 at phi = 0, 50 at
                // 90 degrees and 0 at 180 degrees.
                h0 = 0.5 * (1 + (Math.Cos(phi * GTypes.PI / 180.0))) * 100;

                //' angular diameter = concentric sphere fudge

                switch (pPlanet)
                {
                    case GTypes.EPlanet.Sun:
                        // Each size constant is the body's angular diameter in degrees at unit
                        // distance, divided by T. For the Sun at T = 1 this gives 0.5331 degrees,
                        // which is about 31 arcminutes 59 seconds.
                        SunSize = 0.5331277777777778 / T;
                        SunSizeStr = ConvertDatesTimes.ConvertDegreesToDMS(SunSize);
                        SunMag = -26.7;
                        SunDist = T;
                        SunPhase = h0;
                        break;
                    case GTypes.EPlanet.Mercury:
                        MercurySize = 1.8666666666666666E-03 / T;
                        MercurySizeStr = ConvertDatesTimes.ConvertDegreesToDMS(MercurySize);
                        // Each magnitude is a base value plus 5 log10(r × Δ) plus a phase term in
                        // phi degrees. Here the phase term is a cubic polynomial.
                        MercuryMag = -0.42 + 5.0 * Math.Log10(LReal * T) + 0.038 * phi - 0.000273 * phi * phi + 2E-06 * phi * phi * phi;
                        MercuryDist = T;
                        MercuryPhase = h0;
                        break;
                    case GTypes.EPlanet.Venus:
                        // For example, Venus at T = 0.5 gives 0.009344 degrees, which is about
                        // 33.6 arcseconds.
                        VenusSize = 4.672222222222223E-03 / T;
                        VenusSizeStr = ConvertDatesTimes.ConvertDegreesToDMS(VenusSize);
                        VenusMag = -4.4 + 5.0 * Math.Log10(LReal * T) + 0.0009 * phi + 0.000239 * phi * phi - 6.5E-07 * phi * phi * phi;
                        VenusDist = T;
                        VenusPhase = h0;
                        break;
                    case GTypes.EPlanet.Mars:
                        MarsSize = 0.0026 / T;
                        MarsSizeStr = ConvertDatesTimes.ConvertDegreesToDMS(MarsSize);
                        // Mars uses a single linear phase term of 0.016 magnitudes per degree of
                        // phi.
                        MarsMag = -1.52 + 5.0 * Math.Log10(LReal * T) + 0.016 * phi;
                        MarsDist = T;
                        MarsPhase = h0;
                        break;
                    case GTypes.EPlanet.Jupiter:
                        JupiterSize = 5.468888888888889E-02 / T;
                        JupiterSizeStr = ConvertDatesTimes.ConvertDegreesToDMS(JupiterSize);
                        // For example, r = 5.2 and Δ = 4.2 give 5 log10(21.84), about 6.70, so the
                        // magnitude is about -2.70 plus 0.005 phi. At T = 5 the size is about 39.4
                        // arcseconds.
                        JupiterMag = -9.4 + 5.0 * Math.Log10(LReal * T) + 0.005 * phi;
                        JupiterDist = T;
                        JupiterPhase = h0;
                        break;
                    case GTypes.EPlanet.Saturn:
                        SaturnSize = 4.596111111111111E-02 / T;
                        SaturnSizeStr = ConvertDatesTimes.ConvertDegreesToDMS(SaturnSize);
                        SaturnMag = 0;
                        SaturnDist = T;
                        SaturnPhase = h0;
                        break;
                    case GTypes.EPlanet.Uranus:
                        UranusSize = 1.9455555555555556E-02 / T;
                        UranusSizeStr = ConvertDatesTimes.ConvertDegreesToDMS(UranusSize);
                        // Uranus, Neptune and Pluto have no phase term, because their phase angle
                        // seen from Earth stays small.
                        UranusMag = -7.19 + 5.0 * Math.Log10(LReal * T);
                        UranusDist = T;
                        UranusPhase = h0;
                        break;
                    case GTypes.EPlanet.Neptune:
                        NeptuneSize = 1.861111111111111E-02 / T;
                        NeptuneSizeStr = ConvertDatesTimes.ConvertDegreesToDMS(NeptuneSize);
                        NeptuneMag = -6.87 + 5.0 * Math.Log10(LReal * T);
                        NeptuneDist = T;
                        NeptunePhase = h0;
                        break;
                    case GTypes.EPlanet.Pluto:
                        PlutoSize = 0;
                        PlutoSizeStr = ConvertDatesTimes.ConvertDegreesToDMS(PlutoSize);
                        PlutoMag = -0.93 + 5.0 * Math.Log10(LReal * T);
                        PlutoDist = T;
                        PlutoPhase = h0;
                        break;
                }

                //' convert to ecliptic coordinates
                Alpha *= GTypes.PI / 180.0; //' deg to rad
                Delta *= GTypes.PI / 180.0;

                // Rotates the ecliptic longitude and latitude about the X axis by the obliquity
                // EclObl. The ratio Y/X is the tangent of the right ascension.
                Y = (Math.Sin(Alpha) * Math.Cos(EclObl)) - (Math.Tan(Delta) * Math.Sin(EclObl));
                X = Math.Cos(Alpha);

                // Uses the same quadrant fix as before, so the right ascension lands between 0 and
                // 360 degrees.
                var newAlpha = Math.Atan(Y / X);
                if (X < 0) newAlpha += 4 * Math.Atan(1);
                if (newAlpha < 0) newAlpha += 8 * Math.Atan(1);
                newAlpha *= 180.0 / GTypes.PI;

                // Declination comes from asin, which limits it to -90 to +90 degrees. It is
                // computed from the same Alpha and Delta radians as the right ascension.
                var newDelta = Math.Asin((Math.Sin(Delta) * Math.Cos(EclObl)) +
                    (Math.Cos(Delta) * Math.Sin(EclObl) * Math.Sin(Alpha))) * 180.0 / GTypes.PI;

                // Alpha now holds right ascension in degrees. For example, 90 degrees corresponds
                // to 6 hours once divided by 15.
                Alpha = newAlpha; //' in degree

                var dHr = 0;
                var dMn = 0;
                var decS = 0.0;
                calc.DecimalToHMS(Alpha / 15.0, ref dHr, ref dMn, ref decS);

                var dDeg = 0;
                var dMin = 0;
                double decSec = 0;
                calc.DecimalToHMS(newDelta, ref dDeg, ref dMin, ref decSec);

                // Calculate Rise and Set times
                rs.CalcObjectRiseSetTimes(gLongitude,                   // longitude
                                        gLatitude,                      // latitude
                                        DayLightSavingsPeriod(),        // only 0 or 1 can be passed
                                        gTZ.TotalHours, gLocalDateTime, // TZ is a time span
                                        Alpha / 15.0, newDelta, 0.56666);

                // The rise/set call above receives right ascension in hours (Alpha / 15),
                // declination in degrees, the time-zone offset as fractional hours (+05:30 gives
                // 5.5) and a DST flag of 0 or 1. Its results are read straight from the shared
                // instance.
                double RiseLCT = rs.RiseLCT;
                double SetLCT = rs.SetLCT;

                int h = 0;
                int m = 0;
                double dblSec = 0;
                // Only the hour and minute parts are kept. dblSec is shared as scratch by both
                // conversions, and its value is never shown.
                calc.DecimalToHMS(RiseLCT, ref h, ref m, ref dblSec);
                int shr = 0;
                int smin = 0;
                calc.DecimalToHMS(SetLCT, ref shr, ref smin, ref dblSec);

                switch (pPlanet)
                {
                    // Writes the numeric RA and Dec, their string forms and the rise and set
                    // strings for the requested body only. All has no case here.
                    case GTypes.EPlanet.Sun:
                        SunRA = Alpha;
                        SunRAStr = ConvertDatesTimes.ConvertHourAngleToHMS(SunRA);
                        SunDec = newDelta;
                        SunDecStr = ConvertDatesTimes.ConvertDegreesToDMS(SunDec);
                        // The "00" format pads to two digits, so hour 6 and minute 5 give "06:05".
                        SunriseTime = Strings.Format(h, "00") + ":" + Strings.Format(m, "00");
                        SunsetTime = Strings.Format(shr, "00") + ":" + Strings.Format(smin, "00");
                        break;
                    case GTypes.EPlanet.Mercury:
                        MercuryRA = Alpha;
                        MercuryRAStr = ConvertDatesTimes.ConvertHourAngleToHMS(MercuryRA);
                        MercuryDec = newDelta;
                        MercuryDecStr = ConvertDatesTimes.ConvertDegreesToDMS(MercuryDec);
                        MercuryriseTime = Strings.Format(h, "00") + ":" + Strings.Format(m, "00");
                        MercurysetTime = Strings.Format(shr, "00") + ":" + Strings.Format(smin, "00");
                        break;
                    case GTypes.EPlanet.Venus:
                        VenusRA = Alpha;
                        VenusRAStr = ConvertDatesTimes.ConvertHourAngleToHMS(VenusRA);
                        VenusDec = newDelta;
                        VenusDecStr = ConvertDatesTimes.ConvertDegreesToDMS(VenusDec);
                        VenusriseTime = Strings.Format(h, "00") + ":" + Strings.Format(m, "00");
                        VenussetTime = Strings.Format(shr, "00") + ":" + Strings.Format(smin, "00");
                        break;
                    // This case is reached only when pPlanet is Earth itself.
                    case GTypes.EPlanet.Earth:
                        EarthRA = Alpha;
                        EarthRAStr = ConvertDatesTimes.ConvertHourAngleToHMS(EarthRA);
                        EarthDec = newDelta;
                        EarthDecStr = ConvertDatesTimes.ConvertDegreesToDMS(EarthDec);
                        EarthriseTime = Strings.Format(h, "00") + ":" + Strings.Format(m, "00");
                        EarthsetTime = Strings.Format(shr, "00") + ":" + Strings.Format(smin, "00");
                        break;
                    case GTypes.EPlanet.Mars:
                        MarsRA = Alpha;
                        MarsRAStr = ConvertDatesTimes.ConvertHourAngleToHMS(MarsRA);
                        MarsDec = newDelta;
                        MarsDecStr = ConvertDatesTimes.ConvertDegreesToDMS(MarsDec);
                        MarsriseTime = Strings.Format(h, "00") + ":" + Strings.Format(m, "00");
                        MarssetTime = Strings.Format(shr, "00") + ":" + Strings.Format(smin, "00");
                        break;
                    case GTypes.EPlanet.Jupiter:
                        JupiterRA = Alpha;
                        JupiterRAStr = ConvertDatesTimes.ConvertHourAngleToHMS(JupiterRA);
                        JupiterDec = newDelta;
                        JupiterDecStr = ConvertDatesTimes.ConvertDegreesToDMS(JupiterDec);
                        JupiterriseTime = Strings.Format(h, "00") + ":" + Strings.Format(m, "00");
                        JupitersetTime = Strings.Format(shr, "00") + ":" + Strings.Format(smin, "00");
                        break;
                    case GTypes.EPlanet.Saturn:
                        SaturnRA = Alpha;
                        SaturnRAStr = ConvertDatesTimes.ConvertHourAngleToHMS(SaturnRA);
                        SaturnDec = newDelta;
                        SaturnDecStr = ConvertDatesTimes.ConvertDegreesToDMS(SaturnDec);
                        SaturnriseTime = Strings.Format(h, "00") + ":" + Strings.Format(m, "00");
                        SaturnsetTime = Strings.Format(shr, "00") + ":" + Strings.Format(smin, "00");
                        break;
                    case GTypes.EPlanet.Uranus:
                        UranusRA = Alpha;
                        UranusRAStr = ConvertDatesTimes.ConvertHourAngleToHMS(UranusRA);
                        UranusDec = newDelta;
                        UranusDecStr = ConvertDatesTimes.ConvertDegreesToDMS(UranusDec);
                        UranusriseTime = Strings.Format(h, "00") + ":" + Strings.Format(m, "00");
                        UranussetTime = Strings.Format(shr, "00") + ":" + Strings.Format(smin, "00");
                        break;
                    case GTypes.EPlanet.Neptune:
                        NeptuneRA = Alpha;
                        NeptuneRAStr = ConvertDatesTimes.ConvertHourAngleToHMS(NeptuneRA);
                        NeptuneDec = newDelta;
                        NeptuneDecStr = ConvertDatesTimes.ConvertDegreesToDMS(NeptuneDec);
                        NeptuneriseTime = Strings.Format(h, "00") + ":" + Strings.Format(m, "00");
                        NeptunesetTime = Strings.Format(shr, "00") + ":" + Strings.Format(smin, "00");
                        break;
                    case GTypes.EPlanet.Pluto:
                        PlutoRA = Alpha;
                        PlutoRAStr = ConvertDatesTimes.ConvertHourAngleToHMS(PlutoRA);
                        PlutoDec = newDelta;
                        PlutoDecStr = ConvertDatesTimes.ConvertDegreesToDMS(PlutoDec);
                        PlutoriseTime = Strings.Format(h, "00") + ":" + Strings.Format(m, "00");
                        PlutosetTime = Strings.Format(shr, "00") + ":" + Strings.Format(smin, "00");
                        break;
                }
            }
            catch (Exception ex)
            {
                // The exception is reported with this method's name and not rethrown. Properties
                // written before the failure keep their new values, and later ones keep the old.
                AwbMsg.MsgFatal(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return;

            // local routine
            int DayLightSavingsPeriod()
            {
                // This local function captures cbTimeZonesSelectedValue and gLocalDateTime from
                // the enclosing method. It returns 1 when that local time falls in the zone's
                // daylight-saving period and 0 otherwise.
                int uk_dst = 0;
                // FindSystemTimeZoneById throws when the id is unknown. The call happens inside
                // the outer try, so the failure ends up in its catch.
                var tzi = TimeZoneInfo.FindSystemTimeZoneById(cbTimeZonesSelectedValue);
                if (tzi.IsDaylightSavingTime(gLocalDateTime))
                {
                    uk_dst = 1;
                }
                return uk_dst;
            }
        }
        /// <summary>
        /// Runs one body's series, or all of them, for a Julian date and writes the result into the
        /// matching L, B and R properties. The caller must read those properties before the next
        /// call replaces them.
        /// </summary>
        private void CalcPlanetLBR(double pJulianDate, DateTime pUTCalcDate, GTypes.EPlanet pPlanet)
        {
            try
            {

                // Note: methods use degrees for angular measurements.

                var t = ((pJulianDate - 2451545.0) / 365250.0);

                // t counts Julian millennia from JD 2451545.0. For example, JD 2460000.5 gives
                // 8455.5 / 365250, about 0.02315.
                switch (pPlanet)
                {
                    case GTypes.EPlanet.Sun:
                        CalcSunLBR(t);
                        break;
                    case GTypes.EPlanet.Mercury:
                        CalcMercuryLBR(t);
                        break;
                    case GTypes.EPlanet.Venus:
                        CalcVenusLBR(t);
                        break;
                    case GTypes.EPlanet.Earth:
                        CalcEarthLBR(t);
                        break;
                    case GTypes.EPlanet.Mars:
                        CalcMarsLBR(t);
                        break;
                    case GTypes.EPlanet.Jupiter:
                        CalcJupiterLBR(t);
                        break;
                    case GTypes.EPlanet.Saturn:
                        CalcSaturnLBR(t);
                        break;
                    case GTypes.EPlanet.Uranus:
                        CalcUranusLBR(t);
                        break;
                    case GTypes.EPlanet.Neptune:
                        CalcNeptuneLBR(t);
                        break;
                    case GTypes.EPlanet.Pluto:
                        // Pluto's routine takes the calendar date instead of t, so the Julian date
                        // passed in has no effect on Pluto.
                        CalcPlutoLBR(pUTCalcDate);
                        break;
                    case GTypes.EPlanet.All:
                        // All goes to CalcAllLBR with both the millennia value and the date.
                        CalcAllLBR(t, pUTCalcDate);
                        break;
                }
            }
            catch (Exception ex)
            {
                AwbMsg.MsgFatal(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return;
        }
        //' VSOP87LBR.exe code "All (apart basic Moon theory and positions of lunar node,
        //' perigee and apogee)" is based on precise formulae, taken from the VSOP-87
        //' Theory as published in Duriez, L., Planetary theories, Bureau les Longitudes, 1994.
        private void CalcAllLBR(double pt, DateTime pCalDt)
        {
            try
            {
                // Refreshes every planet and Pluto in one pass. The Sun is not included, so the
                // Sun properties keep their earlier values.
                CalcMercuryLBR(pt);
                CalcVenusLBR(pt);
                CalcEarthLBR(pt);
                CalcMarsLBR(pt);
                CalcJupiterLBR(pt);
                CalcSaturnLBR(pt);
                CalcUranusLBR(pt);
                CalcNeptuneLBR(pt);
                CalcPlutoLBR(pCalDt);
            }
            catch (Exception ex)
            {
                AwbMsg.MsgFatal(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return;
        }
        /// <summary>
        /// Turns radian L and B into degrees and brings L into the range 0 up to 360. B is
        /// converted but not range-reduced.
        /// </summary>
        private static void AdjustLandB(ref double pL, ref double pB)
        {
            //' keep valid range

            try
            {
                pB *= 180.0 / GTypes.PI;
                pL *= 180.0 / GTypes.PI;

                if (Math.Abs(pL) >= 360.0)
                {
                    // Conversion.Int rounds down, so negative values are reduced as well. For
                    // example, 730 becomes 730 - 720 = 10, and -400 becomes -400 + 720 = 320.
                    pL -= (360.0 * Conversion.Int(pL / 360.0));
                }
                if (pL < 0.0)
                {
                    // Small negative values below 360 in size skip the step above. For example,
                    // -10 becomes 350.
                    pL += 360;
                }
            }
            catch (Exception ex)
            {
                AwbMsg.MsgFatal(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return;
        }
        /// <summary>
        /// Adds the six term groups of each coordinate, evaluated at the same pt. R needs no angle
        /// adjustment and is stored as summed.
        /// </summary>
        private void CalcMercuryLBR(double pt)
        {
            //' VSOP87 calcs moved to VSOP87Lib

            try
            {
                MercuryL = VSOP87Lib.MercuryLBR.MercuryL0(pt) + VSOP87Lib.MercuryLBR.MercuryL1(pt) + VSOP87Lib.MercuryLBR.MercuryL2(pt) +
                        VSOP87Lib.MercuryLBR.MercuryL3(pt) + VSOP87Lib.MercuryLBR.MercuryL4(pt) + VSOP87Lib.MercuryLBR.MercuryL5(pt);

                MercuryB = VSOP87Lib.MercuryLBR.MercuryB0(pt) + VSOP87Lib.MercuryLBR.MercuryB1(pt) + VSOP87Lib.MercuryLBR.MercuryB2(pt) +
                        VSOP87Lib.MercuryLBR.MercuryB3(pt) + VSOP87Lib.MercuryLBR.MercuryB4(pt) + VSOP87Lib.MercuryLBR.MercuryB5(pt);

                MercuryR = VSOP87Lib.MercuryLBR.MercuryR0(pt) + VSOP87Lib.MercuryLBR.MercuryR1(pt) + VSOP87Lib.MercuryLBR.MercuryR2(pt) +
                    VSOP87Lib.MercuryLBR.MercuryR3(pt) + VSOP87Lib.MercuryLBR.MercuryR4(pt) + VSOP87Lib.MercuryLBR.MercuryR5(pt);

                //' the VSOP87 results are in radians, not degrees - make adjustments
                double l = MercuryL;
                double b = MercuryB;
                // C# cannot pass properties by ref, so L and B go through the locals l and b and
                // are written back afterwards.
                AdjustLandB(ref l, ref b);
                MercuryL = l;
                MercuryB = b;
            }
            catch (Exception ex)
            {
                AwbMsg.MsgFatal(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return;
        }
        /// <summary>
        /// Uses the same pattern as Mercury, with the Venus term groups. VenusR is stored unchanged
        /// for LReal in CalculatePlanetPosition.
        /// </summary>
        private void CalcVenusLBR(double pt)
        {
            try
            {
                VenusL = VSOP87Lib.VenusLBR.VenusL0(pt) + VSOP87Lib.VenusLBR.VenusL1(pt) + VSOP87Lib.VenusLBR.VenusL2(pt) +
                                VSOP87Lib.VenusLBR.VenusL3(pt) + VSOP87Lib.VenusLBR.VenusL4(pt) + VSOP87Lib.VenusLBR.VenusL5(pt);

                VenusB = VSOP87Lib.VenusLBR.VenusB0(pt) + VSOP87Lib.VenusLBR.VenusB1(pt) + VSOP87Lib.VenusLBR.VenusB2(pt) +
                    VSOP87Lib.VenusLBR.VenusB3(pt) + VSOP87Lib.VenusLBR.VenusB4(pt) + VSOP87Lib.VenusLBR.VenusB5(pt);

                VenusR = VSOP87Lib.VenusLBR.VenusR0(pt) + VSOP87Lib.VenusLBR.VenusR1(pt) + VSOP87Lib.VenusLBR.VenusR2(pt) +
                            VSOP87Lib.VenusLBR.VenusR3(pt) + VSOP87Lib.VenusLBR.VenusR4(pt) + VSOP87Lib.VenusLBR.VenusR5(pt);

                //' the VSOP87 results are in radians, not degrees - make adjustments
                double l = VenusL;
                double b = VenusB;
                // After this call VenusL lies between 0 and 360 degrees, and VenusB is in degrees.
                AdjustLandB(ref l, ref b);
                VenusL = l;
                VenusB = b;
            }
            catch (Exception ex)
            {
                AwbMsg.MsgFatal(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return;
        }
        /// <summary>
        /// Derives the Sun's geocentric position from Earth's heliocentric series. SunR equals
        /// Earth's distance, because the Sun-Earth distance is the same from either end.
        /// </summary>
        private void CalcSunLBR(double pt)
        {
            try
            {
                SunL = VSOP87Lib.EarthLBR.EarthL0(pt) + VSOP87Lib.EarthLBR.EarthL1(pt) + VSOP87Lib.EarthLBR.EarthL2(pt) +
                                VSOP87Lib.EarthLBR.EarthL3(pt) + VSOP87Lib.EarthLBR.EarthL4(pt) + VSOP87Lib.EarthLBR.EarthL5(pt);

                SunB = VSOP87Lib.EarthLBR.EarthB0(pt) + VSOP87Lib.EarthLBR.EarthB1(pt) + VSOP87Lib.EarthLBR.EarthB2(pt) +
                    VSOP87Lib.EarthLBR.EarthB3(pt) + VSOP87Lib.EarthLBR.EarthB4(pt) + VSOP87Lib.EarthLBR.EarthB5(pt);

                SunR = VSOP87Lib.EarthLBR.EarthR0(pt) + VSOP87Lib.EarthLBR.EarthR1(pt) + VSOP87Lib.EarthLBR.EarthR2(pt) +
                            VSOP87Lib.EarthLBR.EarthR3(pt) + VSOP87Lib.EarthLBR.EarthR4(pt) + VSOP87Lib.EarthLBR.EarthR5(pt);

                //' the VSOP87 results are in radians, not degrees - make adjustments
                SunL *= 180.0 / GTypes.PI;
                // The Sun lies opposite Earth, so 180 is added after converting to degrees. For
                // example, an Earth L of 1.0 radian gives 57.2958 + 180 = 237.2958 degrees.
                SunL += 180.0;
                if (Math.Abs(SunL) >= 360.0)
                {
                    SunL -= (360.0 * Conversion.Int(SunL / 360.0));
                }

                if (SunL < 0.0)
                {
                    SunL += 360;
                }

                SunB *= (180.0 / GTypes.PI);
                // Negating B completes the point reflection of Earth's direction. This is why
                // CalculatePlanetPosition does not subtract an Earth vector for the Sun.
                SunB = -SunB;
            }
            catch (Exception ex)
            {
                AwbMsg.MsgFatal(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return;
        }
        /// <summary>
        /// Fills the Earth properties that CalculatePlanetPosition reads both for the Earth vector
        /// and for AccR.
        /// </summary>
        private void CalcEarthLBR(double pt)
        {
            try
            {
                EarthL = VSOP87Lib.EarthLBR.EarthL0(pt) + VSOP87Lib.EarthLBR.EarthL1(pt) + VSOP87Lib.EarthLBR.EarthL2(pt) +
                                VSOP87Lib.EarthLBR.EarthL3(pt) + VSOP87Lib.EarthLBR.EarthL4(pt) + VSOP87Lib.EarthLBR.EarthL5(pt);

                EarthB = VSOP87Lib.EarthLBR.EarthB0(pt) + VSOP87Lib.EarthLBR.EarthB1(pt) + VSOP87Lib.EarthLBR.EarthB2(pt) +
                    VSOP87Lib.EarthLBR.EarthB3(pt) + VSOP87Lib.EarthLBR.EarthB4(pt) + VSOP87Lib.EarthLBR.EarthB5(pt);

                EarthR = VSOP87Lib.EarthLBR.EarthR0(pt) + VSOP87Lib.EarthLBR.EarthR1(pt) + VSOP87Lib.EarthLBR.EarthR2(pt) +
                            VSOP87Lib.EarthLBR.EarthR3(pt) + VSOP87Lib.EarthLBR.EarthR4(pt) + VSOP87Lib.EarthLBR.EarthR5(pt);

                //' the VSOP87 results are in radians, not degrees - make adjustments
                double l = EarthL;
                double b = EarthB;
                AdjustLandB(ref l, ref b);
                EarthL = l;
                EarthB = b;
            }
            catch (Exception ex)
            {
                AwbMsg.MsgFatal(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return;
        }
        /// <summary>
        /// Uses the same pattern with the Mars term groups. MarsR becomes LReal for the phase angle
        /// and the magnitude.
        /// </summary>
        private void CalcMarsLBR(double pt)
        {
            try
            {
                MarsL = VSOP87Lib.MarsLBR.MarsL0(pt) + VSOP87Lib.MarsLBR.MarsL1(pt) + VSOP87Lib.MarsLBR.MarsL2(pt) +
                                            VSOP87Lib.MarsLBR.MarsL3(pt) + VSOP87Lib.MarsLBR.MarsL4(pt) + VSOP87Lib.MarsLBR.MarsL5(pt);

                MarsB = VSOP87Lib.MarsLBR.MarsB0(pt) + VSOP87Lib.MarsLBR.MarsB1(pt) + VSOP87Lib.MarsLBR.MarsB2(pt) +
                    VSOP87Lib.MarsLBR.MarsB3(pt) + VSOP87Lib.MarsLBR.MarsB4(pt) + VSOP87Lib.MarsLBR.MarsB5(pt);

                MarsR = VSOP87Lib.MarsLBR.MarsR0(pt) + VSOP87Lib.MarsLBR.MarsR1(pt) + VSOP87Lib.MarsLBR.MarsR2(pt) +
                                        VSOP87Lib.MarsLBR.MarsR3(pt) + VSOP87Lib.MarsLBR.MarsR4(pt) + VSOP87Lib.MarsLBR.MarsR5(pt);

                //' the VSOP87 results are in radians, not degrees - make adjustments
                double l = MarsL;
                double b = MarsB;
                AdjustLandB(ref l, ref b);
                MarsL = l;
                MarsB = b;
            }
            catch (Exception ex)
            {
                AwbMsg.MsgFatal(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return;
        }
        /// <summary>
        /// Uses the same pattern with the Jupiter term groups. All three sums are evaluated at the
        /// same pt before any conversion.
        /// </summary>
        private void CalcJupiterLBR(double pt)
        {
            try
            {
                JupiterL = VSOP87Lib.JupiterLBR.JupiterL0(pt) + VSOP87Lib.JupiterLBR.JupiterL1(pt) + VSOP87Lib.JupiterLBR.JupiterL2(pt) +
                                        VSOP87Lib.JupiterLBR.JupiterL3(pt) + VSOP87Lib.JupiterLBR.JupiterL4(pt) + VSOP87Lib.JupiterLBR.JupiterL5(pt);

                JupiterB = VSOP87Lib.JupiterLBR.JupiterB0(pt) + VSOP87Lib.JupiterLBR.JupiterB1(pt) + VSOP87Lib.JupiterLBR.JupiterB2(pt) +
                    VSOP87Lib.JupiterLBR.JupiterB3(pt) + VSOP87Lib.JupiterLBR.JupiterB4(pt) + VSOP87Lib.JupiterLBR.JupiterB5(pt);

                JupiterR = VSOP87Lib.JupiterLBR.JupiterR0(pt) + VSOP87Lib.JupiterLBR.JupiterR1(pt) + VSOP87Lib.JupiterLBR.JupiterR2(pt) +
                                        VSOP87Lib.JupiterLBR.JupiterR3(pt) + VSOP87Lib.JupiterLBR.JupiterR4(pt) + VSOP87Lib.JupiterLBR.JupiterR5(pt);

                //' the VSOP87 results are in radians, not degrees - make adjustments
                double l = JupiterL;
                double b = JupiterB;
                AdjustLandB(ref l, ref b);
                JupiterL = l;
                JupiterB = b;
            }
            catch (Exception ex)
            {
                AwbMsg.MsgFatal(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return;
        }
        /// <summary>
        /// Uses the same pattern with the Saturn term groups. Only L and B pass through
        /// AdjustLandB.
        /// </summary>
        private void CalcSaturnLBR(double pt)
        {
            try
            {
                SaturnL = VSOP87Lib.SaturnLBR.SaturnL0(pt) + VSOP87Lib.SaturnLBR.SaturnL1(pt) + VSOP87Lib.SaturnLBR.SaturnL2(pt) +
                                        VSOP87Lib.SaturnLBR.SaturnL3(pt) + VSOP87Lib.SaturnLBR.SaturnL4(pt) + VSOP87Lib.SaturnLBR.SaturnL5(pt);

                SaturnB = VSOP87Lib.SaturnLBR.SaturnB0(pt) + VSOP87Lib.SaturnLBR.SaturnB1(pt) + VSOP87Lib.SaturnLBR.SaturnB2(pt) +
                    VSOP87Lib.SaturnLBR.SaturnB3(pt) + VSOP87Lib.SaturnLBR.SaturnB4(pt) + VSOP87Lib.SaturnLBR.SaturnB5(pt);

                SaturnR = VSOP87Lib.SaturnLBR.SaturnR0(pt) + VSOP87Lib.SaturnLBR.SaturnR1(pt) + VSOP87Lib.SaturnLBR.SaturnR2(pt) +
                                        VSOP87Lib.SaturnLBR.SaturnR3(pt) + VSOP87Lib.SaturnLBR.SaturnR4(pt) + VSOP87Lib.SaturnLBR.SaturnR5(pt);

                //' the VSOP87 results are in radians, not degrees - make adjustments
                double l = SaturnL;
                double b = SaturnB;
                AdjustLandB(ref l, ref b);
                SaturnL = l;
                SaturnB = b;
            }
            catch (Exception ex)
            {
                AwbMsg.MsgFatal(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return;
        }
        /// <summary>
        /// Uses the same pattern with the Uranus term groups. The results feed the Uranus
        /// magnitude, which has no phase term.
        /// </summary>
        private void CalcUranusLBR(double pt)
        {
            try
            {
                UranusL = VSOP87Lib.UranusLBR.UranusL0(pt) + VSOP87Lib.UranusLBR.UranusL1(pt) + VSOP87Lib.UranusLBR.UranusL2(pt) +
                                        VSOP87Lib.UranusLBR.UranusL3(pt) + VSOP87Lib.UranusLBR.UranusL4(pt) + VSOP87Lib.UranusLBR.UranusL5(pt);

                UranusB = VSOP87Lib.UranusLBR.UranusB0(pt) + VSOP87Lib.UranusLBR.UranusB1(pt) + VSOP87Lib.UranusLBR.UranusB2(pt) +
                    VSOP87Lib.UranusLBR.UranusB3(pt) + VSOP87Lib.UranusLBR.UranusB4(pt) + VSOP87Lib.UranusLBR.UranusB5(pt);

                UranusR = VSOP87Lib.UranusLBR.UranusR0(pt) + VSOP87Lib.UranusLBR.UranusR1(pt) + VSOP87Lib.UranusLBR.UranusR2(pt) +
                                        VSOP87Lib.UranusLBR.UranusR3(pt) + VSOP87Lib.UranusLBR.UranusR4(pt) + VSOP87Lib.UranusLBR.UranusR5(pt);

                //' the VSOP87 results are in radians, not degrees - make adjustments
                double l = UranusL;
                double b = UranusB;
                AdjustLandB(ref l, ref b);
                UranusL = l;
                UranusB = b;
            }
            catch (Exception ex)
            {
                AwbMsg.MsgFatal(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return;
        }
        /// <summary>
        /// Uses the same pattern with the Neptune term groups. NeptuneL is reduced to the range 0
        /// up to 360 by AdjustLandB.
        /// </summary>
        private void CalcNeptuneLBR(double pt)
        {
            try
            {
                NeptuneL = VSOP87Lib.NeptuneLBR.NeptuneL0(pt) + VSOP87Lib.NeptuneLBR.NeptuneL1(pt) + VSOP87Lib.NeptuneLBR.NeptuneL2(pt) +
                                        VSOP87Lib.NeptuneLBR.NeptuneL3(pt) + VSOP87Lib.NeptuneLBR.NeptuneL4(pt) + VSOP87Lib.NeptuneLBR.NeptuneL5(pt);

                NeptuneB = VSOP87Lib.NeptuneLBR.NeptuneB0(pt) + VSOP87Lib.NeptuneLBR.NeptuneB1(pt) + VSOP87Lib.NeptuneLBR.NeptuneB2(pt) +
                    VSOP87Lib.NeptuneLBR.NeptuneB3(pt) + VSOP87Lib.NeptuneLBR.NeptuneB4(pt) + VSOP87Lib.NeptuneLBR.NeptuneB5(pt);

                NeptuneR = VSOP87Lib.NeptuneLBR.NeptuneR0(pt) + VSOP87Lib.NeptuneLBR.NeptuneR1(pt) + VSOP87Lib.NeptuneLBR.NeptuneR2(pt) +
                                        VSOP87Lib.NeptuneLBR.NeptuneR3(pt) + VSOP87Lib.NeptuneLBR.NeptuneR4(pt) + VSOP87Lib.NeptuneLBR.NeptuneR5(pt);

                //' the VSOP87 results are in radians, not degrees - make adjustments
                double l = NeptuneL;
                double b = NeptuneB;
                AdjustLandB(ref l, ref b);
                NeptuneL = l;
                NeptuneB = b;
            }
            catch (Exception ex)
            {
                AwbMsg.MsgFatal(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return;
        }
        /// <summary>
        /// Pluto is computed from the date alone with a trigonometric fit. Its L and B are produced
        /// directly in degrees and skip AdjustLandB, so L is not reduced to 0 up to 360. Downstream
        /// code only takes its sine and cosine.
        /// </summary>
        private void CalcPlutoLBR(DateTime pDt)
        {
            try
            {
                //' Julien Meeus, Astronomical Algorithms, offers low accuracy formulae based on VSOP87 Pluto only
                //' Chapter 35 Positions of the planets
                //' Mean Distances
                //' Pluto	39.4817

                double dty = 367.0 * pDt.Year - (7.0 * (pDt.Year + ((pDt.Month + 9.0) / 12.0)) / 4.0) + (275.0 * pDt.Month / 9.0) + pDt.Day - 730530.0;
                // dty is a day count built from the year, month and day of pDt, ignoring the time
                // of day. For 1 January 2000, 734000 - 3501.458 + 30.556 + 1 - 730530 gives about
                // 0.1.
                var msa = 50.03 + 0.033459652 * dty;
                // msa and cma are angles in degrees that grow linearly with dty. For example, cma
                // is about 238.95 at dty of about 0.1.
                var cma = 238.95 + 0.003968789 * dty;
                // PlutoL is a constant plus a linear drift plus harmonics of cma up to 6 × cma,
                // and one term in msa - cma. Each angle is converted to radians with PI / 180
                // before sin or cos is taken.
                PlutoL =
                    238.9508E0 + 0.00400703E0 * dty - 19.799E0 * Math.Sin(GTypes.PI / 180.0 * cma) + 19.848E0 * Math.Cos(GTypes.PI / 180.0 * cma)
                      + .897E0 * Math.Sin(GTypes.PI / 180.0 * 2.0 * cma) - 4.956E0 * Math.Cos(GTypes.PI / 180.0 * 2.0 * cma) + .610E0 * Math.Sin(GTypes.PI / 180.0 * 3.0 * cma)
                      + 1.211E0 * Math.Cos(GTypes.PI / 180.0 * 3.0 * cma) - .341E0 * Math.Sin(GTypes.PI / 180.0 * 4.0 * cma) - .190E0 * Math.Cos(GTypes.PI / 180.0 * 4.0 * cma)
                      + .128E0 * Math.Sin(GTypes.PI / 180.0 * 5.0 * cma) - .034E0 * Math.Cos(GTypes.PI / 180.0 * 5.0 * cma) - .038E0 * Math.Sin(GTypes.PI / 180.0 * 6.0 * cma)
                      + .031E0 * Math.Cos(GTypes.PI / 180.0 * 6.0 * cma) + .020E0 * Math.Sin(GTypes.PI / 180.0 * (msa - cma)) - .01E0 * Math.Cos(GTypes.PI / 180.0 * (msa - cma));
                // PlutoB uses the same harmonic pattern in degrees. Its constant and linear parts
                // are replaced by a single offset of -3.9082.
                PlutoB =
                    -3.9082E0 - 5.453E0 * Math.Sin(GTypes.PI / 180.0 * cma) - 14.975E0 * Math.Cos(GTypes.PI / 180.0 * cma) + 3.527E0 * Math.Sin(GTypes.PI / 180.0 * 2.0 * cma)
                      + 1.673E0 * Math.Cos(GTypes.PI / 180.0 * 2.0 * cma) - 1.051E0 * Math.Sin(GTypes.PI / 180.0 * 3.0 * cma) + .328E0 * Math.Cos(GTypes.PI / 180.0 * 3.0 * cma)
                      + .179E0 * Math.Sin(GTypes.PI / 180.0 * 4.0 * cma) - .292E0 * Math.Cos(GTypes.PI / 180.0 * 4.0 * cma) + .019E0 * Math.Sin(GTypes.PI / 180.0 * 5.0 * cma)
                      + .100E0 * Math.Cos(GTypes.PI / 180.0 * 5.0 * cma) - .031E0 * Math.Sin(GTypes.PI / 180.0 * 6.0 * cma) - .026E0 * Math.Cos(GTypes.PI / 180.0 * 6.0 * cma)
                      + .011E0 * Math.Cos(GTypes.PI / 180.0 * (msa - cma));
                // PlutoR uses a constant of 40.72 plus harmonics up to 3 × cma, in the same
                // distance unit that R carries for the other bodies.
                PlutoR =
                  40.72E0 + 6.68E0 * Math.Sin(GTypes.PI / 180.0 * cma) + 6.90E0 * Math.Cos(GTypes.PI / 180.0 * cma) - 1.18E0 * Math.Sin(GTypes.PI / 180.0 * 2.0 * cma)
                    - .03E0 * Math.Cos(GTypes.PI / 180.0 * 2.0 * cma) + .15E0 * Math.Sin(GTypes.PI / 180.0 * 3.0 * cma) - .14E0 * Math.Cos(GTypes.PI / 180.0 * 3.0 * cma);
            }
            catch (Exception ex)
            {
                AwbMsg.MsgFatal(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return;
        }
    }
}

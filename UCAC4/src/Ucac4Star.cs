/*
 * Searches binary zone files under a root folder for stars inside a circle on the sky and returns
 * them as Ucac4Star objects. QueryCone turns the circle's declination span into a range of zone
 * numbers, then passes each existing zone file to ReadZone, which appends matches to one shared
 * list. ReadZone reads fixed 78-byte records in order, rejects by right ascension first, moves
 * each remaining star by proper motion to the requested epoch, and keeps it if InsideConeFast
 * accepts it. The reader holds only the folder path, so separate queries share no other state.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace UCAC4;

public class Ucac4Star
{
    /// <summary>
    /// Degrees, after ReadZone has applied proper motion to the query epoch.
    /// </summary>
    public double RAdeg { get; set; }

    public double DEdeg { get; set; }

    public double Mag1 { get; set; }

    /// <summary>
    /// Magnitude number 2.
    /// </summary>
    public double Mag2 { get; set; }

    /// <summary>
    /// Proper motion, mas per year.
    /// </summary>
    public double PmRA { get; set; }

    /// <summary>
    /// Proper motion, mas per year.
    /// </summary>
    public double PmDE { get; set; }

    /// <summary>
    /// Copied unchanged from byte 13 of the record.
    /// </summary>
    public byte ObjectType { get; set; }

    /// <summary>
    /// Copied unchanged from byte 14 of the record.
    /// </summary>
    public byte DoubleStarFlag { get; set; }

    public override string ToString()
    {
        return $"{RAdeg:F6} {DEdeg:F6} {Mag1:F2}";
    }

    #region UCAC4 Reader

    /// <summary>
    /// UCAC4 zone reader.
    /// </summary>
    /// <param name="pFolderPath">UCAC4 root data folder.</param>
    public class Ucac4Reader(string pFolderPath)
    {
        private const int RecordSize = 78;
        /// <summary>
        /// Equals 1 / 3,600,000, turning milliarcseconds into degrees.
        /// </summary>
        private const double MasToDeg = 2.7777777777777776e-07;

        private readonly string _UCAC4DataFolderPath = pFolderPath;

        /// <summary>
        /// Query UCAC4 for objects, X/Y are in center.
        /// </summary>
        /// <param name="radiusDeg">Cone radius deg.</param>
        /// <returns>Star list within the search cone.</returns>
        public List<Ucac4Star> QueryCone(
            double raDeg,
            double decDeg,
            double radiusDeg,
            double epochYear = 2000.0)
        {
            List<Ucac4Star> stars = [];

            // Limit query within cone.
            int zoneFrom = GetZone(decDeg - radiusDeg);
            // Clamping in GetZone keeps both ends in 1..900, so a cone reaching past a pole still
            // yields a valid range.
            int zoneTo = GetZone(decDeg + radiusDeg);
            // Squared radius lets InsideConeFast compare without a square root.
            double r2 = radiusDeg * radiusDeg;

            // Improved computation of X.
            double cosDec = Math.Cos(DegToRad(decDeg));

            for (int z = zoneFrom; z <= zoneTo; z++)
            {
                // Zone numbers are zero-padded to three digits, so zone 7 opens file z007.
                string path = Path.Combine(_UCAC4DataFolderPath, $"z{z:D3}");

                if (!File.Exists(path))
                {
                    // A missing zone file is skipped and adds no stars.
                    continue;
                }

                ReadZone(path, raDeg, decDeg, radiusDeg, r2, cosDec, epochYear, stars);
            }

            return stars;
        }

        private void ReadZone(
            string file,
            double ra0,
            double dec0,
            double radiusDeg,
            double radius2,
            double cosDec0,
            double epochYear,
            List<Ucac4Star> outputStarList)
        {
            using var fs = new FileStream(file, FileMode.Open, FileAccess.Read);
            using var br = new BinaryReader(fs);

            // Trailing bytes shorter than a whole record are ignored.
            long records = fs.Length / RecordSize;

            byte[] buffer = new byte[RecordSize];

            // UCAC4 data epoch J2000
            // Proper motion is in mas/year.
            double dt = epochYear - 2000.0;

            for (long i = 0; i < records; i++)
            {
                _ = br.Read(buffer, 0, RecordSize);

                int raRaw = BitConverter.ToInt32(buffer, 0);
                int deRaw = BitConverter.ToInt32(buffer, 4);

                double ra = raRaw * MasToDeg;
                double dec = (deRaw * MasToDeg) - 90.0;

                // Cheap reject on the catalog position before the other fields are read; the
                // window widens by 1/cos(dec). Example: radius 0.5 at dec 60 gives 0.5/0.5 + 0.01
                // = 1.01 degrees.
                if (Math.Abs(ra - ra0) > (radiusDeg / cosDec0) + 0.01)
                {
                    continue;
                }

                short mag1Raw = BitConverter.ToInt16(buffer, 8);
                short mag2Raw = BitConverter.ToInt16(buffer, 10);

                short pmraRaw = BitConverter.ToInt16(buffer, 24);
                short pmdeRaw = BitConverter.ToInt16(buffer, 26);

                double pmra = pmraRaw / 10.0;
                double pmde = pmdeRaw / 10.0;

                // Milliarcsecond motion times years, divided by 3,600,000, gives degrees; 100
                // mas/yr over 20 years moves 0.000556 degrees. The RA shift is added without a
                // cos(dec) factor.
                ra += pmra * dt / 3600000.0;
                dec += pmde * dt / 3600000.0;

                // The final test uses the position moved to the query epoch.
                if (!InsideConeFast(ra0, dec0, ra, dec, radius2))
                {
                    continue;
                }

                outputStarList.Add(new Ucac4Star()
                {
                    RAdeg = ra,
                    DEdeg = dec,
                    Mag1 = mag1Raw / 1000.0,
                    Mag2 = mag2Raw / 1000.0,
                    PmRA = pmra,
                    PmDE = pmde,
                    ObjectType = buffer[13],
                    DoubleStarFlag = buffer[14]
                });
            }
        }

        private static bool InsideConeFast(
            double ra0,
            double dec0,
            double ra,
            double dec,
            double radius2)
        {
            // Treats the sky near the center as flat, scaling RA differences by cos of the center
            // declination.
            double dRa = (ra - ra0) * Math.Cos(DegToRad(dec0));
            double dDec = dec - dec0;

            return (dRa * dRa) + (dDec * dDec) <= radius2;
        }

        private static double DegToRad(double d)
        {
            return d * Math.PI / 180.0;
        }

        private static int GetZone(double decDeg)
        {
            // Each zone spans 0.2 degrees, numbered from 1 at the south pole; dec 10.1 gives
            // floor(100.1 / 0.2) + 1 = 501.
            return Math.Clamp((int)Math.Floor((decDeg + 90.0) / 0.2) + 1, 1, 900);
        }
    }
    #endregion UCAC4 Reader
}

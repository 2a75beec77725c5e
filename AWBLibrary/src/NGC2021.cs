using System;
using System.Data;
using AWBDALLib;
namespace AWBLibrary
{
    public class NGC2021
    {
        /// <summary>
        /// Checks whether or not a chart object should be excluded from the chart based on the user's settings when using the NGC2021 catalogue
        /// Only used with NGC2021
        /// </summary>
        /// <param name="pMag"></param>
        /// <param name="pXSize"></param>
        /// <param name="pYSize"></param>
        /// <param name="pType"></param>
        /// <param name="pNGCFilterActive"></param>
        /// <param name="pNGCShowIfSmallerThan"></param>
        /// <param name="pNGCShowIfDimmerThan"></param>
        /// <param name="pNGCExcludeUnknownMag"></param>
        /// <param name="pNGCMagThreshold"></param>
        /// <param name="pNGCExcludeUnknownSize"></param>
        /// <param name="pNGCSizeThreshold"></param>
        /// <param name="pNGCIncludeStars"></param>
        /// <param name="pNGCIncludeGlobClusters"></param>
        /// <param name="pNGCIncludeGalaxies"></param>
        /// <param name="pNGCIncludeNebs"></param>
        /// <param name="pNGCIncludeOpenClusters"></param>
        /// <param name="pNGCIncludePnebs"></param>
        /// <param name="pNGCIncludeOther"></param>
        /// <returns>True if the object should not be excluded from the chart</returns>        
        public bool ChkNGC2021Filter(double pMag, double pXSize, double pYSize, string pType, string pNGCFilterActive, bool pNGCShowIfSmallerThan, bool pNGCShowIfDimmerThan, bool pNGCExcludeUnknownMag, int pNGCMagThreshold, bool pNGCExcludeUnknownSize, int pNGCSizeThreshold, bool pNGCIncludeStars, bool pNGCIncludeGlobClusters, bool pNGCIncludeGalaxies, bool pNGCIncludeNebs, bool pNGCIncludeOpenClusters, bool pNGCIncludePnebs, bool pNGCIncludeOther)
        {
            // Only the exact string "N" switches the filter off. Any other value, null included,
            // applies every check below.
            if (pNGCFilterActive == "N")
                return true;

            // check magnitude
            if (pMag == 0)
            {
                // A magnitude of 0 counts as unknown and is judged only by this flag, never
                // against the threshold. Otherwise, with pNGCShowIfDimmerThan set, a dimmer object
                // is hidden: threshold 12 hides mag 12.5 but keeps 12.0.
                if (pNGCExcludeUnknownMag)
                    return false;
            }
            else if (pNGCShowIfDimmerThan && pMag > pNGCMagThreshold)
                return false;

            // check size
            double size = Math.Max(pXSize, pYSize);
            // The larger axis stands for the size, so 3 by 8 counts as 8, and 0 on both axes means
            // unknown. With pNGCShowIfSmallerThan set, a known size below the threshold hides the
            // object: threshold 5 hides 4.9 and keeps 5.
            if (size == 0)
            {
                if (pNGCExcludeUnknownSize)
                    return false;
            }
            else if (pNGCShowIfSmallerThan && size < pNGCSizeThreshold)
                return false;

            // check object type
            switch (pType ?? "")
            {
                // A null type becomes "" and so reaches the default branch, like any unlisted
                // code. Matching is case-sensitive, so "gal" is also treated as other.
                case "GAL":
                    if (!pNGCIncludeGalaxies)
                        return false;
                    break;
                case "DN":
                    if (!pNGCIncludeNebs)
                        return false;
                    break;
                case "PN":
                    if (!pNGCIncludePnebs)
                        return false;
                    break;
                case "OC":
                    if (!pNGCIncludeOpenClusters)
                        return false;
                    break;
                case "GC":
                    if (!pNGCIncludeGlobClusters)
                        return false;
                    break;
                case "STAR":
                    if (!pNGCIncludeStars)
                        return false;
                    break;
                default:
                    if (!pNGCIncludeOther)
                        return false;
                    break;
            }

            // Reached only when the object passed every active check.
            return true;
        }
        /// <summary>
        /// Create a brief description of the object using and item in the ChartObjectsDataSet
        /// </summary>
        /// <param name="pIndex">The index of the object in chartObjectsDataSet</param>
        /// <remarks>
        /// Only used with NGC2021
        /// </remarks>
        public string GetNGC2021Description(int pIndex)
        {
            // Reads the shared ChartObjectsDataSets.NGC2021.pos, so pIndex must be a valid
            // position in it. Numbers use the invariant culture, which gives a '.' decimal point
            // in any locale.
            string str = "";
            str = str + "Type " + ChartObjectsDataSets.NGC2021.pos[pIndex].chartObjectType + " (" + ChartObjectsDataSets.NGC2021.pos[pIndex].Type + ")";

            str = str + ", mag " + Math.Round(ChartObjectsDataSets.NGC2021.pos[pIndex].VMAG, 1).ToString(System.Globalization.CultureInfo.InvariantCulture);

            str = str + ", size " + Math.Round(ChartObjectsDataSets.NGC2021.pos[pIndex].Xsize, 1).ToString(System.Globalization.CultureInfo.InvariantCulture);

            // The second axis is added only when positive, so a Ysize of 0 leaves a single figure.
            if (ChartObjectsDataSets.NGC2021.pos[pIndex].Ysize > 0)
                str = str + " by " + Math.Round(ChartObjectsDataSets.NGC2021.pos[pIndex].Ysize, 1).ToString(System.Globalization.CultureInfo.InvariantCulture);

            if (ChartObjectsDataSets.NGC2021.pos[pIndex].DistMPC > 0)
            {
                // The distance is rounded to one place and then printed with two, so 12.34 becomes
                // "12.30".
                str = str + ", distance " + Math.Round(ChartObjectsDataSets.NGC2021.pos[pIndex].DistMPC, 1).ToString(".00", System.Globalization.CultureInfo.InvariantCulture) + " Mpc";
            }

            return str;
        }
        /// <summary>
        /// Create a brief description of the object using a data row
        /// </summary>
        /// <param name="pRow">The data row of the object</param>
        /// <remarks>
        /// Only used with NGC2021
        /// </remarks>
        public string GetNGC2021Description(System.Data.DataRow pRow)
        {
            // The row must hold Xsize, Ysize, DistMPC, objtype, TYPE and VMAG columns. Size and
            // magnitude use the values' own ToString, so their format follows the current culture.
            string str = "";
            string X_Size = pRow["Xsize"].ToString() ?? "";
            string Y_Size = pRow["Ysize"].ToString() ?? "";
            string DistMpc = pRow["DistMPC"].ToString() ?? "";
            float Distance = 0;


            // A DBNull Ysize gives an empty string and is left out. Any other value, 0 included,
            // is appended.
            if (Y_Size.Length > 0)
                X_Size = X_Size + " by " + pRow["Ysize"].ToString();

            str = str + "Type " + pRow["objtype"].ToString() + " (" + pRow["TYPE"].ToString() + ")";

            str = str + ", mag " + pRow["VMAG"].ToString();

            str = str + ", size " + X_Size;

            // The DBNull test keeps Convert.ToSingle, which throws on DBNull, from being reached.
            if (DistMpc.Length > 0 && !(pRow["DistMPC"] is DBNull))
            {
                Distance = Convert.ToSingle(pRow["DistMPC"]);
                str = str + ", distance " + Distance.ToString(".00", System.Globalization.CultureInfo.InvariantCulture) + " Mpc";
            }
            return str;
        }
    }
}

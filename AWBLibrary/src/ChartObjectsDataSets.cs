using System.Collections.Generic;

namespace AWBDALLib
{
    /// <summary>
    /// The chart objects that the charting program loads; this library only reads them.
    /// </summary>
    public sealed class ChartObjectsDataSets
    {
        public static readonly ChartObjects NGC2021 = new ChartObjects();
    }

    public sealed class ChartObjects
    {
        public readonly List<ChartObject> pos = new List<ChartObject>();
    }

    public sealed class ChartObject
    {
        public string chartObjectType;
        public string Type;
        public double VMAG;
        public double Xsize;
        public double Ysize;
        public double DistMPC;
    }
}

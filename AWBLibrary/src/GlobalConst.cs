/*
 * Shared constants: angle conversion factors, seconds per day, and the offset Calendar subtracts
 * from Julian day numbers.
 */
using System;

namespace AWBLibrary
{
    public sealed class GlobalConst
    {
        public const double RADSTODEGS = 57.29577951308232;
        public const double DEGSTORADS = Math.PI / 180.0;
        public const int USEREXCEPTION = 40000;
        public const int JDLONGSHORTDIFF = 2415020;
        public const int SECSINDAY = 24 * 60 * 60;
    }
}

/*
 * Holds a copy of Math.PI and the EPlanet enumeration: the Sun, Mercury through Pluto, and a
 * closing All value.
 */
using System;

namespace AWBLibrary
{
    public sealed class GTypes
    {
        public const double PI = Math.PI;

        public enum EPlanet
        {
            Sun,
            Mercury,
            Venus,
            Earth,
            Mars,
            Jupiter,
            Saturn,
            Uranus,
            Neptune,
            Pluto,
            All
        }
    }
}

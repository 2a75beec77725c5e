using System;
using static System.Math;

namespace VSOP87Lib
{
    internal static class VSOP87Series
    {
        /// <summary>
        /// pTerms holds A, B, C for each term; returns t^pPower times the sum of A cos(B + C t),
        /// so an empty series gives 0.
        /// </summary>
        internal static double Sum(double[] pTerms, double pT, int pPower)
        {
            double sum = 0;
            for (int i = 0; i < pTerms.Length; i += 3)
            {
                sum += pTerms[i] * Cos(pTerms[i + 1] + pTerms[i + 2] * pT);
            }

            return sum * Pow(pT, pPower);
        }
    }
}

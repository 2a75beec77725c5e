using System;
using static System.Math;

namespace QualeNor
{
    public sealed partial class JupiterLBR
    {
        /// <summary>
        /// Stateless constructor; creating an instance sets no fields or series data.
        /// </summary>
        public JupiterLBR()
        { }
    }
}

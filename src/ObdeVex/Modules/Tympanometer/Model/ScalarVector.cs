/*
 * Stores a vector by its Cartesian components and derives its magnitude and angle on demand, the
 * counterpart to PolarVector. Nothing changes after construction.
 */
using System;

namespace ObdeVex.Modules.Tympanometer.Model
{
    public class ScalarVector : Vector
    {
        private double x;
        private double y;
        public ScalarVector(double _x, double _y)
        {
            x = _x;
            y = _y;
        }
        public override double X
        {
            get
            {
                return x;
            }
        }

        public override double Y
        {
            get
            {
                return y;
            }
        }

        /// <summary>
        /// Euclidean length: for (3, 4) this is sqrt(9 + 16) = 5, and (0, 0) gives 0.
        /// </summary>
        public override double V
        {
            get
            {
                return Math.Sqrt((x * x) + (y * y));
            }
        }

        public override double Theta
        {
            get
            {
                // Atan2 of y and x yields angles in (-π, π]: (-1, 0) gives π, and (0, 0) gives 0.
                return Math.Atan2(y, x);
            }
        }
    }
}

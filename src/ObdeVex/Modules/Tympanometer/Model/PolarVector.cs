/*
 * Stores a vector as an angle and a magnitude and computes its Cartesian components on demand, the
 * counterpart to ScalarVector.
 */
using System;

namespace ObdeVex.Modules.Tympanometer.Model
{
    public class PolarVector : Vector
    {
        private double theta;
        private double v;
        public PolarVector(double theta, double v)
        {
            this.theta = theta;
            this.v = v;
        }
        /// <summary>
        /// Theta is in radians, as Math.Cos and Math.Sin expect; for example, theta π/2 and v 2
        /// give X of about 0 and Y of 2.
        /// </summary>
        public override double X
        {
            get
            {
                return v * Math.Cos(theta);
            }
        }

        public override double Y
        {
            get
            {
                return v * Math.Sin(theta);
            }
        }
        public override double V
        {
            get
            {
                return v;
            }
        }
        public override double Theta
        {
            get
            {
                return theta;
            }
        }
    }
}

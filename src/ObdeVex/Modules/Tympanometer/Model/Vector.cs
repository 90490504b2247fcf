/*
 * An abstract 2-D value exposing X, Y, V and Theta. Subtraction works componentwise on X and Y.
 */
namespace ObdeVex.Modules.Tympanometer.Model
{
    public abstract class Vector
    {
        public abstract double X
        {
            get;
        }

        public abstract double Y
        {
            get;
        }

        public abstract double V
        {
            get;
        }

        public abstract double Theta
        {
            get;
        }

        public static Vector operator -(Vector c1, Vector c2)
        {
            // The difference is always a ScalarVector; for example, (3,4) minus (1,1) gives (2,3).
            return new ScalarVector(c1.X - c2.X, c1.Y - c2.Y);
        }
    }
}

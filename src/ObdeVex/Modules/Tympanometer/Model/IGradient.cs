/*
 * A tympanogram gradient: a raw two-part value and an integer unit code.
 */
namespace ObdeVex.Modules.Tympanometer.Model
{
    public interface IGradient
    {
        IComplVal GradientVal
        {
            get;
        }

        int GradientUnit
        {
            get;
        }
    }
}

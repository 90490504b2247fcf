/*
 * Patient gender with explicit values; None is 0, so default(Gender) is None.
 */
namespace Bralera.DataProvider
{
    public enum Gender
    {
        None = 0,
        Male = 1,
        Female = 2
    }
}

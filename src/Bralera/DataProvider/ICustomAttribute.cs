/*
 * Named custom attribute definition with an Id and a visibility flag.
 */
namespace Bralera.DataProvider
{
    public interface ICustomAttribute
    {
        int Id { get; set; }
        string Name { get; set; }
        bool Visible { get; set; }
    }
}

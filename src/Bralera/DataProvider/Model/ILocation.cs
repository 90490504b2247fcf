/*
 * Describes a named location with a read-only Id and a flag that marks it as available for
 * suggestions.
 */
namespace Bralera.DataProvider.Model
{
    public interface ILocation
    {
        int Id { get; }
        bool IsAvailableForSuggestions { get; set; }
        string Name { get; set; }
    }
}

/*
 * Department lookup entry with a read-only Id and a flag for availability in suggestions.
 */
namespace Bralera.DataProvider
{
    public interface IDepartment
    {
        int Id { get; }
        bool IsAvailableForSuggestions { get; set; }
        string Name { get; set; }
    }
}

/*
 * Contract for an asynchronous suggestion source that can be queried by prefix, extended and
 * pruned.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Bralera.Common.Controls.SuggestionTextBox
{
    public interface ISuggestionDataProvider
    {
        Task<List<string>> GetDataAsync(string query);
        Task AddNewItemAsync(string item);
        Task RemoveItemAsync(string item);
    }
}

/*
 * Serves department-name suggestions from the department records, using each record's availability
 * flag as membership. Adding a name that already exists re-flags the first matching record through
 * the updater; otherwise a new flagged record goes through the creator. Removal clears the flag
 * without deleting, so a later add brings the same record back. Lookups return the names of
 * flagged departments that begin with the query.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bralera.Common.Controls.SuggestionTextBox;
using Bralera.DataProvider;
using Bralera.DataProvider.Abstract;
using Bralera.DataProvider.TaldeTec.Model;

namespace ObdeVex.Modules.Common.Providers
{
  public class DepartmentSuggestionDataProvider : ISuggestionDataProvider
  {
    private readonly IDepartmentCreator departmentCreator;
    private readonly IDepartmentReader departmentReader;
    private readonly IDepartmentUpdater departmentUpdater;

    public DepartmentSuggestionDataProvider(
      IDepartmentCreator departmentCreator, IDepartmentReader departmentReader, IDepartmentUpdater departmentUpdater)
    {
      this.departmentCreator = departmentCreator;
      this.departmentReader = departmentReader;
      this.departmentUpdater = departmentUpdater;
    }

    public async Task AddNewItemAsync(string item)
    {
      // ConfigureAwait(false) lets the rest of the method, including the update or insert,
      // continue off the caller's synchronization context.
      var existingDepartments = await this.departmentReader.GetAsync(j => j.Name.Equals(item)).ConfigureAwait(false);

      if (existingDepartments.Any())
      {
        // Throws InvalidCastException if the reader yields anything other than TaldeTecDepartment.
        var existingDepartment = (TaldeTecDepartment)existingDepartments.First();
        existingDepartment.IsAvailableForSuggestions = true;
        await this.departmentUpdater.UpdateAsync(existingDepartment).ConfigureAwait(false);
      }
      else
      {
        await this.departmentCreator.InsertAsync(
          new TaldeTecDepartment
          {
            Name = item,
            IsAvailableForSuggestions = true
          }).ConfigureAwait(false);
      }
    }

    public async Task<List<string>> GetDataAsync(string query)
    {
      // Hidden departments are excluded even when their name matches the prefix; for example, a
      // cleared "Sales" is not offered for the query "Sa".
      var items = await this.departmentReader.GetAsync(j => j.Name.StartsWith(query) && j.IsAvailableForSuggestions)
        .ConfigureAwait(false);

      return items.Select(j => j.Name).ToList();
    }

    public async Task RemoveItemAsync(string item)
    {
      var existingDepartments = await this.departmentReader.GetAsync(j => j.Name.Equals(item)).ConfigureAwait(false);

      if (existingDepartments.Any())
      {
        var existingDepartment = (TaldeTecDepartment)existingDepartments.First();
        existingDepartment.IsAvailableForSuggestions = false;
        await this.departmentUpdater.UpdateAsync(existingDepartment).ConfigureAwait(false);
      }
    }
  }
}

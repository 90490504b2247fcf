/*
 * Keeps company-name suggestions on the stored company records themselves: a suggestion is a
 * company whose availability flag is set. Adding sets that flag on the first record with the exact
 * name, or inserts a new flagged record if none exists. Removing only clears the flag. Queries
 * return the names of flagged records that start with the typed text. Each call reads before it
 * writes.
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
  public class CompanyNameSuggestionDataProvider : ISuggestionDataProvider
  {
    private readonly ICompanyCreator companyCreator;
    private readonly ICompanyReader companyReader;
    private readonly ICompanyUpdater companyUpdater;

    public CompanyNameSuggestionDataProvider(
      ICompanyCreator companyCreator, ICompanyReader companyReader, ICompanyUpdater companyUpdater)
    {
      this.companyCreator = companyCreator;
      this.companyReader = companyReader;
      this.companyUpdater = companyUpdater;
    }

    public async Task AddNewItemAsync(string item)
    {
      // The predicate is handed to the reader, so how the name comparison behaves depends on how
      // the reader evaluates it.
      var existingCompanies = await this.companyReader.GetAsync(j => j.Name.Equals(item)).ConfigureAwait(false);

      if (existingCompanies.Any())
      {
        // The reader's results must be TaldeTecCompany instances, or this cast throws
        // InvalidCastException.
        var existingCompany = (TaldeTecCompany)existingCompanies.First();
        existingCompany.IsAvailableForSuggestions = true;
        await this.companyUpdater.UpdateAsync(existingCompany).ConfigureAwait(false);
      }
      else
      {
        await this.companyCreator.InsertAsync(
          new TaldeTecCompany
          {
            Name = item,
            IsAvailableForSuggestions = true
          }).ConfigureAwait(false);
      }
    }

    public async Task<List<string>> GetDataAsync(string query)
    {
      var items = await this.companyReader.GetAsync(j => j.Name.StartsWith(query) && j.IsAvailableForSuggestions)
        .ConfigureAwait(false);

      return items.Select(j => j.Name).ToList();
    }

    public async Task RemoveItemAsync(string item)
    {
      var existingCompanies = await this.companyReader.GetAsync(j => j.Name.Equals(item)).ConfigureAwait(false);

      if (existingCompanies.Any())
      {
        // When several records share the name, only the first one returned is hidden; a name with
        // no record is left alone and nothing is created.
        var existingCompany = (TaldeTecCompany)existingCompanies.First();
        existingCompany.IsAvailableForSuggestions = false;
        await this.companyUpdater.UpdateAsync(existingCompany).ConfigureAwait(false);
      }
    }
  }
}

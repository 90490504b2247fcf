/*
 * Manages job-title suggestions as a visibility flag on stored job-title records. Adding looks for
 * a record with exactly that name and sets its flag, or creates one already flagged. Removing
 * looks up the same way and only unsets the flag. Fetching filters flagged titles by name prefix
 * and projects them to a list of names. No record is deleted here.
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
  public class JobTitleSuggestionDataProvider : ISuggestionDataProvider
  {
    private IJobTitleCreator jobTitleCreator;
    private IJobTitleReader jobTitleReader;
    private IJobTitleUpdater jobTitleUpdater;

    public JobTitleSuggestionDataProvider(
      IJobTitleCreator jobTitleCreator, IJobTitleReader jobTitleReader, IJobTitleUpdater jobTitleUpdater)
    {
      this.jobTitleCreator = jobTitleCreator;
      this.jobTitleReader = jobTitleReader;
      this.jobTitleUpdater = jobTitleUpdater;
    }

    public async Task AddNewItemAsync(string item)
    {
      var existingJobTitles = await this.jobTitleReader.GetAsync(j => j.Name.Equals(item)).ConfigureAwait(false);

      if (existingJobTitles.Any())
      {
        // Results must be TaldeTecJobTitle, otherwise the cast throws InvalidCastException.
        var existingJobTitle = (TaldeTecJobTitle)existingJobTitles.First();
        existingJobTitle.IsAvailableForSuggestions = true;
        await this.jobTitleUpdater.UpdateAsync(existingJobTitle).ConfigureAwait(false);
      }
      else
      {
        await this.jobTitleCreator.InsertAsync(
          new TaldeTecJobTitle
          {
            Name = item,
            IsAvailableForSuggestions = true
          }).ConfigureAwait(false);
      }
    }

    public async Task<List<string>> GetDataAsync(string query)
    {
      // An empty result from the reader yields an empty list.
      var jobTitles =
        await this.jobTitleReader.GetAsync(j => j.Name.StartsWith(query) && j.IsAvailableForSuggestions)
          .ConfigureAwait(false);

      return jobTitles.Select(j => j.Name).ToList();
    }

    public async Task RemoveItemAsync(string item)
    {
      var existingJobTitles = await this.jobTitleReader.GetAsync(j => j.Name.Equals(item)).ConfigureAwait(false);

      if (existingJobTitles.Any())
      {
        // Only the first record with the name is touched when duplicates exist; if none matches,
        // the call completes without writing anything.
        var existingJobTitle = (TaldeTecJobTitle)existingJobTitles.First();
        existingJobTitle.IsAvailableForSuggestions = false;
        await this.jobTitleUpdater.UpdateAsync(existingJobTitle).ConfigureAwait(false);
      }
    }
  }
}

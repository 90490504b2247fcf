/*
 * Imports Audibase records from a file by passing the file name and progress reporter to the
 * shared data service and awaiting that call.
 */
using System;
using ObdeVex.Domain;
using ObdeVex.Model.Services;
using System.Threading.Tasks;

namespace ObdeVex.Model.Audiometry
{
    public class Audibase : IDataImporter
    {
        public async Task ImportFromFile(string fileName, Progress<int> progressIndicator)
        {
            await ServiceLocator.Instance.DataService.ImportAudibaseRecords(fileName, progressIndicator);
        }
    }
}

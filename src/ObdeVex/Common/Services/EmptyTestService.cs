/*
 * Supplies blank staging tests for the selected patient by asking a set of injected providers. One
 * method collects a test from every provider. The other stops at the first provider that can make
 * a test of a given type. Both read the patient from the database taken from the database provider
 * at construction.
 */
using ObdeVex.Common.DatabaseProviders;
using ObdeVex.Modules.Common.Model;
using ObdeVex.Model;
using System.Collections.Generic;

namespace ObdeVex.Common.Services
{
    public class EmptyTestService
    {
        private readonly Bralera.DataProvider.IDatabase database;
        private readonly IEmptyTestProvider[] emptyTestsProviders;

        public EmptyTestService(IEmptyTestProvider[] emptyTestsProviders, IDatabaseProvider databaseProvider)
        {
            if (databaseProvider != null)
            {
                this.database = databaseProvider.Database;
            }
            this.emptyTestsProviders = emptyTestsProviders;
        }

        public List<StagingTest> CreateEmptyTestForEachActiveEmptyTestProvider()
        {
            List<StagingTest> res = new List<StagingTest>();
            foreach (var emptyTestProvider in emptyTestsProviders)
            {
                // The list follows provider order with one entry per provider, and an empty
                // provider array gives an empty list.
                res.Add(emptyTestProvider.GetEmptyTest(this.database.SelectedPatient));
            }

            return res;
        }

        public bool TryGetEmptyTest(TestType testType, out StagingTest emptyTest)
        {
            emptyTest = null;
            foreach (var emptyTestProvider in emptyTestsProviders)
            {
                // Providers are asked in array order, so when two can build the same type the
                // earlier one wins.
                if (emptyTestProvider.TryGetEmptyTest(this.database.SelectedPatient, testType, out emptyTest))
                {
                    return true;
                }
            }

            return false;
        }
    }
}

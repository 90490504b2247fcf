/*
 * Supplies a blank staging test for a patient. The Try form also takes a test type.
 */
using Bralera.DataProvider;
using ObdeVex.Model;
using ObdeVex.Modules.Common.Model;

namespace ObdeVex.Common.Services
{
    public interface IEmptyTestProvider
    {
        StagingTest GetEmptyTest(IPatient patient);

        bool TryGetEmptyTest(IPatient patient, TestType testType, out StagingTest test);
    }
}

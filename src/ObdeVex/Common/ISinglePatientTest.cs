/*
 * A named test that runs against one patient and returns an ITest result.
 */
using Bralera.DataProvider;

namespace ObdeVex.Common
{
    public interface ISinglePatientTest
    {
        string Name { get; }

        ITest Run(IPatient patient);
    }
}

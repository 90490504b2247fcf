/*
 * Creates a default patient; the implementation sets the default values.
 */
namespace Bralera.DataProvider.Factories
{
    public interface IPatientFactory
    {
        IPatient CreateDefaultPatient();
    }
}

/*
 * Builds a placeholder patient with fixed first and last names and inserts it right away through
 * the injected creator. The caller gets back the same instance that was passed to Insert.
 */
using Bralera.DataProvider.TaldeTec.Model;
using Bralera.DataProvider.Abstract;
using Bralera.DataProvider.Factories;

namespace Bralera.DataProvider.TaldeTec.Factories
{
    public class AmpliPatientFactory : IPatientFactory
    {
        private readonly IPatientCreator patientCreator;

        public AmpliPatientFactory(IPatientCreator patientCreator)
        {
            this.patientCreator = patientCreator;
        }

        public IPatient CreateDefaultPatient()
        {
            var newPatient = new TaldeTecPatient() 
            { 
                FirstName = "Patient", 
                LastName = "Bralera" 
            };

            patientCreator.Insert(newPatient);

            return newPatient;
        }
    }
}

using Bralera.DataProvider.TaldeTec.Model;
using Bralera.DataProvider.Factories;

namespace Bralera.DataProvider.TaldeTec.Factories
{
    public class AmpliCustomAttributeValueFactory : ICustomAttributeValueFactory
    {
        public AmpliCustomAttributeValueFactory()
        {

        }

        /// <summary>
        /// Returns null when the patient is not an TaldeTecPatient. A patient not yet saved has Id
        /// 0, which goes into PatientId as it stands.
        /// </summary>
        public ICustomAttributeValue Create(IPatient patient, ICustomAttribute customAttribute, string value)
        {
            if (patient is TaldeTecPatient ampliPatient)
            {
                return new TaldeTecPatientCustomAttributeValue()
                {
                    PatientId = ampliPatient.Id,
                    AttributeId = customAttribute.Id,
                    Value = value
                };
            }

            return null;
        }
    }
}

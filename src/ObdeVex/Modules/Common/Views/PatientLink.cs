/*
 * An IParent node whose text is the wrapped patient's ToString; unlike DatabaseLink, its
 * constructor does not set Parent, so it starts null.
 */
using Bralera.DataProvider;
using ObdeVex.Modules.Common.Controls;

namespace ObdeVex.Modules.Common.Views
{
    public class PatientLink: IParent
    {
        private readonly IPatient patient;

        public PatientLink(IPatient p)
        {
            this.patient = p;
        }

        public IParent Parent { get; set; }

        public override string ToString()
        {
            return patient.ToString();
        }
    }
}

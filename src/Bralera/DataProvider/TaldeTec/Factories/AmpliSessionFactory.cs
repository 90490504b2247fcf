using Bralera.DataProvider.TaldeTec.Model;
using Bralera.DataProvider.Abstract;
using Bralera.DataProvider.Factories;

namespace Bralera.DataProvider.TaldeTec.Factories
{
    public class AmpliSessionFactory : ISessionFactory
    {
        private readonly IDatabase database;

        public AmpliSessionFactory(IDatabase database)
        {
            this.database = database;
        }

        /// <summary>
        /// The session gets the examiner and the stored patient selected at call time; later
        /// changes to the selection do not affect it.
        /// </summary>
        public ISession CreateNewSession()
        {
            return new TaldeTecSession(database.SelectedExaminer)
            {
                PatientId = database.SelectedPatient is TaldeTecPatient patient && patient.Id != 0 ? patient.Id : (int?)null
            };
        }
    }
}

/*
 * Removes patients by Id: each given patient's Id is looked up in a fresh context, any matching
 * row is marked deleted, and one save covers all removals. Patients whose row is already gone are
 * skipped, so deleting the same patient twice does not fail.
 */
using Bralera.DataProvider.Abstract;
using Bralera.DataProvider.TaldeTec.Infrastructure;
using Bralera.DataProvider.TaldeTec.Model;
using Bralera.DataProvider.TaldeTec.Providers;
using System.Linq;
using System.Threading.Tasks;

namespace Bralera.DataProvider.TaldeTec.Patient
{
    public class PatientDeleter : TaldeTecOperation, IPatientDeleter
    {
        public PatientDeleter(ConnectionStringProvider connectionStringProvider)
            : base(connectionStringProvider)
        {

        }

        public void Delete(params IPatient[] items)
        {
            // A null or empty array returns without touching the database.
            if (IsCollectionNullOrEmpty(items))
                return;

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                RemovePatients(items, dbContext);

                // One save for every removal, so if any delete is rejected, for example by a
                // foreign key, none of them is written.
                dbContext.SaveChanges();
            }
        }
        public async Task DeleteAsync(params IPatient[] items)
        {
            if (IsCollectionNullOrEmpty(items))
                return;
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                RemovePatients(items, dbContext);
                await dbContext.SaveChangesAsync();
            }
        }

        private void RemovePatients(IPatient[] items, TaldeTecContext dbContext)
        {
            // The cast throws for any IPatient that is not an TaldeTecPatient; null entries are
            // skipped.
            foreach (var dbPatient in items.Select(e => (TaldeTecPatient)e))
            {
                if (dbPatient != null)
                {
                    var id = dbPatient.Id;
                    // With foreign keys on, dependent rows decide whether this save succeeds; a
                    // missing row is skipped.
                    var patient = dbContext.Patients.Where(x => x.Id == id).SingleOrDefault();
                    // The caller's object is never attached; only the row loaded here is marked
                    // for deletion.
                    if (patient != null)
                        dbContext.Patients.Remove(patient);
                }
            }
        }
    }
}

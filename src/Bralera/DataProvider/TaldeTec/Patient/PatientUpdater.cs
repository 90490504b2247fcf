/*
 * Writes changed patients back through a TaldeTecContext created per call. Each item is attached
 * as Modified, so all of its mapped properties are written, and it is saved on its own. If a later
 * save fails, the items saved before it stay committed.
 */
using Bralera.DataProvider.TaldeTec.Infrastructure;
using Bralera.DataProvider.TaldeTec.Providers;
using Bralera.DataProvider.Abstract;
using System.Data.Entity;
using System.Threading.Tasks;

namespace Bralera.DataProvider.TaldeTec.Patient
{
    public class PatientUpdater : TaldeTecOperation, IPatientUpdater
    {
        public PatientUpdater(ConnectionStringProvider connectionStringProvider)
            : base(connectionStringProvider)
        {
        }

        public void Update(params IPatient[] items)
        {
            // When IsCollectionNullOrEmpty reports true, the method returns without opening a
            // context.
            if (this.IsCollectionNullOrEmpty(items))
            {
                return;
            }

            using (TaldeTecContext dbContext = new TaldeTecContext(this.connectionStringProvider))
            {
                foreach (var item in items)
                {
                    // Setting the state attaches a detached entity to this context, so the
                    // caller's instance itself is tracked and saved.
                    dbContext.Entry(item).State = EntityState.Modified;
                    dbContext.SaveChanges();
                }
            }
        }

        public async Task UpdateAsync(params IPatient[] items)
        {
            if (this.IsCollectionNullOrEmpty(items))
            {
                return;
            }

            using (TaldeTecContext dbContext = new TaldeTecContext(connectionStringProvider))
            {
                foreach (var item in items)
                {
                    dbContext.Entry(item).State = EntityState.Modified;
                    // Saves are awaited one at a time because a single context does not allow
                    // concurrent operations.
                    await dbContext.SaveChangesAsync();
                }
            }
        }
    }
}

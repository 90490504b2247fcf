/*
 * Inserts patients in bulk through one Entity Framework context with automatic change detection
 * turned off. Each time the running count reaches a multiple of commitCount the context is saved,
 * and one more save at the end writes the remainder. Insert and InsertAsync differ only in that
 * last save; the periodic saves inside AddToDbContext are always synchronous. Each IPatient is
 * cast to TaldeTecPatient, so any other implementation throws InvalidCastException.
 */
using System.Data.Entity;
using Bralera.DataProvider.Abstract;
using Bralera.DataProvider.TaldeTec.Infrastructure;
using Bralera.DataProvider.TaldeTec.Model;
using Bralera.DataProvider.TaldeTec.Providers;
using System.Threading.Tasks;

namespace Bralera.DataProvider.TaldeTec.Patient
{
    public class ORMBasedPatientBatchCreator : TaldeTecOperation, IPatientBatchCreator
    {
        /// <summary>
        /// Batch size: with 25000 patients, saves run at counts 10000 and 20000, and the final save
        /// writes the last 5000.
        /// </summary>
        const int commitCount = 10000;
        public ORMBasedPatientBatchCreator(ConnectionStringProvider connectionStringProvider)
            : base(connectionStringProvider)
        {

        }

        public void Insert(params IPatient[] patients)
        {
            TaldeTecContext context = null;
            try
            {
                context = new TaldeTecContext(connectionStringProvider);
                // With detection off, each Add skips scanning every entity already tracked, so
                // adding stays fast as the batch grows.
                context.Configuration.AutoDetectChangesEnabled = false;
                int count = 0;
                foreach (var patient in patients)
                {
                    ++count;
                    // The context is reassigned from the return value because AddToDbContext may
                    // replace it, and the finally block must dispose whichever one is current.
                    context = AddToDbContext(context, (TaldeTecPatient)patient, count, commitCount, false);
                }
                // Writes what was added since the last multiple of commitCount; for an empty array
                // nothing is pending.
                context.SaveChanges();
            }
            finally
            {
                if (context != null)
                    context.Dispose();
            }
        }
        public async Task InsertAsync(params IPatient[] patients)
        {
            TaldeTecContext context = null;
            try
            {
                context = new TaldeTecContext(connectionStringProvider);
                context.Configuration.AutoDetectChangesEnabled = false;
                int count = 0;
                foreach (var patient in patients)
                {
                    ++count;
                    context = AddToDbContext(context, (TaldeTecPatient)patient, count, commitCount, false);
                }
                await context.SaveChangesAsync();
            }
            finally
            {
                if (context != null)
                    context.Dispose();
            }
        }

        /// <summary>
        /// Both callers pass false for recreateContext, so the same context stays in use and keeps
        /// every added patient tracked across the periodic saves.
        /// </summary>
        private TaldeTecContext AddToDbContext(TaldeTecContext context, TaldeTecPatient taldeTecPatient, int count, int commitCount, bool recreateContext)
        {
            context.Set<TaldeTecPatient>().Add(taldeTecPatient);
            if (count % commitCount == 0)
            {
                context.SaveChanges();
                if (recreateContext)
                {
                    context.Dispose();
                    context = new TaldeTecContext(connectionStringProvider);
                    context.Configuration.AutoDetectChangesEnabled = false;
                }
            }
            return context;
        }
    }
}

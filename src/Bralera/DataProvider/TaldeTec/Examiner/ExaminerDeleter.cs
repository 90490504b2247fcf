/*
 * Deletes examiners by Id. Each public method opens a context, and RemoveExaminers looks up the
 * stored row for each item and marks it removed. A single save then applies all the deletes
 * together.
 */
namespace Bralera.DataProvider.TaldeTec.Examiner
{
    using System.Linq;
    using System.Threading.Tasks;
    using Abstract;
    using Infrastructure;
    using Model;
    using Providers;

    public class ExaminerDeleter : TaldeTecOperation, IExaminerDeleter
    {
        public ExaminerDeleter(ConnectionStringProvider connectionStringProvider) : base(connectionStringProvider)
        {
        }

        public void Delete(params IExaminer[] items)
        {
            if (IsCollectionNullOrEmpty(items))
                return;

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                RemoveExaminers(items, dbContext);

                // A failed cast in RemoveExaminers throws before this line runs, so no examiner
                // from that call is deleted.
                dbContext.SaveChanges();
            }
        }


        public async Task DeleteAsync(params IExaminer[] items)
        {
            if (IsCollectionNullOrEmpty(items))
                return;

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                RemoveExaminers(items, dbContext);

                await dbContext.SaveChangesAsync();
            }
        }

        private void RemoveExaminers(IExaminer[] items, TaldeTecContext dbContext)
        {
            // The cast throws InvalidCastException for an IExaminer that is not an
            // TaldeTecExaminer.
            foreach (var item in items.Select(e => (TaldeTecExaminer)e))
            {
                // A null entry casts to null and fails this test, so null items are skipped; any
                // non-null item that gets here is already a TaldeTecExaminer.
                if (item is TaldeTecExaminer taldeTecExaminer)
                {
                    // The stored row is reloaded so that Remove acts on an entity this context
                    // tracks. An unknown Id gives null and is skipped, and SingleOrDefault throws
                    // if more than one row matches.
                    var examiner = dbContext.Examiners.Where(x => x.Id == taldeTecExaminer.Id).SingleOrDefault();
                    if (examiner != null)
                        dbContext.Examiners.Remove(examiner);
                }
            }
        }
    }
}

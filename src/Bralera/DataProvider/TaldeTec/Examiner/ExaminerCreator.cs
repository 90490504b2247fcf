/*
 * Inserts examiners into the TaldeTec context. Insert and InsertAsync each open a context, let
 * AddExaminers queue the usable items, and then save once, so the examiners of one call are stored
 * together.
 */
using System.Threading.Tasks;
// ReSharper disable StringLiteralTypo

namespace Bralera.DataProvider.TaldeTec.Examiner
{
    using Abstract;
    using Infrastructure;
    using Model;
    using Providers;

    public class ExaminerCreator : TaldeTecOperation, IExaminerCreator
    {
        public ExaminerCreator(ConnectionStringProvider connectionStringProvider) : base(connectionStringProvider)
        {
        }

        public void Insert(params IExaminer[] items)
        {
            // Returns before any context is opened when IsCollectionNullOrEmpty reports the array.
            if (IsCollectionNullOrEmpty(items))
                return;

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                AddExaminers(items, dbContext);

                // If AddExaminers skipped every item, this save has nothing to write.
                dbContext.SaveChanges();
            }
        }


        public async Task InsertAsync(params IExaminer[] items)
        {
            if (IsCollectionNullOrEmpty(items))
                return;

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                AddExaminers(items, dbContext);

                await dbContext.SaveChangesAsync();
            }
        }

        private void AddExaminers(IExaminer[] items, TaldeTecContext dbContext)
        {
            foreach (var item in items)
            {
                // Only TaldeTecExaminer instances are stored; any other IExaminer implementation is
                // skipped without an error.
                if ((item as TaldeTecExaminer) is TaldeTecExaminer examiner)
                {
                    // Add queues the examiner as Added, together with any untracked objects
                    // reachable from it.
                    dbContext.Examiners.Add(examiner);
                }
            }
        }
    }
}

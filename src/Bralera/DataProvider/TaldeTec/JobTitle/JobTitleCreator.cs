/*
 * Inserts job titles. Each call, sync or async, returns at once on a null or empty array.
 * Otherwise it opens a fresh context, adds every TaldeTecJobTitle among the items, and stores them
 * all with one save that also stamps their creation and update dates.
 */
using System.Threading.Tasks;
using Bralera.DataProvider.TaldeTec.Infrastructure;
using Bralera.DataProvider.TaldeTec.Model;
using Bralera.DataProvider.TaldeTec.Providers;
using Bralera.DataProvider.Abstract;

namespace Bralera.DataProvider.TaldeTec.JobTitle
{
    public class JobTitleCreator : TaldeTecOperation, IJobTitleCreator
    {
        public JobTitleCreator(ConnectionStringProvider connectionStringProvider) : base(connectionStringProvider)
        {
        }

        public void Insert(params IJobTitle[] items)
        {
            if (IsCollectionNullOrEmpty(items))
            {
                return;
            }

            // The context and its connection live only for this call and are disposed when it
            // ends, even if the save throws.
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                AddJobTitles(items, dbContext);
                // One save covers the whole batch, so if it fails, none of this call's items are
                // stored.
                dbContext.SaveChanges();
            }
        }

        public async Task InsertAsync(params IJobTitle[] items)
        {
            if (IsCollectionNullOrEmpty(items))
            {
                return;
            }

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                AddJobTitles(items, dbContext);
                await dbContext.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Items that are not TaldeTecJobTitle are skipped without an error, so they are never
        /// inserted.
        /// </summary>
        private void AddJobTitles(IJobTitle[] items, TaldeTecContext dbContext)
        {
            foreach (var item in items)
            {
                if (item is TaldeTecJobTitle jobTitle)
                {
                    dbContext.JobTitles.Add(jobTitle);
                }
            }
        }
    }
}

/*
 * Deletes job titles by Id. Each call returns at once on a null or empty array. Otherwise it looks
 * up each item's row in a fresh context, marks the rows it finds as removed, and saves once. Only
 * the Id is read from each item, so any IJobTitle carrying the right Id will do, whatever its
 * concrete type.
 */
using System.Linq;
using System.Threading.Tasks;
using Bralera.DataProvider.TaldeTec.Infrastructure;
using Bralera.DataProvider.TaldeTec.Providers;
using Bralera.DataProvider.Abstract;

namespace Bralera.DataProvider.TaldeTec.JobTitle
{
    public class JobTitleDeleter : TaldeTecOperation, IJobTitleDeleter
    {
        public JobTitleDeleter(ConnectionStringProvider connectionStringProvider) : base(connectionStringProvider)
        {
        }

        public void Delete(params IJobTitle[] items)
        {
            if (IsCollectionNullOrEmpty(items))
            {
                return;
            }

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                RemoveJobTitles(items, dbContext);
                dbContext.SaveChanges();
            }
        }

        public async Task DeleteAsync(params IJobTitle[] items)
        {
            if (IsCollectionNullOrEmpty(items))
            {
                return;
            }

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                RemoveJobTitles(items, dbContext);
                await dbContext.SaveChangesAsync();
            }
        }

        private void RemoveJobTitles(IJobTitle[] items, TaldeTecContext dbContext)
        {
            // This runs one query per item. The removals are held in the context and written
            // together by the save that follows the loop.
            foreach (var item in items)
            {
                // SingleOrDefault throws when the Id matches more than one row; an Id with no
                // match is skipped.
                var jobTitle = dbContext.JobTitles.Where(x => x.Id == item.Id).SingleOrDefault();
                if (jobTitle != null)
                    dbContext.JobTitles.Remove(jobTitle);
            }
        }
    }
}

/*
 * Updates existing job titles. Each item is attached to a fresh context as modified and saved, so
 * every mapped column of the row with that Id is written from the item. A null or empty array does
 * nothing.
 */
using System.Data.Entity;
using System.Threading.Tasks;
using Bralera.DataProvider.TaldeTec.Infrastructure;
using Bralera.DataProvider.TaldeTec.Providers;
using Bralera.DataProvider.Abstract;

namespace Bralera.DataProvider.TaldeTec.JobTitle
{
    public class JobTitleUpdater : TaldeTecOperation, IJobTitleUpdater
    {
        public JobTitleUpdater(ConnectionStringProvider connectionStringProvider) : base(connectionStringProvider)
        {
        }

        public void Update(params IJobTitle[] items)
        {
            if (IsCollectionNullOrEmpty(items))
            {
                return;
            }            
            
            using (var db  = new TaldeTecContext(connectionStringProvider))
            {
                foreach (var item in items)
                {
                    // Setting Modified attaches the item and marks all of its properties as
                    // changed. With change detection off in the context, this explicit state is
                    // what makes SaveChanges write the row.
                    db.Entry(item).State = EntityState.Modified;
                    // Each item gets its own save inside the loop, so items before a failing one
                    // stay stored.
                    db.SaveChanges();
                }
            }
        }

        public async Task UpdateAsync(params IJobTitle[] items)
        {
            if (IsCollectionNullOrEmpty(items))
            {
                return;
            }

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                foreach (var item in items)
                {
                    dbContext.Entry(item).State = EntityState.Modified;
                    await dbContext.SaveChangesAsync();
                }
            }
        }
    }
}

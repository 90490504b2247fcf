/*
 * Writes changed departments back to the TaldeTec store. Both methods use one context and, for
 * each item, attach it in the Modified state and save it at once.
 */
using System.Data.Entity;
using System.Threading.Tasks;

namespace Bralera.DataProvider.TaldeTec.Department
{
    using Abstract;
    using Infrastructure;
    using Model;
    using Providers;

    public class DepartmentUpdater : TaldeTecOperation, IDepartmentUpdater
    {
        public DepartmentUpdater(ConnectionStringProvider connectionStringProvider) : base(connectionStringProvider)
        {
        }

        public void Update(params IDepartment[] items)
        {
            if (IsCollectionNullOrEmpty(items))
                return;

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                foreach (var Department in items)
                {
                    // Setting Modified attaches a detached department and makes the update write
                    // every mapped property, not only the changed ones. Because each item is saved
                    // inside the loop, a failure on the third of five items leaves the first two
                    // committed.
                    dbContext.Entry(Department).State = EntityState.Modified;
                    dbContext.SaveChanges();
                }
            }
        }

        public async Task UpdateAsync(params IDepartment[] items)
        {
            if (IsCollectionNullOrEmpty(items))
                return;

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                foreach (var Department in items)
                {
                    dbContext.Entry(Department).State = EntityState.Modified;
                    await dbContext.SaveChangesAsync();
                }
            }
        }
    }
}

/*
 * Inserts departments into the TaldeTec context, one batch per call. Insert and InsertAsync each
 * open their own context, let AddDepartments queue the items, and then save once, so the
 * departments queued by a call are committed together.
 */
using System.Threading.Tasks;
// ReSharper disable StringLiteralTypo

namespace Bralera.DataProvider.TaldeTec.Department
{
    using Abstract;
    using Infrastructure;
    using Model;
    using Providers;

    public class DepartmentCreator : TaldeTecOperation, IDepartmentCreator
    {
        public DepartmentCreator(ConnectionStringProvider connectionStringProvider) : base(connectionStringProvider)
        {
        }

        public void Insert(params IDepartment[] items)
        {
            if (IsCollectionNullOrEmpty(items))
                return;

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                AddDepartments(items, dbContext);

                // One save covers the whole array, so if it throws, none of the departments queued
                // in this call are stored.
                dbContext.SaveChanges();
            }
        }


        public async Task InsertAsync(params IDepartment[] items)
        {
            if (IsCollectionNullOrEmpty(items))
                return;

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                AddDepartments(items, dbContext);

                await dbContext.SaveChangesAsync();
            }
        }

        private void AddDepartments(IDepartment[] items, TaldeTecContext dbContext)
        {
            foreach (var item in items)
            {
                // Items that are not TaldeTecDepartment are skipped without an error, so callers
                // get no signal that nothing was stored.
                if ((item as TaldeTecDepartment) is TaldeTecDepartment Department)
                {
                    // Add also marks as Added any untracked objects reachable from this
                    // department, so related objects set on it are inserted too.
                    dbContext.Departments.Add(Department);
                }
            }
        }
    }
}

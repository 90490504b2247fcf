/*
 * Deletes departments by Id. Each public method opens a context, and RemoveDepartments loads the
 * stored row matching each item's Id and marks it for removal. A single save then issues all the
 * deletes together.
 */
namespace Bralera.DataProvider.TaldeTec.Department
{
    using System.Linq;
    using System.Threading.Tasks;
    using Abstract;
    using Infrastructure;
    using Model;
    using Providers;

    public class DepartmentDeleter : TaldeTecOperation, IDepartmentDeleter
    {
        public DepartmentDeleter(ConnectionStringProvider connectionStringProvider) : base(connectionStringProvider)
        {
        }

        public void Delete(params IDepartment[] items)
        {
            if (IsCollectionNullOrEmpty(items))
                return;

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                RemoveDepartments(items, dbContext);

                dbContext.SaveChanges();
            }
        }


        public async Task DeleteAsync(params IDepartment[] items)
        {
            if (IsCollectionNullOrEmpty(items))
                return;

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                RemoveDepartments(items, dbContext);

                await dbContext.SaveChangesAsync();
            }
        }

        private void RemoveDepartments(IDepartment[] items, TaldeTecContext dbContext)
        {
            foreach (var item in items)
            {
                // Only the Id of the passed item is used; the row is reloaded in this context so
                // that Remove acts on a tracked entity. SingleOrDefault throws if more than one
                // row has the Id.
                var Department = dbContext.Departments.Where(x => x.Id == item.Id).SingleOrDefault();
                // An Id with no stored row is skipped without an error.
                if (Department != null)
                    dbContext.Departments.Remove(Department);
            }
        }
    }
}

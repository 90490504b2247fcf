/*
 * Returns departments, either all of them or those matching an optional predicate, as an array
 * loaded from a fresh context. Get and GetAsync run the same query and differ only in the call
 * that loads it.
 */
using System.Threading.Tasks;

namespace Bralera.DataProvider.TaldeTec.Department
{
    using System.Data.Entity;
    using System.Linq;
    using System.Linq.Expressions;
    using Abstract;
    using Infrastructure;
    using Model;
    using Providers;

    public class DepartmentReader : TaldeTecOperation, IDepartmentReader
    {
        public DepartmentReader(ConnectionStringProvider connectionStringProvider) : base(connectionStringProvider)
        {
        }

        public IDepartment[] Get(Expression<System.Func<IDepartment, bool>> predicate = null)
        {
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                // With no predicate every department is read. The array is filled before the
                // context is disposed, so callers get loaded data and not a live query.
                return predicate is null
                    ? dbContext.Departments.ToArray()
                    : dbContext.Departments.Where(predicate).ToArray();
            }
        }
        
        public async Task<IDepartment[]> GetAsync(Expression<System.Func<IDepartment, bool>> predicate = null)
        {
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                return predicate is null
                    ? await dbContext.Departments.ToArrayAsync<IDepartment>()
                    : await dbContext.Departments.Where(predicate).ToArrayAsync();
            }
        }
    }
}

/*
 * Removes tests by Id: each given test's Id is looked up in a new context, found rows are marked
 * deleted, and one save writes all removals. Tests whose row is already gone are skipped without
 * error.
 */
using Bralera.DataProvider.TaldeTec.Infrastructure;
using Bralera.DataProvider.TaldeTec.Model;
using Bralera.DataProvider.TaldeTec.Providers;
using Bralera.DataProvider.Abstract;
using System.Linq;
using System.Threading.Tasks;

namespace Bralera.DataProvider.TaldeTec.Test
{
    public class TestDeleter : TaldeTecOperation, ITestDeleter
    {
        public TestDeleter(ConnectionStringProvider connectionStringProvider)
            : base(connectionStringProvider)
        {

        }

        public void Delete(params ITest[] items)
        {
            // A null or empty array returns before a context is opened.
            if (IsCollectionNullOrEmpty(items))
                return;


            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                RemoveTests(items, dbContext);

                // A single save covers every removal, so if one delete is rejected none is
                // written.
                dbContext.SaveChanges();
            }
        }
        public async Task DeleteAsync(params ITest[] items)
        {
            if (IsCollectionNullOrEmpty(items))
                return;
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                RemoveTests(items, dbContext);
                // The same single save as Delete, run asynchronously.
                await dbContext.SaveChangesAsync();
            }
        }

        private void RemoveTests(ITest[] items, TaldeTecContext dbContext)
        {
            // The cast throws InvalidCastException for any ITest that is not an TaldeTecTest; null
            // entries are skipped.
            foreach (var dbTest in items.Select(e => (TaldeTecTest)e))
            {
                if (dbTest != null)
                {
                    var id = dbTest.Id;
                    // The Id is copied to a local so the query captures a plain value; a missing
                    // row is skipped.
                    var test = dbContext.Tests.Where(x => x.Id == id).SingleOrDefault();
                    // Only the row loaded here is deleted; the caller's object is never attached
                    // to this context.
                    if (test != null)
                        dbContext.Tests.Remove(test);
                }
            }
        }
    }
}

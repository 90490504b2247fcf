/*
 * Writes back tests: each item is attached to one context as Modified and saved right away, so all
 * its mapped columns take the object's current values.
 */
using Bralera.DataProvider.TaldeTec.Infrastructure;
using Bralera.DataProvider.TaldeTec.Providers;
using Bralera.DataProvider.Abstract;
using System.Data.Entity;
using System.Threading.Tasks;

namespace Bralera.DataProvider.TaldeTec.Test
{
    public class TestUpdater : TaldeTecOperation, ITestUpdater
    {
        public TestUpdater(ConnectionStringProvider connectionStringProvider)
            : base(connectionStringProvider)
        {

        }

        public void Update(ISession targetSession, params ITest[] items)
        {
            // A null or empty array returns before a context is opened.
            if (IsCollectionNullOrEmpty(items))
                return;

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                foreach (var t in items)
                {
                    // Items are passed to Entry as they are, without a type check.
                    dbContext.Entry(t).State = EntityState.Modified;
                    // One save per test, so tests written before a failing one stay updated.
                    dbContext.SaveChanges();
                }
            }
        }

        public async Task UpdateAsync(ISession targetSession, params ITest[] items)
        {
            if (IsCollectionNullOrEmpty(items))
                return;
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                foreach (var t in items)
                {
                    dbContext.Entry(t).State = EntityState.Modified;
                    // Awaited per item, in the same order as Update.
                    await dbContext.SaveChangesAsync();
                }
            }
        }
    }
}

/*
 * Writes back changed sessions: each TaldeTecSession is attached to one context as Modified and
 * saved immediately, so every mapped column is overwritten with the object's current values. Items
 * of other ISession types are ignored.
 */
using Bralera.DataProvider.Abstract;
using Bralera.DataProvider.TaldeTec.Infrastructure;
using Bralera.DataProvider.TaldeTec.Model;
using Bralera.DataProvider.TaldeTec.Providers;
using System.Data.Entity;
using System.Threading.Tasks;

namespace Bralera.DataProvider.TaldeTec.Session
{
    public class SessionUpdater : TaldeTecOperation, ISessionUpdater
    {
        public SessionUpdater(ConnectionStringProvider connectionStringProvider)
            : base(connectionStringProvider)
        {

        }

        public void Update(params ISession[] items)
        {
            // There is no null check, so a null items array throws when the loop starts.
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                foreach (var item in items)
                {
                    // Items that are not TaldeTecSession are skipped silently.
                    if (item is TaldeTecSession session)
                    {
                        dbContext.Entry(session).State = EntityState.Modified;
                        // Saved per item, so sessions updated before a failing one keep their
                        // changes.
                        dbContext.SaveChanges();
                    }
                }
            }
        }
        public async Task UpdateAsync(params ISession[] items)
        {
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                foreach (var item in items)
                {
                    if (item is TaldeTecSession session)
                    {
                        dbContext.Entry(session).State = EntityState.Modified;
                        // The same per-item save as Update, awaited each time.
                        await dbContext.SaveChangesAsync();
                    }
                }
            }
        }
    }
}

/*
 * Writes edited sessions back to their CommonDB records. Each session of this provider's type is
 * copied onto its Source and saved; other items are skipped.
 */
using Bralera.DataProvider.Abstract;
using Bralera.DataProvider.CommonDB.Builders;
using System.Threading.Tasks;

namespace Bralera.DataProvider.CommonDB
{
    public class SessionUpdater : ISessionUpdater
    {
        public void Update(params ISession[] items)
        {
            foreach (ISession session in items)
            {
                if (session is Session cdbSession)
                {
                    // A session whose Source was never set throws NullReferenceException inside
                    // the filler.
                    CommonDBSessionFiller.Fill(cdbSession.Source).With(session);
                    cdbSession.Source.Save(true);
                }
            }
        }

        public async Task UpdateAsync(params ISession[] items) =>
            await Task.Run(() => Update(items)).ConfigureAwait(false);
    }
}

/*
 * Writes edited tests back to their CommonDB records, then saves once through the owning session's
 * record. Only a session of this provider's type is handled, and tests of other types are skipped.
 */
using Bralera.DataProvider.Abstract;
using Bralera.DataProvider.CommonDB.Builders;
using System.Threading.Tasks;

namespace Bralera.DataProvider.CommonDB
{
    public class TestUpdater : ITestUpdater
    {
        public void Update(ISession targetSession, params ITest[] items)
        {
            if (targetSession is Session cdbSession)
            {
                foreach(ITest test in items)
                {
                    if(test is Test cdbTest)
                    {
                        CommonDBTestFiller.Fill(cdbTest.Source).With(test);
                    }
                }

                // One save on the session's Source follows all fills; a session with a null Source
                // throws here.
                cdbSession.Source.Save(true);
            }
        }

        public async Task UpdateAsync(ISession targetSession, params ITest[] items) =>
            await Task.Run(() => Update(targetSession, items)).ConfigureAwait(false);
    }
}

using Bralera.DataProvider.TaldeTec.Infrastructure;
using Bralera.DataProvider.TaldeTec.Model;
using Bralera.DataProvider.TaldeTec.Providers;
using Bralera.DataProvider.TaldeTec.Session;
using Bralera.DataProvider.Abstract;

namespace Bralera.DataProvider.TaldeTec.Test
{
    public class TestCreator : TaldeTecOperation, ITestCreator
    {
        public TestCreator(ConnectionStringProvider connectionStringProvider)
            : base(connectionStringProvider)
        {
        }

        public void Insert(ISession session, params ITest[] items)
        {
            if (IsCollectionNullOrEmpty(items))
            {
                return;
            }

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                // If the session is not an TaldeTecSession, nothing is saved and no error is
                // raised.
                if (session is TaldeTecSession ampliSession)
                {
                    AddTests(items, dbContext, ampliSession);
                    dbContext.SaveChanges();
                }
            }
        }

        public async System.Threading.Tasks.Task InsertAsync(ISession session, params ITest[] items)
        {
            if (IsCollectionNullOrEmpty(items))
            {
                return;
            }

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                if (session is TaldeTecSession ampliSession)
                {
                    AddTests(items, dbContext, ampliSession);
                    await dbContext.SaveChangesAsync();
                }
            }
        }

        private void AddTests(ITest[] items, TaldeTecContext dbContext, TaldeTecSession ampliSession)
        {
            // A session that is not stored yet is stored together with its tests.
            if (ampliSession.Id == 0)
            {
                SessionCreator.SetStates(dbContext, ampliSession);
            }

            foreach (var item in items)
            {
                if (item is TaldeTecTest ampliTest)
                {
                    // The foreign key comes from the session's Id; a session stored with the tests
                    // gives it when it is saved.
                    ampliTest.SessionId = ampliSession.Id;
                    if (ampliSession.Id == 0)
                    {
                        ampliTest.Session = ampliSession;
                    }

                    dbContext.Tests.Add(ampliTest);
                }
            }
        }
    }
}

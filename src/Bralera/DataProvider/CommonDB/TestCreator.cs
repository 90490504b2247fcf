/*
 * Stores tests in CommonDB under the selected patient. For each item, Insert creates a new session
 * record, copies targetSession's fields into it, creates a test record inside it, copies the
 * item's fields and saves. So n items produce n session records with one test each. Insert also
 * makes targetSession return the given items as its Tests, and links the session and each item to
 * their new records.
 */
using System;
using System.Threading.Tasks;
using Bralera.DataProvider.Abstract;
using Bralera.DataProvider.CommonDB.Builders;

namespace Bralera.DataProvider.CommonDB
{
    public class TestCreator : ITestCreator
    {
        private SELDAVEX.Common.DatabaseInterface.IDatabase database;
        private SessionReader sessionReader;

        public TestCreator(SELDAVEX.Common.DatabaseInterface.IDatabase database)
        {
            this.database = database;
            sessionReader = new SessionReader(database);
        }

        public void Insert(ISession targetSession, params ITest[] items)
        {
            if(targetSession is null)
            {
                throw new Exception("targetSession not saved in database");
            }

            if(targetSession is Session cdbSession)
            {
                // Set before the loop; if Tests was already read, its cache keeps the earlier
                // array.
                cdbSession.TestGetter = () => items;
            }

            foreach(var item in items)
            {
                var session = database.SelectedPatient.GetInstance<SELDAVEX.Common.DatabaseInterface.ISession>();
                CommonDBSessionFiller.Fill(session).With(targetSession);

                var test = session.GetInstance<SELDAVEX.Common.DatabaseInterface.ITest>();
                CommonDBTestFiller.Fill(test).With(item);

                session.Save(true);

                // Both are linked to the records they were stored as, so that they can be updated
                // (targetSession to the last of its sessions).
                if(targetSession is Session savedSession)
                {
                    savedSession.Source = session;
                }

                if(item is Test savedTest)
                {
                    savedTest.Source = test;
                }
            }
        }

        public async Task InsertAsync(ISession targetSession, params ITest[] items) =>
            await Task.Run(() => Insert(targetSession, items)).ConfigureAwait(false);
    }
}

/*
 * Reads the selected patient's sessions from a CommonDB database, converts each with
 * SessionBuilder and filters by an optional predicate. The overload that takes a patient only
 * checks that its argument is this provider's Patient type. It then reads the selected patient,
 * whichever patient was passed.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Bralera.DataProvider.Abstract;
using Bralera.DataProvider.CommonDB.Builders;

namespace Bralera.DataProvider.CommonDB
{
    public class SessionReader : ISessionReader
    {
        private SELDAVEX.Common.DatabaseInterface.IDatabase database;

        public SessionReader(SELDAVEX.Common.DatabaseInterface.IDatabase database)
        {
            this.database = database;
        }

        public ISession[] Get(Expression<Func<ISession, bool>> predicate = null)
        {
            // SelectedPatient is read again for each session, and the predicate is compiled once
            // per session, so a long list pays one compile per item.
            return this.database.SelectedPatient.Sessions
                .Select(s => SessionBuilder.FromCommonDbSession(s, database.SelectedPatient).Build())
                .Where(s => predicate != null ? predicate.Compile().Invoke(s) : true)
                .ToArray();
        }
        public ISession[] Get(IPatient selectedPatient, Expression<Func<ISession, bool>> predicate = null)
        {
            if (selectedPatient is DataProvider.CommonDB.Patient c)
            {
                return Get(predicate);
            }
            else
            {
                // A null argument also fails the type test and throws here.
                throw new ArgumentException($"{nameof(selectedPatient)} is expected to be of type {typeof(DataProvider.CommonDB.Patient)}");
            }
        }

        public async Task<ISession[]> GetAsync(Expression<Func<ISession, bool>> predicate = null) =>
            await Task.Run(() => Get(predicate)).ConfigureAwait(false);

        public async Task<ISession[]> GetAsync(IPatient selectedPatient, Expression<Func<ISession, bool>> predicate = null) =>
            await Task.Run(() => Get(selectedPatient, predicate)).ConfigureAwait(false);
    }
}

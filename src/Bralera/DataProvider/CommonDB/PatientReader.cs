/*
 * Reads patients from a CommonDB database, where only the selected patient is read. Get builds
 * that patient and returns it alone, or an empty array when a predicate rejects it. The paged
 * overload throws NotSupportedException.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Bralera.DataProvider.Abstract;

namespace Bralera.DataProvider.CommonDB
{
    public class PatientReader : IPatientReader
    {
        readonly SELDAVEX.Common.DatabaseInterface.IDatabase database;

        public PatientReader(SELDAVEX.Common.DatabaseInterface.IDatabase database)
        {
            this.database = database;
        }

        public IPatient[] Get(Expression<Func<IPatient, bool>> predicate = null)
        {
            // If the source's SelectedPatient is null, the builder throws NullReferenceException
            // on this path and on the predicate path.
            if (predicate is null)
            {
                return new[] { PatientBuilder.FromCommonDbPatient(database.SelectedPatient) };
            }

            var candidate = PatientBuilder.FromCommonDbPatient(database.SelectedPatient);

            // The predicate is compiled on each call and evaluated once.
            if (predicate.Compile().Invoke(candidate))
            {
                return new[] { candidate };
            }

            return Array.Empty<IPatient>();
        }

        public async Task<IPatient[]> GetAsync(Expression<Func<IPatient, bool>> predicate = null) =>
            await Task.Run(() => Get(predicate)).ConfigureAwait(false);

        public System.Collections.Generic.Dictionary<int, IPatient> Get(int index, int take, string predicate, params (string, bool)[] orders) => throw new NotSupportedException();
    }
}

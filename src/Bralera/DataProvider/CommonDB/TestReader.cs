/*
 * Reads tests through a CommonDB database. Without an owner it gathers every test of every session
 * of the selected patient and converts each with TestBuilder. With an owner it uses that session's
 * Tests, which may come from its TestGetter. Both paths share one filter step that compiles the
 * predicate once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Bralera.DataProvider.Abstract;
using Bralera.DataProvider.CommonDB.Builders;

namespace Bralera.DataProvider.CommonDB
{
    public class TestReader : ITestReader
    {
        private SELDAVEX.Common.DatabaseInterface.IDatabase database;

        public TestReader(SELDAVEX.Common.DatabaseInterface.IDatabase database)
        {
            this.database = database;
        }

        public ITest[] Get(Expression<Func<ITest, bool>> predicate = null)
        {
            // The query is lazy: the database is read only when ToArray runs in the shared helper.
            var allTests = this.database.SelectedPatient.Sessions
                .SelectMany(s => s.Tests)
                .Select(t => TestBuilder.FromCommonDbTest(t).Build());

            return Get(predicate, allTests);
        }

        public ITest[] Get(ISession owner, Expression<Func<ITest, bool>> predicate = null)
        {
            // A session that does not implement IDynamicTestsGetter throws InvalidCastException,
            // and a null owner throws NullReferenceException when Tests is read.
            IEnumerable<ITest> allTests = ((IDynamicTestsGetter)owner).Tests;

            return Get(predicate, allTests);
        }

        public async Task<ITest[]> GetAsync(Expression<Func<ITest, bool>> predicate = null) => 
            await Task.Run(() => Get(predicate)).ConfigureAwait(false);

        public async Task<ITest[]> GetAsync(ISession owner, Expression<Func<ITest, bool>> predicate = null) =>
            await Task.Run(() => Get(owner, predicate)).ConfigureAwait(false);

        private ITest[] Get(Expression<Func<ITest, bool>> predicate, IEnumerable<ITest> allTests)
        {
            if (predicate != null)
            {
                return allTests.Where(predicate.Compile()).ToArray();
            }

            return allTests.ToArray();
        }
    }
}

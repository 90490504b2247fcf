/*
 * Reads sessions from a new context per call. The patient overloads filter by PatientId and then
 * apply any predicate in the same database query. The overloads without a patient return every
 * session for a null predicate. Otherwise they accept only a predicate whose body is an equality
 * with a member access on its right: that member is evaluated to a session, rows are matched by
 * its Id, and the left side is ignored. The synchronous and asynchronous versions follow the same
 * rules.
 */
using Bralera.DataProvider.Abstract;
using Bralera.DataProvider.TaldeTec.Infrastructure;
using Bralera.DataProvider.TaldeTec.Model;
using Bralera.DataProvider.TaldeTec.Providers;
using System;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using Bralera.Common.Services.Helpers;
using System.Threading.Tasks;

namespace Bralera.DataProvider.TaldeTec.Session
{
    public class SessionReader : TaldeTecOperation, ISessionReader
    {
        public SessionReader(ConnectionStringProvider connectionStringProvider)
            : base(connectionStringProvider)
        {

        }

        public ISession[] Get(Expression<Func<ISession, bool>> predicate = null)
        {
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                // No predicate returns every session.
                if (predicate == null)
                    return dbContext.Sessions.ToArray();
                else
                {
                    // The equality must be the top node of the lambda body, so combined conditions
                    // such as a && b are rejected.
                    if (predicate?.Body != null
                        && predicate.Body is BinaryExpression expression
                        && predicate.Body.NodeType == ExpressionType.Equal)
                    {
                        // For s => s == selected, with selected a captured variable, the right
                        // side is a member access on the closure, so this branch runs and returns
                        // the row whose Id equals selected.Id.
                        if (expression.Right is MemberExpression ex)
                        {
                            var affectedSession = ExpressionHelper<TaldeTecSession>.GetValueFromMemberExpression(ex);
                            return dbContext.Sessions.Where(x => x.Id == affectedSession.Id).ToArray();
                        }
                    }

                    // Reached for any body other than an equality with a member access on its
                    // right, so a != comparison or a constant on the right also throws.
                    throw new NotSupportedException("Use == or != binary comparision, others are not supported in getting session!");
                }
            }
        }
        public ISession[] Get(IPatient selectedPatient, Expression<Func<ISession, bool>> predicate = null)
        {
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                if (selectedPatient is TaldeTecPatient taldeTecPatient)
                {
                    // The caller's predicate is combined with the PatientId filter in one Entity
                    // Framework query, so it must be translatable to SQL.
                    if (predicate == null)
                        return dbContext.Sessions.Where(x => x.PatientId == taldeTecPatient.Id).ToArray();
                    else
                        return dbContext.Sessions.Where(x => x.PatientId == taldeTecPatient.Id).Where(predicate).ToArray();
                }
                // A patient that is null or not an TaldeTecPatient yields null rather than an empty
                // array.
                return null;
            }
        }

        /// <summary>
        /// Same shape rules as Get, with the query run asynchronously.
        /// </summary>
        public async Task<ISession[]> GetAsync(Expression<Func<ISession, bool>> predicate = null)
        {
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                if (predicate == null)
                    return await dbContext.Sessions.ToArrayAsync();
                else
                {
                    if (predicate?.Body != null
                        && predicate.Body is BinaryExpression expression
                        && predicate.Body.NodeType == ExpressionType.Equal)
                    {
                        if (expression.Right is MemberExpression ex)
                        {
                            var affectedSession = ExpressionHelper<TaldeTecSession>.GetValueFromMemberExpression(ex);
                            return await dbContext.Sessions.Where(x => x.Id == affectedSession.Id).ToArrayAsync();
                        }
                    }

                    throw new NotSupportedException("Use == or != binary comparision, others are not supported in getting session!");
                }
            }
        }
        /// <summary>
        /// Matches the synchronous patient overload: PatientId filter first, then the predicate,
        /// both run in the database.
        /// </summary>
        public async Task<ISession[]> GetAsync(IPatient selectedPatient, Expression<Func<ISession, bool>> predicate = null)
        {
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                if (selectedPatient is TaldeTecPatient taldeTecPatient)
                {
                    if (predicate == null)
                        return await dbContext.Sessions.Where(x => x.PatientId == taldeTecPatient.Id).ToArrayAsync();
                    else
                        return await dbContext.Sessions.Where(x => x.PatientId == taldeTecPatient.Id).Where(predicate).ToArrayAsync();
                }
                // Null rather than an empty array, as in the synchronous overload.
                return null;
            }
        }
    }
}

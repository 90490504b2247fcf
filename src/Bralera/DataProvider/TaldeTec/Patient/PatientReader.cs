/*
 * Reads patients through a TaldeTecContext that each call opens and disposes. The expression-based
 * Get and GetAsync load patients with their sessions and tests. They first try
 * TryConvertFromExpression, which turns an equality against a SelectingPatientDTO member into a
 * lookup by Id, and otherwise apply the predicate as a LINQ filter. GetCount and the paging Get
 * take string predicates and order names that System.Linq.Dynamic.Core parses at run time, so the
 * names used must match TaldeTecPatient members.
 */
using Bralera.Common.Services.Helpers;
using Bralera.DataProvider.TaldeTec.Infrastructure;
using Bralera.DataProvider.TaldeTec.Model;
using Bralera.DataProvider.TaldeTec.Providers;
using Bralera.DataProvider.Abstract;
using Bralera.DataProvider.DataTransferObjects.Patients;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Bralera.DataProvider.TaldeTec.Patient
{
    public class PatientReader : TaldeTecOperation, IPatientReader
    {
        /// <summary>
        /// Appended to an order name to form a dynamic-LINQ clause such as "Name descending".
        /// Ascending criteria get nothing appended.
        /// </summary>
        private string descendingSuffix = " descending";

        public PatientReader(ConnectionStringProvider connectionStringProvider)
            : base(connectionStringProvider)
        {
        }

        public IPatient[] Get(Expression<Func<IPatient, bool>> predicate = null)
        {
            using (TaldeTecContext dbContext = new TaldeTecContext(this.connectionStringProvider))
            {
                IPatient[] patients;
                // A null predicate returns every patient, and this overload also includes each
                // session's examiner.
                if (predicate == null)
                {
                    patients = dbContext.Patients.Include(x => x.AmpliSessions)
                        .Include(x => x.AmpliSessions.Select(d => d.AllTests))
                        .Include(x => x.AmpliSessions.Select(d => d.AmpliExaminer))
                        .ToArray();
                }
                else if (!this.TryConvertFromExpression(out patients, dbContext, predicate))
                {
                    // Reached when the predicate is not the DTO-equality shape. The query provider
                    // translates the expression, so it may only use members the provider can map.
                    patients = dbContext.Patients.Include(x => x.AmpliSessions)
                    .Include(x => x.AmpliSessions.Select(d => d.AllTests))
                    .Where<IPatient>(predicate).ToArray();
                }

                return patients;
            }
        }

        public async Task<IPatient[]> GetAsync(Expression<Func<IPatient, bool>> predicate = null)
        {
            using (TaldeTecContext dbContext = new TaldeTecContext(connectionStringProvider))
            {
                IPatient[] patients;
                // Unlike the synchronous overload, this branch includes sessions and tests but not
                // examiners. The DTO shortcut below also runs synchronously.
                if (predicate == null)
                {
                    patients = await dbContext.Patients.Include(x => x.AmpliSessions)
                        .Include(x => x.AmpliSessions.Select(d => d.AllTests))
                        .ToArrayAsync();
                }
                else if (!this.TryConvertFromExpression(out patients, dbContext, predicate))
                {
                    patients = await dbContext.Patients.Include(x => x.AmpliSessions)
                    .Include(x => x.AmpliSessions.Select(d => d.AllTests))
                    .Where<IPatient>(predicate).ToArrayAsync();
                }

                return patients;
            }
        }

        public int GetCount(string predicate)
        {
            using (TaldeTecContext dbContext = new TaldeTecContext(connectionStringProvider))
            {
                // A null or empty predicate counts all patients. Otherwise the string is parsed as
                // a dynamic-LINQ filter on TaldeTecPatient.
                if (string.IsNullOrEmpty(predicate))
                {
                    return dbContext.Patients.Count();
                }
                else
                {
                    return dbContext.Patients.Where(predicate).Count();
                }
            }
        }

        /// <summary>
        /// Returns one page keyed by absolute position in the sorted result, so offset 20 with take
        /// 3 gives keys 20, 21 and 22. Each order pair holds a property name and an ascending flag.
        /// </summary>
        public Dictionary<int, IPatient> Get(int offset, int take, string predicate, params (string name, bool asc)[] orders)
        {
            using (TaldeTecContext dbContext = new TaldeTecContext(connectionStringProvider))
            {
                // order by 'Id' if ordering criteria weren't specified
                if (orders == null || !orders.Any())
                {
                    orders = new (string name, bool asc)[] { ("Id", true) };
                }

                // set-up first ordering criteria (postfixed by 'descending' key word to make it descending, otherwise empty string)
                string order = orders[0].name + (orders[0].Item2 ? string.Empty : this.descendingSuffix);

                IOrderedQueryable<TaldeTecPatient> patientsOrdered = null;
                if (!string.IsNullOrEmpty(predicate))
                {
                    patientsOrdered = dbContext.Patients.Where(predicate).OrderBy(order);
                }
                else
                {
                    patientsOrdered = dbContext.Patients.OrderBy(order);
                }

                // set-up other ordering criteria if they're defined
                for (int i = 1; i < orders.Length; i++)
                {
                    order = orders[i].name + (orders[i].asc ? string.Empty : this.descendingSuffix);
                    // ThenBy keeps earlier criteria primary, so the position of a pair in the
                    // array sets its sort precedence.
                    patientsOrdered = patientsOrdered.ThenBy(order);
                }

                // The page is first taken as a list of Ids in sorted order, and the full entities
                // are loaded by Id afterwards.
                var ids = patientsOrdered.Select(s => s.Id);

                int dictionaryIndex = offset;

                if (ids != null)
                {
                    // Skip receives offset when the call is made, before any increment. The key
                    // selector then increments dictionaryIndex once per element, so the sorted Ids
                    // get consecutive keys starting at offset.
                    var indexes = ids.Skip(dictionaryIndex).Take(take).ToDictionary(f => dictionaryIndex++, f => f);

                    // This query filters by the page Ids but applies no ordering. That is why the
                    // loop places each entity by its positional key rather than by the order rows
                    // come back.
                    var pairs = dbContext.Patients.Where(patient => indexes.Values.Contains(patient.Id));

                    var result = new Dictionary<int, IPatient>();

                    foreach (var pair in indexes)
                    {
                        // First throws if an Id from the page no longer has a matching patient
                        // row.
                        result[pair.Key] = pairs.First(p => p.Id == pair.Value);
                    }

                    return result;    
                }
                else
                {
                    return patientsOrdered.Skip(offset).Take(take).ToDictionary(f => dictionaryIndex++, f => f as IPatient);
                } 
            }
        }

        /// <summary>
        /// Recognises only a body of the form left == member, where the member's type is
        /// SelectingPatientDTO. The left operand is not examined, and the DTO's Id alone selects
        /// the patients. For any other shape it returns false with patients set to null.
        /// </summary>
        private bool TryConvertFromExpression(out IPatient[] patients, TaldeTecContext dbContext, Expression<Func<IPatient, bool>> predicate)
        {
            patients = null;
            if (predicate != null && predicate.Body != null)
            {
                if (predicate.Body is BinaryExpression expr && predicate.Body.NodeType == ExpressionType.Equal)
                {
                    if (expr.Right is MemberExpression rightExpr)
                    {
                        if (rightExpr.Member != null && rightExpr.Type == typeof(SelectingPatientDTO))
                        {
                            // Reads the DTO instance that the member expression refers to, so only
                            // its Id enters the new query.
                            SelectingPatientDTO selectedPatientDTO = ExpressionHelper<SelectingPatientDTO>.GetValueFromMemberExpression(rightExpr);
                            patients = dbContext.Patients.Include(x => x.AmpliSessions)
                                .Include(x => x.AmpliSessions.Select(d => d.AllTests)).Where(x => x.Id == selectedPatientDTO.Id).ToArray();
                            return true;
                        }
                    }
                }
            }

            return false;
        }
    }
}

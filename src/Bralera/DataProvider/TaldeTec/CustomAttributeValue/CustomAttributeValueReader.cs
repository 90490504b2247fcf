/*
 * Reads the custom attribute values of one patient, optionally narrowed by a caller predicate. Get
 * and GetAsync build the same query: they filter by the patient's Id, add the predicate when one
 * is given, and load the result inside a short-lived context.
 */
namespace Bralera.DataProvider.TaldeTec.CustomAttributeValue
{
    using System.Data.Entity;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading.Tasks;
    using Abstract;
    using Infrastructure;
    using Model;
    using Providers;

    public class CustomAttributeValueReader : TaldeTecOperation, ICustomAttributeValueReader
    {
        public CustomAttributeValueReader(ConnectionStringProvider connectionStringProvider) : base(
            connectionStringProvider)
        {
        }

        public ICustomAttributeValue[] Get(IPatient selectedPatient,
            Expression<System.Func<ICustomAttributeValue, bool>> predicate = null)
        {
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                // The filter uses the patient's Id, so the patient must be an TaldeTecPatient; any
                // other IPatient yields null, not an empty array.
                if (selectedPatient is TaldeTecPatient taldeTecPatient)
                {
                    // ToArray runs the query before the using block disposes the context, so the
                    // returned array is already loaded. The patient filter comes first and the
                    // predicate is a second Where, so both must hold and the predicate cannot
                    // reach values of other patients.
                    return predicate is null
                        ? dbContext.CustomPatientAttributesValues.Where(x => x.PatientId == taldeTecPatient.Id)
                            .ToArray()
                        : dbContext.CustomPatientAttributesValues.Where(x => x.PatientId == taldeTecPatient.Id)
                            .Where(predicate).ToArray();
                }
                return null;
            }
        }
        
        public async Task<ICustomAttributeValue[]> GetAsync(IPatient selectedPatient,
            Expression<System.Func<ICustomAttributeValue, bool>> predicate = null)
        {
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                if (selectedPatient is TaldeTecPatient taldeTecPatient)
                {
                    // Runs the same two-branch query as Get, awaited, and like Get it returns null
                    // below when the patient is not a TaldeTecPatient.
                    return predicate is null
                        ? await dbContext.CustomPatientAttributesValues.Where(x => x.PatientId == taldeTecPatient.Id)
                            .ToArrayAsync()
                        : await dbContext.CustomPatientAttributesValues.Where(x => x.PatientId == taldeTecPatient.Id)
                            .Where(predicate).ToArrayAsync();
                }
                return null;
            }
        }
    }
}

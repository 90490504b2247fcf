/*
 * Adds patient custom attribute values to the TaldeTec context and commits them in one save.
 * Insert and InsertAsync open a fresh context and pass the array to AddCustomValuesAttribute. That
 * method tracks each usable item with its patient attached. Both then save once, so the whole
 * batch goes in a single call.
 */
using System.Linq;
using System.Threading.Tasks;
// ReSharper disable StringLiteralTypo

namespace Bralera.DataProvider.TaldeTec.CustomAttributeValue
{
    using Abstract;
    using Infrastructure;
    using Model;
    using Providers;

    public class CustomAttributeValueCreator : TaldeTecOperation, ICustomAttributeValueCreator
    {
        public CustomAttributeValueCreator(ConnectionStringProvider connectionStringProvider) : base(
            connectionStringProvider)
        {
        }

        public void Insert(params ICustomAttributeValue[] items)
        {
            // Returns before any context is created, so a call with no arguments, such as
            // Insert(), never touches the database.
            if (IsCollectionNullOrEmpty(items))
                return;

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                AddCustomValuesAttribute(items, dbContext);

                dbContext.SaveChanges();
            }
        }


        public async Task InsertAsync(params ICustomAttributeValue[] items)
        {
            if (IsCollectionNullOrEmpty(items))
                return;

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                AddCustomValuesAttribute(items, dbContext);

                await dbContext.SaveChangesAsync();
            }
        }

        private void AddCustomValuesAttribute(ICustomAttributeValue[] items, TaldeTecContext dbContext)
        {
            foreach (var item in items)
            {
                // Only TaldeTecPatientCustomAttributeValue instances are added; other
                // implementations are skipped without an error.
                if ((item as TaldeTecPatientCustomAttributeValue) is TaldeTecPatientCustomAttributeValue attributeValue)
                {
                    // The required patient is loaded through this context, as the updater does.
                    attributeValue.Patient = dbContext.Patients.Where(x => x.Id == attributeValue.PatientId).SingleOrDefault();
                    // Add marks the value Added, but the patient stays Unchanged because this
                    // context already tracks it from the query above, so it is not inserted again.
                    // If no patient has PatientId, Patient is null, and SingleOrDefault throws if
                    // more than one matches.
                    dbContext.CustomPatientAttributesValues.Add(attributeValue);
                }
            }
        }
    }
}

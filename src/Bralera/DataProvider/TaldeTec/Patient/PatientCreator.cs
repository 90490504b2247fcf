/*
 * Adds TaldeTecPatient items to one context, then checks each non-empty custom attribute value
 * against the stored custom attributes, throwing InvalidOperationException at the first unknown
 * AttributeId. The check runs before SaveChanges, so a failure writes nothing: the context, with
 * everything added so far, is disposed unsaved. Adding a patient also adds its reachable value
 * rows, which is why the attributes they point to must already exist. Insert and InsertAsync share
 * AddPatients and differ only in how the single final save runs.
 */
using System.Linq;
using System.Data.Entity;
using Bralera.DataProvider.Abstract;
using Bralera.DataProvider.TaldeTec.Infrastructure;
using Bralera.DataProvider.TaldeTec.Model;
using Bralera.DataProvider.TaldeTec.Providers;
using System.Threading.Tasks;

namespace Bralera.DataProvider.TaldeTec.Patient
{
    /// <summary>
    /// Inserts patients with their custom field values; the attribute of each non-empty value must
    /// exist.
    /// </summary>
    public class PatientCreator : TaldeTecOperation, IPatientCreator
    {
        public PatientCreator(ConnectionStringProvider connectionStringProvider)
            : base(connectionStringProvider)
        {

        }

        public void Insert(params IPatient[] items)
        {
            // A null or empty array returns before any context is opened.
            if (IsCollectionNullOrEmpty(items))
                return;

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                // May throw before the save, in which case the using block disposes the context
                // with nothing written.
                AddPatients(items, dbContext);
                dbContext.SaveChanges();
            }
        }

        public async Task InsertAsync(params IPatient[] items)
        {
            if (IsCollectionNullOrEmpty(items))
                return;
            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                AddPatients(items, dbContext);
                await dbContext.SaveChangesAsync();
            }
        }

        private void AddPatients(IPatient[] items, TaldeTecContext dbContext)
        {
            // OfType drops null entries and any IPatient that is not a TaldeTecPatient, without
            // error.
            foreach (var dbPatient in items.OfType<TaldeTecPatient>())
            {
                if (dbPatient != null)
                {
                    var tempTaldeTecPatient = dbPatient;
                    dbContext.Patients.Add(tempTaldeTecPatient);
                }

                // A patient with no value collection is added without any attribute check.
                if (dbPatient.CustomAttributeValues != null)
                {
                    foreach (var customData in dbPatient.CustomAttributeValues)
                    {
                        // Null or empty values skip the lookup, so they are saved whatever
                        // attribute they name.
                        if (!string.IsNullOrEmpty(customData.Value))
                        {
                            // The attribute must already exist; the value row, added with the patient,
                            // references it by Id.
                            var customDatum = dbContext.CustomPatientAttributes.Where(ca => ca.Id == customData.AttributeId).ToArray().FirstOrDefault();
                            // The first missing attribute stops the loop; later values and
                            // patients are not checked.
                            if (customDatum == null)
                            {
                                throw new System.InvalidOperationException($"There is no custom field like {customData.Id}");
                            }
                        }
                    }

                }
            }
        }
    }
}

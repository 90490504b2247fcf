using Bralera.DataProvider.Abstract;
using Bralera.DataProvider.TaldeTec.Infrastructure;
using Bralera.DataProvider.TaldeTec.Model;
using Bralera.DataProvider.TaldeTec.Providers;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Bralera.DataProvider.TaldeTec.CustomAttributeValue
{
    /// <summary>
    ///     Provides methods for updating custom attribute values in the database.
    /// </summary>
    public class CustomAttributeValueUpdater : TaldeTecOperation, ICustomAttributeValueUpdater
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="CustomAttributeValueUpdater" /> class.
        /// </summary>
        /// <param name="connectionStringProvider">The provider for the database connection string.</param>
        public CustomAttributeValueUpdater(ConnectionStringProvider connectionStringProvider) : base(
            connectionStringProvider)
        {
        }

        /// <summary>
        ///     Updates custom attribute values for patients synchronously.
        /// </summary>
        /// <param name="items">The custom attribute values to be updated.</param>
        public void Update(params ICustomAttributeValue[] items)
        {
            // A null or empty array returns before any context is created, so no connection is
            // opened.
            if (IsCollectionNullOrEmpty(items))
            {
                return;
            }

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                foreach (var item in items)
                {
                    // Items that are not TaldeTecPatientCustomAttributeValue are skipped without
                    // error, so only that concrete type is ever written.
                    if (item is TaldeTecPatientCustomAttributeValue taldeTecPatientCustomAttribute)
                    {
                        // The patient is loaded through this context so the reference is tracked
                        // here; if no patient has PatientId, Patient becomes null, and
                        // SingleOrDefault throws if more than one row matches.
                        taldeTecPatientCustomAttribute.Patient = dbContext.Patients.Where(x =>
                            x.Id == taldeTecPatientCustomAttribute.PatientId).SingleOrDefault();

                        // An Id of 0 marks a value that has no row yet and is inserted; any other
                        // Id is treated as an existing row and all its columns are overwritten.
                        if (taldeTecPatientCustomAttribute.Id == 0)
                        {
                            dbContext.CustomPatientAttributesValues.Add(taldeTecPatientCustomAttribute);
                        }
                        else
                        {
                            dbContext.Entry(taldeTecPatientCustomAttribute).State = EntityState.Modified;
                        }

                        // Saving inside the loop commits each item on its own, so a failure part
                        // way leaves earlier items already written.
                        dbContext.SaveChanges();
                    }
                }
            }
        }

        /// <summary>
        ///     Asynchronously updates custom attribute values for patients.
        /// </summary>
        /// <param name="items">The custom attribute values to be updated.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        public async Task UpdateAsync(params ICustomAttributeValue[] items)
        {
            if (IsCollectionNullOrEmpty(items))
            {
                return;
            }

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                foreach (var item in items)
                {
                    if (item is TaldeTecPatientCustomAttributeValue taldeTecPatientCustomAttribute)
                    {
                        // Same lookup as the synchronous form; the awaited query keeps the single
                        // context used in order, one operation at a time.
                        taldeTecPatientCustomAttribute.Patient = await dbContext.Patients.Where(x =>
                            x.Id == taldeTecPatientCustomAttribute.PatientId).SingleOrDefaultAsync();

                        if (taldeTecPatientCustomAttribute.Id == 0)
                        {
                            dbContext.CustomPatientAttributesValues.Add(taldeTecPatientCustomAttribute);
                        }
                        else
                        {
                            dbContext.Entry(taldeTecPatientCustomAttribute).State = EntityState.Modified;
                        }

                        // Each item is committed separately, as in Update.
                        await dbContext.SaveChangesAsync();
                    }
                }
            }
        }
    }
}

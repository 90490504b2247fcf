using Bralera.DataProvider.Abstract;
using Bralera.DataProvider.TaldeTec.Infrastructure;
using Bralera.DataProvider.TaldeTec.Model;
using Bralera.DataProvider.TaldeTec.Providers;
using System.Threading.Tasks;

namespace Bralera.DataProvider.TaldeTec.CustomAttribute
{
    /// <summary>
    ///     Provides functionality for creating custom attributes in the TaldeTec database.
    /// </summary>
    public class CustomAttributeCreator : TaldeTecOperation, ICustomAttributeCreator
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="CustomAttributeCreator" /> class.
        /// </summary>
        /// <param name="connectionStringProvider">The connection string provider for accessing the database.</param>
        public CustomAttributeCreator(ConnectionStringProvider connectionStringProvider) : base(connectionStringProvider)
        {
        }

        /// <summary>
        ///     Inserts custom attributes into the database.
        /// </summary>
        /// <param name="items">The custom attributes to be inserted.</param>
        public void Insert(params ICustomAttribute[] items)
        {
            // A null or empty array returns before the database is touched.
            if (IsCollectionNullOrEmpty(items))
            {
                return;
            }

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                // All matching items are staged first, so the single SaveChanges below writes them
                // together or throws for the whole batch.
                AddCustomAttributes(items, dbContext);
                dbContext.SaveChanges();
            }
        }

        /// <summary>
        ///     Asynchronously inserts custom attributes into the database.
        /// </summary>
        /// <param name="items">The custom attributes to be inserted.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        public async Task InsertAsync(params ICustomAttribute[] items)
        {
            if (IsCollectionNullOrEmpty(items))
            {
                return;
            }

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                // Staging is synchronous; only the save is awaited.
                AddCustomAttributes(items, dbContext);
                await dbContext.SaveChangesAsync();
            }
        }

        /// <summary>
        ///     Adds custom attributes to the <see cref="TaldeTecContext" />.
        /// </summary>
        /// <param name="items">The custom attributes to add.</param>
        /// <param name="dbContext">The database context to update.</param>
        private void AddCustomAttributes(ICustomAttribute[] items, TaldeTecContext dbContext)
        {
            foreach (var item in items)
            {
                // Only TaldeTecPatientCustomAttribute instances can be added to this set; other
                // ICustomAttribute implementations are skipped without error.
                if (item is TaldeTecPatientCustomAttribute customPatientAttribute)
                {
                    dbContext.CustomPatientAttributes.Add(customPatientAttribute);
                }
            }
        }
    }
}

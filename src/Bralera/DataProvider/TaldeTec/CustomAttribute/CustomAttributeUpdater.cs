using Bralera.DataProvider.Abstract;
using Bralera.DataProvider.TaldeTec.Infrastructure;
using Bralera.DataProvider.TaldeTec.Providers;
using System.Data.Entity;
using System.Threading.Tasks;

namespace Bralera.DataProvider.TaldeTec.CustomAttribute
{
    /// <summary>
    ///     Provides functionality to update custom attributes in the TaldeTec database.
    /// </summary>
    public class CustomAttributeUpdater : TaldeTecOperation, ICustomAttributeUpdater
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="CustomAttributeUpdater" /> class.
        /// </summary>
        /// <param name="connectionStringProvider">The connection string provider.</param>
        public CustomAttributeUpdater(ConnectionStringProvider connectionStringProvider) : base(connectionStringProvider)
        {
        }

        /// <summary>
        ///     Updates the specified custom attributes.
        /// </summary>
        /// <param name="items">The custom attributes to be updated.</param>
        public void Update(params ICustomAttribute[] items)
        {
            // A null or empty array returns before the database is touched.
            if (IsCollectionNullOrEmpty(items))
            {
                return;
            }

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                foreach (var item in items)
                {
                    // Marking the entry Modified attaches the item and updates all its columns, so
                    // a row with the item's key must already exist.
                    dbContext.Entry(item).State = EntityState.Modified;
                    // Each item is saved separately, so items before a failing one are already
                    // committed.
                    dbContext.SaveChanges();
                }
            }
        }

        /// <summary>
        ///     Asynchronously updates the collection of custom attributes.
        /// </summary>
        /// <param name="items">The custom attributes to be updated.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        public async Task UpdateAsync(params ICustomAttribute[] items)
        {
            if (IsCollectionNullOrEmpty(items))
            {
                return;
            }

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                foreach (var item in items)
                {
                    dbContext.Entry(item).State = EntityState.Modified;
                    await dbContext.SaveChangesAsync();
                }
            }
        }
    }
}

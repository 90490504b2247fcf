using Bralera.DataProvider.Abstract;
using Bralera.DataProvider.TaldeTec.Infrastructure;
using Bralera.DataProvider.TaldeTec.Model;
using Bralera.DataProvider.TaldeTec.Providers;
using System.Linq;
using System.Threading.Tasks;

namespace Bralera.DataProvider.TaldeTec.CustomAttribute
{
    /// <summary>
    ///     Represents a class for deleting custom attributes.
    /// </summary>
    public class CustomAttributeDeleter : TaldeTecOperation, ICustomAttributeDeleter
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="CustomAttributeDeleter" /> class.
        /// </summary>
        /// <param name="connectionStringProvider">The connection string provider.</param>
        public CustomAttributeDeleter(ConnectionStringProvider connectionStringProvider) : base(connectionStringProvider)
        {
        }

        /// <summary>
        ///     Deletes the specified items.
        /// </summary>
        /// <param name="items">The items to be deleted.</param>
        public void Delete(params ICustomAttribute[] items)
        {
            // A null or empty array returns before the database is touched.
            if (IsCollectionNullOrEmpty(items))
            {
                return;
            }

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                // Every removal is staged before the one SaveChanges, so the deletes are committed
                // as a single batch.
                RemoveCustomAttribute(items, dbContext);
                dbContext.SaveChanges();
            }
        }

        /// <summary>
        ///     Asynchronously deletes the specified items.
        /// </summary>
        /// <param name="items">The items to be deleted.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        public async Task DeleteAsync(params ICustomAttribute[] items)
        {
            if (IsCollectionNullOrEmpty(items))
            {
                return;
            }

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                // The lookups inside RemoveCustomAttribute run synchronously even in this async
                // form; only the save is awaited.
                RemoveCustomAttribute(items, dbContext);
                await dbContext.SaveChangesAsync();
            }
        }

        /// <summary>
        ///     Removes the custom attributes from the specified items in the database context.
        /// </summary>
        /// <param name="items">The items from which to remove the custom attributes.</param>
        /// <param name="dbContext">The database context.</param>
        private void RemoveCustomAttribute(ICustomAttribute[] items, TaldeTecContext dbContext)
        {
            // Items are matched by Id alone, so any ICustomAttribute with the right Id works,
            // whatever its concrete type.
            foreach (var item in items)
            {
                // If no row has the Id, SingleOrDefault yields null and the item is skipped.
                var customAttribute = dbContext.CustomPatientAttributes.Where(x => x.Id == item.Id).SingleOrDefault();
                if (customAttribute != null)
                    dbContext.CustomPatientAttributes.Remove(customAttribute);
            }
        }
    }
}

/*
 * Deletes users by Id. Delete and DeleteAsync share one path: they return early on null or empty
 * input, open a new TaldeTecContext, queue removals through RemoveUsers, then save once. All
 * removals from one call are therefore written by a single save.
 */
using System.Linq;
using System.Threading.Tasks;
using Bralera.DataProvider.TaldeTec.Infrastructure;
using Bralera.DataProvider.TaldeTec.Providers;
using Bralera.DataProvider.Abstract;

namespace Bralera.DataProvider.TaldeTec.User
{
    public class UserDeleter : TaldeTecOperation, IUserDeleter
    {
        public UserDeleter(ConnectionStringProvider connectionStringProvider)
            : base(connectionStringProvider)
        {
        }

        public void Delete(params IUser[] items)
        {
            // Null or empty input leaves the database untouched.
            if (IsCollectionNullOrEmpty(items))
            {
                return;
            }

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                RemoveUsers(items, dbContext);
                dbContext.SaveChanges();
            }
        }

        public async Task DeleteAsync(params IUser[] items)
        {
            // Same early exit as Delete, so no context is opened for null or empty input.
            if (IsCollectionNullOrEmpty(items))
            {
                return;
            }

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                RemoveUsers(items, dbContext);
                // The save is awaited inside the using block, so the context is not disposed
                // before the save finishes.
                await dbContext.SaveChangesAsync();
            }
        }

        private void RemoveUsers(IUser[] items, TaldeTecContext dbContext)
        {
            foreach (var item in items)
            {
                // Each user is looked up again by Id inside this context, because the items may
                // belong to a context that is already disposed.
                var user = dbContext.Users.Where(x => x.Id == item.Id).SingleOrDefault();
                // An Id with no matching row, such as a user already deleted, is skipped without
                // error.
                if (user != null)
                    dbContext.Users.Remove(user);
            }
        }
    }
}

/*
 * Adds users to the store through a fresh context per call, with synchronous and asynchronous
 * entry points sharing the same add step.
 */
using System.Threading.Tasks;
using Bralera.DataProvider.TaldeTec.Infrastructure;
using Bralera.DataProvider.TaldeTec.Model;
using Bralera.DataProvider.TaldeTec.Providers;
using Bralera.DataProvider.Abstract;


namespace Bralera.DataProvider.TaldeTec.User
{
    public class UserCreator : TaldeTecOperation, IUserCreator
    {
        public UserCreator(ConnectionStringProvider connectionStringProvider)
            : base(connectionStringProvider)
        {
        }

        public void Insert(params IUser[] items)
        {
            // A null or empty array returns before any context is opened, so nothing is written.
            if (IsCollectionNullOrEmpty(items))
            {
                return;
            }

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                // Items that are not TaldeTecUser are skipped silently; related examiners are
                // inserted along with their user.
                AddUsers(items, dbContext);
                // All users of the call are stored by this one save, so a batch goes to the
                // database together.
                dbContext.SaveChanges();
            }
        }

        public async Task InsertAsync(params IUser[] items)
        {
            if (IsCollectionNullOrEmpty(items))
            {
                return;
            }

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                AddUsers(items, dbContext);
                await dbContext.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Marks each TaldeTecUser as new in the context; nothing reaches the database until the
        /// caller saves.
        /// </summary>
        private void AddUsers(IUser[] items, TaldeTecContext dbContext)
        {
            foreach (var item in items)
            {
                if (item is TaldeTecUser user)
                {
                    dbContext.Users.Add(user);
                }
            }
        }
    }
}

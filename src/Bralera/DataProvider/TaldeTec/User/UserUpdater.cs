/*
 * Writes changes to existing users by attaching each one to a fresh context in the Modified state.
 */
using System.Threading.Tasks;
using Bralera.DataProvider.TaldeTec.Infrastructure;
using Bralera.DataProvider.TaldeTec.Providers;
using Bralera.DataProvider.Abstract;
using System.Data.Entity;
using Bralera.DataProvider.Model;

namespace Bralera.DataProvider.TaldeTec.User
{
    public class UserUpdater : TaldeTecOperation, IUserUpdater
    {
        public UserUpdater(ConnectionStringProvider connectionStringProvider)
            : base(connectionStringProvider)
        {
        }

        public void Update(params IUser[] items)
        {
            if (IsCollectionNullOrEmpty(items))
            {
                return;
            }

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                foreach (var item in items)
                {
                    // Marking the entry Modified makes the save write all of the user's columns by
                    // key, whether or not they changed; an item whose key is not in the table
                    // makes the save fail.
                    dbContext.Entry<IUser>(item).State = EntityState.Modified;
                    // Saving inside the loop commits each user on its own, so an exception part
                    // way leaves earlier users stored.
                    dbContext.SaveChanges();
                }
            }
        }

        public async Task UpdateAsync(params IUser[] items)
        {
            if (IsCollectionNullOrEmpty(items))
            {
                return;
            }

            using (var dbContext = new TaldeTecContext(connectionStringProvider))
            {
                foreach (var item in items)
                {
                    dbContext.Entry<IUser>(item).State = EntityState.Modified;
                    await dbContext.SaveChangesAsync();
                }
            }
        }
    }
}

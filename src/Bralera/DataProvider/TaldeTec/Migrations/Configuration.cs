/*
 * Migrations setup for the context. Automatic migrations are on and may drop data, SQL comes from
 * the SQLite migration generator registered under the provider's invariant name, and seeding adds
 * nothing.
 */
using System.Data.Entity.Migrations;
using System.Data.SQLite.EF6.Migrations;
using Bralera.DataProvider.TaldeTec.Infrastructure;

namespace Bralera.DataProvider.TaldeTec.Migrations
{
    internal sealed class Configuration : DbMigrationsConfiguration<TaldeTecContext>
    {
        public Configuration()
        {
            AutomaticMigrationsEnabled = true;
            AutomaticMigrationDataLossAllowed = true;

            SetSqlGenerator(SQLiteProviderInvariantName.ProviderName, new SQLiteMigrationSqlGenerator());
        }

        protected override void Seed(TaldeTecContext context)
        {    
        }
    }
}

/*
 * Entity Framework context over a SQLite database of companies, examiners, patients, sessions,
 * tests, users, job titles and custom attributes. Each instance builds its own SQLite connection,
 * either from a fixed file for the migration tools or from the supplied connection string
 * provider. Both save paths stamp dates on added or modified TaldeTecObject entities before
 * calling the base save. Model building sets up cascading relationships and registers an
 * initializer that creates the schema when the database does not exist.
 */
using Bralera.DataProvider.TaldeTec.Model;
using Bralera.DataProvider.TaldeTec.Providers;
using System.Data.Entity;
using System.Linq;

using SQLite.CodeFirst;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Data.SQLite;

namespace Bralera.DataProvider.TaldeTec.Infrastructure
{

    /// <summary>
    /// The configuration is named here because this part shares its assembly with the others, so
    /// Entity Framework need not search the whole assembly for it.
    /// </summary>
    [DbConfigurationType(typeof(SQLiteDbConfiguration))]
    public class TaldeTecContext : DbContext
    {
        private const string MigrationConnectionString = "data source=db.s3db;foreign keys=True";

        public TaldeTecContext()
            : base(new SQLiteConnection(MigrationConnectionString), true) //this contructor will be used by migration generator only
        {
            // With change detection off, SaveChanges sees only entries whose state is set
            // explicitly or that were added or removed through a DbSet. Property edits on tracked
            // entities alone are not picked up.
            Configuration.AutoDetectChangesEnabled = false;
        }

        /// <summary>
        /// The true argument makes the context own the connection built here, so disposing the
        /// context also disposes the connection.
        /// </summary>
        public TaldeTecContext(ConnectionStringProvider connectionStringProvider)
            : base(new SQLiteConnection(connectionStringProvider.ConnectionString), true)
        {
            Configuration.AutoDetectChangesEnabled = false;
        }

        public virtual DbSet<TaldeTecCompany> Companies { get; set; }
        public virtual DbSet<TaldeTecPatientCustomAttribute> CustomPatientAttributes { get; set; }
        public virtual DbSet<TaldeTecPatientCustomAttributeValue> CustomPatientAttributesValues { get; set; }
        public virtual DbSet<TaldeTecDepartment> Departments { get; set; }
        public virtual DbSet<TaldeTecExaminer> Examiners { get; set; }
        public virtual DbSet<TaldeTecJobTitle> JobTitles { get; set; }
        public virtual DbSet<TaldeTecPatient> Patients { get; set; }
        public virtual DbSet<TaldeTecSession> Sessions { get; set; }
        public virtual DbSet<TaldeTecTest> Tests { get; set; }
        public virtual DbSet<TaldeTecUser> Users { get; set; }

        public override int SaveChanges()
        {
            SetEntityStateDates();

            return base.SaveChanges();
        }

        /// <summary>
        /// Runs the same stamping as SaveChanges, so both save paths record dates the same way.
        /// </summary>
        public override Task<int> SaveChangesAsync(CancellationToken cancellationToken)
        {
            SetEntityStateDates();

            return base.SaveChangesAsync(cancellationToken);
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Deletes cascade down these chains. Removing a patient removes its sessions and,
            // through them, their tests. Removing a user removes its examiners and, through them,
            // their sessions.
            modelBuilder.Entity<TaldeTecSession>().HasOptional(x => x.Patient).WithMany(x => x.AmpliSessions).WillCascadeOnDelete();
            modelBuilder.Entity<TaldeTecTest>().HasOptional(x => x.Session).WithMany(x => x.AllTests).WillCascadeOnDelete();
            modelBuilder.Entity<TaldeTecSession>().HasOptional(x => x.AmpliExaminer).WithMany(x => x.AmpliSessions).HasForeignKey(x => x.ExaminerId).WillCascadeOnDelete();
            modelBuilder.Entity<TaldeTecExaminer>().HasOptional(u => u.AmpliUser).WithMany(u => u.AmpliExaminers).HasForeignKey(x => x.UserId).WillCascadeOnDelete();
            // Unlike the optional relationships above, a custom attribute value must belong to a
            // patient, and it is removed along with that patient.
            modelBuilder.Entity<TaldeTecPatientCustomAttributeValue>().HasRequired(x => x.Patient).WithMany(x => x.CustomAttributeValues).WillCascadeOnDelete();

            // The initializer takes this builder, which SQLite.CodeFirst uses to create the tables
            // when the database file has none yet.
            Database.SetInitializer(new SqliteCreateDatabaseIfNotExists<TaldeTecContext>(modelBuilder));
        }

        private void SetEntityStateDates()
        {
            // Only TaldeTecObject entities that are added or modified get stamped; deleted and
            // unchanged ones keep their dates.
            var entities = ChangeTracker.Entries()
                .Where(e => e.Entity is TaldeTecObject && (e.State == EntityState.Added || e.State == EntityState.Modified));
            foreach (var entity in entities)
            {
                // The time is read once per entry, so entries in one save can differ slightly. An
                // added entry gets the same value for both its update and creation dates.
                var changedTimeStamp = DateTime.Now;

                (entity.Entity as TaldeTecObject).UpdateDate = changedTimeStamp;

                if (entity.State == EntityState.Added)
                {
                    (entity.Entity as TaldeTecObject).CreateDate = changedTimeStamp;
                }
            }
        }
    }
}

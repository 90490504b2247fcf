using System;
using System.Linq;
using Bralera.DataProvider.TaldeTec.Examiner;
using Bralera.DataProvider.TaldeTec.Factories;
using Bralera.DataProvider.TaldeTec.Model;
using Bralera.DataProvider.TaldeTec.Patient;
using Bralera.DataProvider.TaldeTec.Providers;
using Bralera.DataProvider.TaldeTec.Tools;
using Bralera.DataProvider.TaldeTec.User;
using Bralera.DataProvider.Cryptography;
using System.Data.SQLite;

namespace Bralera.DataProvider.TaldeTec
{
    /// <summary>
    /// Represents the database implementation for the Obdevex.
    /// </summary>
    public class AmpliDatabase : IDatabase
    {
        /// <summary>
        /// Hashed with a fresh salt when the default admin is first created; changing it affects
        /// only databases created afterwards.
        /// </summary>
        private const string adminDefaultPassword = "<ADMIN_DEFAULT_PASSWORD>";
        private const string adminUserName = "Admin";
        /// <summary>
        /// Batch size for seeding: each batch is one Insert call and one SaveChanges.
        /// </summary>
        private static readonly int commitToDb = 100;
        /// <summary>
        /// Seeding only runs while fewer users than this exist, and it then adds this many more on
        /// top of them.
        /// </summary>
        private static readonly int totalEntries = 1000;
        private readonly ConnectionStringProvider connectionProvider;
        private IExaminer selectedExaminer;
        private IPatient selectedPatient;
        private ISession selectedSession;
        private IUser selectedUser;

        public AmpliDatabase(ConnectionStringProvider connectionProvider)
        {
            this.connectionProvider = connectionProvider ?? throw new ArgumentNullException(nameof(connectionProvider));
        }

        /// <summary>
        /// Gets or sets the selected examiner.
        /// </summary>
        public IExaminer SelectedExaminer
        {
            // Never returns null: an empty examiner is created on first read or after null is
            // assigned.
            get
            {
                if (selectedExaminer == null)
                {
                    selectedExaminer = new TaldeTecExaminer();
                }
                return selectedExaminer;
            }

            set
            {
                selectedExaminer = value;
                // Assigning null is not announced, because ExaminerChanged only fires for a
                // non-null value.
                if (value != null)
                {
                    ExaminerChanged?.Invoke(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected patient.
        /// </summary>
        public IPatient SelectedPatient
        {
            get
            {
                if (selectedPatient == null)
                {
                    selectedPatient = new TaldeTecPatient();
                }
                return selectedPatient;
            }

            set
            {
                // Handlers receive the old and new patient; the old one is the raw field, so it is
                // null if nothing had been read or assigned yet.
                var previousPatient = selectedPatient;
                selectedPatient = value;
                PatientChanged?.Invoke(previousPatient, value);
            }
        }

        /// <summary>
        /// Gets or sets the selected session.
        /// </summary>
        public ISession SelectedSession
        {
            get
            {
                if (selectedSession == null)
                {
                    // The lazy session is tied to SelectedExaminer, so reading it first also
                    // creates an empty examiner.
                    selectedSession = new TaldeTecSession(SelectedExaminer);
                }
                return selectedSession;
            }

            set
            {
                selectedSession = value;
                // Unlike ExaminerChanged, this fires even when null is assigned.
                SessionChanged?.Invoke(value);
            }
        }

        /// <summary>
        /// Gets or sets the selected user.
        /// </summary>
        public IUser SelectedUser
        {
            get
            {
                if (selectedUser == null)
                {
                    selectedUser = new TaldeTecUser();
                }
                return selectedUser;
            }

            set
            {
                // The previous user is the raw field, so it is null before the first read or
                // assignment.
                var previousUser = selectedUser;
                selectedUser = value;
                UserChanged?.Invoke(previousUser, value);
            }
        }

        /// <summary>
        /// Gets the database type.
        /// </summary>
        public DatabaseType DatabaseType => DatabaseType.Standalone;

        /// <summary>
        /// Event raised when the examiner is changed.
        /// </summary>
        public event Action<IExaminer> ExaminerChanged;

        /// <summary>
        /// Event raised when the patient is changed.
        /// </summary>
        public event Action<IPatient, IPatient> PatientChanged;

        /// <summary>
        /// Event raised when the session is changed.
        /// </summary>
        public event Action<ISession> SessionChanged;

        /// <summary>
        /// Event raised when the user is changed.
        /// </summary>
        public event Action<IUser, IUser> UserChanged;

        /// <summary>
        /// Creates a new database with a selected patient.
        /// </summary>
        /// <param name="connectionProvider">The connection string provider.</param>
        /// <returns>A new instance of <see cref="AmpliDatabase"/>.</returns>
        public static AmpliDatabase CreateDatabaseWithSelectedPatient(ConnectionStringProvider connectionProvider)
        {
            // Users are seeded and the examiner chosen before patient setup, so a session made
            // there uses that examiner.
            var ampliDatabase = new AmpliDatabase(connectionProvider);

            var sessionFactory = new AmpliSessionFactory(ampliDatabase);
            var patientReader = new PatientReader(connectionProvider);
            var examinerReader = new ExaminerReader(connectionProvider);
            var userCreator = new UserCreator(connectionProvider);
            var userReader = new UserReader(connectionProvider);
            var patientCreator = new PatientCreator(connectionProvider);

            GetOrCreateExaminer(ampliDatabase, examinerReader, userCreator, userReader);
            GetOrCreatePatient(ampliDatabase, patientCreator, patientReader, sessionFactory);
            return ampliDatabase;
        }

        /// <summary>
        /// Creates a new empty database.
        /// </summary>
        /// <param name="connectionProvider">The connection string provider.</param>
        /// <returns>A new instance of <see cref="AmpliDatabase"/>.</returns>
        public static AmpliDatabase CreateEmptyDatabase(ConnectionStringProvider connectionProvider)
        {
            var ampliDatabase = new AmpliDatabase(connectionProvider);
            // This factory is discarded unused; GetOrCreatePatient builds its own.
            new AmpliPatientFactory(new PatientCreator(connectionProvider));

            var sessionFactory = new AmpliSessionFactory(ampliDatabase);
            var patientReader = new PatientReader(connectionProvider);
            var patientCreator = new PatientCreator(connectionProvider);
            // The admin must exist, and be selected, before patient setup, so a new session there
            // picks up the admin's examiner.
            ampliDatabase.CreateDefaultUserIfNotExists();
            GetOrCreatePatient(ampliDatabase, patientCreator, patientReader, sessionFactory);
            return ampliDatabase;
        }

        /// <summary>
        /// Checks if the selected user is an admin.
        /// </summary>
        /// <returns>True if the selected user is an admin, otherwise false.</returns>
        public bool IsSelectedUserAdmin() => SelectedUser != null && SelectedUser.IsAdmin;

        /// <summary>
        /// Gets or creates an examiner.
        /// </summary>
        /// <param name="ampliDatabase">The <see cref="AmpliDatabase"/> instance.</param>
        /// <param name="examinerReader">The examiner reader.</param>
        /// <param name="userCreator">The user creator.</param>
        /// <param name="userReader">The user reader.</param>
        private static void GetOrCreateExaminer(
            AmpliDatabase ampliDatabase,
            ExaminerReader examinerReader,
            UserCreator userCreator,
            UserReader userReader
        )
        {
            // Counting runs the full query and loads every user with its examiners; with 0 users
            // this seeds 1000 in 10 batches of 100.
            var existingUsers = userReader.Get().OrderBy(x => x.Id);
            if (existingUsers.Count() < totalEntries)
            {
                TaldeTecRandomDataGenerator.GenerateRandomUsers(userCreator, totalEntries, commitToDb);
            }

            // Read again so that newly seeded users are included; the lowest Id wins.
            existingUsers = userReader.Get().OrderBy(x => x.Id);

            ampliDatabase.SelectedUser = existingUsers.FirstOrDefault();
            // The examiner comes from its own reader, so it need not belong to the selected user.
            ampliDatabase.SelectedExaminer = examinerReader.Get(null).FirstOrDefault();
        }

        /// <summary>
        /// Gets or creates a patient.
        /// </summary>
        /// <param name="ampliDatabase">The <see cref="AmpliDatabase"/> instance.</param>
        /// <param name="patientCreator">The patient creator.</param>
        /// <param name="patientReader">The patient reader.</param>
        /// <param name="ampliSessionFactory">The session factory.</param>
        private static void GetOrCreatePatient(
            AmpliDatabase ampliDatabase,
            PatientCreator patientCreator,
            PatientReader patientReader,
            AmpliSessionFactory ampliSessionFactory
        )
        {
            var ampliPatientFactory = new AmpliPatientFactory(patientCreator);
            // Only one row is fetched, since only whether any patient exists, and the first one,
            // matter here.
            var existingPatients = patientReader.Get(0, 1, string.Empty, Array.Empty<(string, bool)>());
            if (!existingPatients.Any())
            {
                // No session is created for a brand-new default patient; SelectedSession then
                // builds one lazily on first read.
                var defaultPatient = ampliPatientFactory.CreateDefaultPatient();
                ampliDatabase.SelectedPatient = defaultPatient;
            }
            else
            {
                ampliDatabase.SelectedPatient = existingPatients[0];
                // Set after the patient, so the new session is made once the patient is already
                // selected.
                ampliDatabase.SelectedSession = ampliSessionFactory.CreateNewSession();
            }
        }

        /// <summary>
        /// Creates a default user if it does not exist.
        /// </summary>
        private void CreateDefaultUserIfNotExists()
        {
            var userReader = new UserReader(connectionProvider);
            // Takes any first user, not necessarily one named Admin; if one exists, no admin is
            // created.
            var existingAdminUserInfo = userReader.GetFirstOrDefault();
            if (existingAdminUserInfo != null)
            {
                SelectedExaminer = existingAdminUserInfo.Examiners.FirstOrDefault();
                SelectedUser = existingAdminUserInfo;
                return;
            }

            var userCreator = new UserCreator(connectionProvider);
            var passwordEncoder = new PasswordEncoder(new SaltGenerator());

            var admin = new TaldeTecExaminer
            {
                Name = adminUserName,
                UserName = adminUserName,
            };

            // Passing null lets the encoder pick the salt; the hash and salt must be stored
            // together for later checks.
            var adminUsernamePasswordHash = passwordEncoder.EncodePassword(adminDefaultPassword, null);

            var user = new TaldeTecUser
            {
                Name = adminUserName,
                UserName = adminUserName,
                IsAdmin = true,
                PasswordHash = adminUsernamePasswordHash.HashedPassword,
                Salt = adminUsernamePasswordHash.Salt,
                AmpliExaminers = new TaldeTecExaminer[]
                {
                    admin,

                }
            };
            userCreator.Insert(user);

            // Read back so the selected user carries its stored Id and its loaded examiners.
            existingAdminUserInfo = userReader.GetFirstOrDefault();
            SelectedExaminer = existingAdminUserInfo.Examiners.FirstOrDefault();
            SelectedUser = existingAdminUserInfo;
        }
    }
}

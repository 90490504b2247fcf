/*
 * Decides where patient data is stored from the start-up arguments and the module type, then fills
 * the Prism container with the matching readers, creators and factories. The constructor picks one
 * of three factories (Atlas, Noah or the built-in TaldeTec one) and then reads Database straight
 * away, which makes that factory build the database. The type that database reports, together with
 * the factory's concrete type, then drives RegisterDependenciesForDatabase. The built database is
 * cached, so later reads of Database and the standalone session factory share one instance.
 * Construction therefore has effects beyond this object: container registrations and, on the Noah
 * path, possibly the patient selector.
 */
using Bralera.Common.Logging;
using Bralera.Common.Services;
using Bralera.DataProvider;
using Bralera.DataProvider.Abstract;
using Bralera.DataProvider.TaldeTec.Factories;
using Bralera.DataProvider.TaldeTec.Mapping;
using Bralera.DataProvider.TaldeTec.Patient;
using Bralera.DataProvider.TaldeTec.Providers;
using Bralera.DataProvider.Factories;
using Bralera.DataProvider.CommonDB;
using Bralera.DataProvider.Validators;
using AutoMapper;
using NoahDatabaseZalnoria;
using Prism.Ioc;
using System;
using System.Linq;

namespace ObdeVex.Common.DatabaseProviders
{
    public class DatabaseProvider : IDatabaseProvider
    {
        /// <summary>
        /// Backing cache for Database. It stays null until the first read, and the constructor
        /// itself makes that read.
        /// </summary>
        private IDatabase database;

        /// <summary>
        /// Creates creates a database provider based on the initialization parameters passed to the application
        /// </summary>
        /// <param name="applicationArgumentsService"></param>
        /// <param name="moduleType"></param>
        /// <param name="containerRegistry"></param>
        /// <param name="connectionStringProvider"></param>
        public DatabaseProvider(
            IApplicationArgumentsService applicationArgumentsService,
            ModuleType moduleType,
            ILogger logger,
            IContainerRegistry containerRegistry,
            ConnectionStringProvider connectionStringProvider)
        {
            // Both checks run before any argument is inspected. The logger and
            // connectionStringProvider are not checked here; the logger is passed on as given on
            // the Noah path.
            if (containerRegistry == null)
            {
                throw new ArgumentNullException(nameof(containerRegistry));
            }

            if (applicationArgumentsService == null)
            {
                throw new ArgumentNullException(nameof(applicationArgumentsService));
            }

            // Matching is a case-sensitive substring test on each argument, and Atlas is tested
            // first. Arguments ["-Atlas", "-Noah"] select Atlas, ["/NoahMode"] selects Noah, and
            // ["-noah"] falls through to the built-in database.
            if (applicationArgumentsService.Arguments.Any(x => x.Contains("Atlas")))
            {
                DatabaseFactory = new AtlasDatabaseFactory();
                // Only Aud and Tym are accepted. None and All (value 3, since it is Aud | Tym)
                // both reach the throw, so a hub start must name exactly one module.
                if (moduleType == ModuleType.Aud)
                {
                    ((AtlasDatabaseFactory)DatabaseFactory).AppGuid = ModulesGuidProvider.AudiometryAppGuid;
                }
                else if (moduleType == ModuleType.Tym)
                {
                    ((AtlasDatabaseFactory)DatabaseFactory).AppGuid = ModulesGuidProvider.TympAppGuid;
                }
                else
                {
                    throw new Exception("Wrong starting configuration !!");
                }
            }
            else if (applicationArgumentsService.Arguments.Any(x => x.Contains("Noah")))
            {
                // The logger goes to the factory, which passes it into the configuration it builds
                // for the hub database.
                DatabaseFactory = new NoahDatabaseFactory { Logger = logger };
                // This branch applies the same module rule as the Atlas branch, and each accepted
                // module type gets its own fixed ModuleId.
                if (moduleType == ModuleType.Aud)
                {
                    ((NoahDatabaseFactory)DatabaseFactory).ModuleId = 8781825;
                }
                else if (moduleType == ModuleType.Tym)
                {
                    ((NoahDatabaseFactory)DatabaseFactory).ModuleId = 8781826;
                }
                else
                {
                    throw new Exception("Wrong starting configuration !!");
                }
            }
            else
            {
                // With no bridge argument, the built-in database is used, and the connection string
                // provider it is built with is the one later resolutions get.
                containerRegistry.RegisterInstance(connectionStringProvider);
                // Unlike the hub branches, this path does not check the module type, so None or
                // All pass here.
                DatabaseFactory = new TaldeTecDatabaseFactory(applicationArgumentsService, connectionStringProvider);
            }

            // Reading Database here builds the database now. On the Noah path this also sets
            // CommonDbDatabase, which the registration step reads next, so these two steps must
            // stay in this order.
            RegisterDependenciesForDatabase(Database.DatabaseType, containerRegistry);
        }

        public IDatabase Database
        {
            get
            {
                // Only a non-null result is cached. If the factory returns null, the next read
                // asks the factory again.
                if (database == null)
                {
                    database = DatabaseFactory.GetDatabase();
                }

                return database;
            }
        }

        /// <summary>
        /// Replacing the factory after Database has been read leaves the cached database in place,
        /// and the registrations made in the constructor are not redone.
        /// </summary>
        public IDatabaseFactory DatabaseFactory { get; set; }

        /// <summary>
        /// Registrations for hub-backed databases. Sessions and tests get common implementations,
        /// while patients and examiners get only readers. Patient writers, users, the mapper and
        /// the custom attribute services are registered as null instances.
        /// </summary>
        private static void RegisterTypesForCommonDb(IContainerRegistry containerRegistry)
        {
            containerRegistry.Register<ITestFactory, TestFactory>();

            // Reader
            containerRegistry.Register<IExaminerReader, ExaminerReader>();
            // Fully qualified because the TaldeTec.Patient namespace imported above also has a
            // PatientReader.
            containerRegistry.Register<IPatientReader, Bralera.DataProvider.CommonDB.PatientReader>();

            // Updater
            containerRegistry.RegisterInstance<IPatientUpdater>(null);

            // Deleter
            containerRegistry.RegisterInstance<IPatientDeleter>(null);

            containerRegistry.Register<ISessionFactory, SessionFactory>();
            containerRegistry.Register<ISessionCreator, SessionCreator>();
            containerRegistry.Register<ISessionUpdater, SessionUpdater>();
            containerRegistry.Register<ISessionReader, SessionReader>();
            containerRegistry.Register<ITestFactory, TestFactory>();
            containerRegistry.Register<ITestCreator, TestCreator>();
            containerRegistry.Register<ITestReader, TestReader>();
            containerRegistry.Register<ITestUpdater, TestUpdater>();

            containerRegistry.RegisterInstance<IUserCreator>(null);
            containerRegistry.RegisterInstance<IUserDeleter>(null);
            containerRegistry.RegisterInstance<IUserReader>(null);
            containerRegistry.RegisterInstance<IUserPasswordValidator>(null);

            containerRegistry.RegisterInstance<IMapper>(null);

            containerRegistry.RegisterInstance<IPatientFactory>(null);
            containerRegistry.RegisterInstance<ICustomAttributeReader>(null);
            containerRegistry.RegisterInstance<ICustomAttributeCreator>(null);
            containerRegistry.RegisterInstance<ICustomAttributeUpdater>(null);
            containerRegistry.RegisterInstance<ICustomAttributeDeleter>(null);
            containerRegistry.RegisterInstance<ICustomAttributeCreator>(null);
            containerRegistry.RegisterInstance<ICustomAttributeValueFactory>(null);
            containerRegistry.RegisterInstance<ICustomAttributeValueCreator>(null);
            containerRegistry.RegisterInstance<ICustomAttributeValueUpdater>(null);
            containerRegistry.RegisterInstance<ICustomAttributeValueReader>(null);
        }

        /// <summary>
        /// This method runs two independent steps. The factory's concrete type decides whether the
        /// hub registrations are made, and the type the database reports decides whether the
        /// standalone set is added. A Noah database reports NOAH, so it gets only the first step.
        /// </summary>
        private void RegisterDependenciesForDatabase(DatabaseType databaseType, IContainerRegistry containerRegistry)
        {
            if (DatabaseFactory is AtlasDatabaseFactory atlasDatabaseFactory)
            {
                containerRegistry.RegisterInstance(atlasDatabaseFactory.CommonDbDatabase);
                RegisterTypesForCommonDb(containerRegistry);
            }
            else if (DatabaseFactory is NoahDatabaseFactory noahDatabaseFactory)
            {
                // GetDatabase sets CommonDbDatabase, and the constructor has already called it
                // through Database, so the hub database registered here is the one just built
                // rather than null.
                containerRegistry.RegisterInstance(noahDatabaseFactory.CommonDbDatabase);
                RegisterTypesForCommonDb(containerRegistry);
            }

            if (databaseType == DatabaseType.Standalone)
            {
                containerRegistry.Register<IPatientFactory, AmpliPatientFactory>();
                // Registered as a delegate so that each resolution builds an AmpliSessionFactory
                // over this provider's cached Database, instead of letting the container construct
                // it.
                containerRegistry.Register<ISessionFactory>(() => new AmpliSessionFactory(Database));
                containerRegistry.Register<ITestFactory, AmpliTestFactory>();
                containerRegistry.Register<ICustomAttributeValueFactory, AmpliCustomAttributeValueFactory>();

                containerRegistry.Register<IPatientCreator, PatientCreator>();
                containerRegistry.Register<IPatientReader, Bralera.DataProvider.TaldeTec.Patient.PatientReader>();
                containerRegistry.Register<IPatientUpdater, PatientUpdater>();
                containerRegistry.Register<IPatientDeleter, PatientDeleter>();

                containerRegistry.Register<IExaminerCreator, Bralera.DataProvider.TaldeTec.Examiner.ExaminerCreator>();
                containerRegistry.Register<IExaminerDeleter, Bralera.DataProvider.TaldeTec.Examiner.ExaminerDeleter>();
                containerRegistry.Register<IExaminerReader, Bralera.DataProvider.TaldeTec.Examiner.ExaminerReader>();
                containerRegistry.Register<IExaminerUpdater, Bralera.DataProvider.TaldeTec.Examiner.ExaminerUpdater>();

                containerRegistry.Register<IUserCreator, Bralera.DataProvider.TaldeTec.User.UserCreator>();
                containerRegistry.Register<IUserDeleter, Bralera.DataProvider.TaldeTec.User.UserDeleter>();
                containerRegistry.Register<IUserReader, Bralera.DataProvider.TaldeTec.User.UserReader>();
                containerRegistry.Register<IUserUpdater, Bralera.DataProvider.TaldeTec.User.UserUpdater>();

                containerRegistry.Register<ICompanyCreator, Bralera.DataProvider.TaldeTec.Company.CompanyCreator>();
                containerRegistry.Register<ICompanyDeleter, Bralera.DataProvider.TaldeTec.Company.CompanyDeleter>();
                containerRegistry.Register<ICompanyReader, Bralera.DataProvider.TaldeTec.Company.CompanyReader>();
                containerRegistry.Register<ICompanyUpdater, Bralera.DataProvider.TaldeTec.Company.CompanyUpdater>();

                containerRegistry.Register<IDepartmentCreator, Bralera.DataProvider.TaldeTec.Department.DepartmentCreator>();
                containerRegistry.Register<IDepartmentDeleter, Bralera.DataProvider.TaldeTec.Department.DepartmentDeleter>();
                containerRegistry.Register<IDepartmentReader, Bralera.DataProvider.TaldeTec.Department.DepartmentReader>();
                containerRegistry.Register<IDepartmentUpdater, Bralera.DataProvider.TaldeTec.Department.DepartmentUpdater>();

                containerRegistry.Register<IJobTitleCreator, Bralera.DataProvider.TaldeTec.JobTitle.JobTitleCreator>();
                containerRegistry.Register<IJobTitleDeleter, Bralera.DataProvider.TaldeTec.JobTitle.JobTitleDeleter>();
                containerRegistry.Register<IJobTitleReader, Bralera.DataProvider.TaldeTec.JobTitle.JobTitleReader>();
                containerRegistry.Register<IJobTitleUpdater, Bralera.DataProvider.TaldeTec.JobTitle.JobTitleUpdater>();

                containerRegistry.Register<ISessionCreator, Bralera.DataProvider.TaldeTec.Session.SessionCreator>();
                containerRegistry.Register<ISessionReader, Bralera.DataProvider.TaldeTec.Session.SessionReader>();
                containerRegistry.Register<ISessionUpdater, Bralera.DataProvider.TaldeTec.Session.SessionUpdater>();

                containerRegistry.Register<ITestReader, Bralera.DataProvider.TaldeTec.Test.TestReader>();
                containerRegistry.Register<ITestCreator, Bralera.DataProvider.TaldeTec.Test.TestCreator>();

                containerRegistry.Register<IUserPasswordValidator, Bralera.DataProvider.TaldeTec.Validators.TaldeTecUserPasswordValidator>();

                containerRegistry.Register<ICustomAttributeReader, Bralera.DataProvider.TaldeTec.CustomAttribute.CustomAttributeReader>();
                containerRegistry.Register<ICustomAttributeCreator, Bralera.DataProvider.TaldeTec.CustomAttribute.CustomAttributeCreator>();
                containerRegistry.Register<ICustomAttributeUpdater, Bralera.DataProvider.TaldeTec.CustomAttribute.CustomAttributeUpdater>();
                containerRegistry.Register<ICustomAttributeDeleter, Bralera.DataProvider.TaldeTec.CustomAttribute.CustomAttributeDeleter>();

                containerRegistry.Register<ICustomAttributeValueCreator, Bralera.DataProvider.TaldeTec.CustomAttributeValue.CustomAttributeValueCreator>();
                containerRegistry.Register<ICustomAttributeValueUpdater, Bralera.DataProvider.TaldeTec.CustomAttributeValue.CustomAttributeValueUpdater>();
                containerRegistry.Register<ICustomAttributeValueReader, Bralera.DataProvider.TaldeTec.CustomAttributeValue.CustomAttributeValueReader>();

                containerRegistry.Register<IPatientBatchCreator, SqlBasedPatientBatchCreator>();

                // The mapper is built once from the TaldeTec mapping configuration and registered
                // as one shared instance. The hub path registers null for IMapper instead.
                IMapper mapper = new Mapper(TaldeTecDataProviderMappingConfiguration.CreateConfiguration());
                containerRegistry.RegisterInstance(mapper);
            }
        }
    }
}

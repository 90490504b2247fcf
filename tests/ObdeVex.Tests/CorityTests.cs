/*
 * Drives the Cority integration services, view models and module start against a CorityStandIn
 * server, and checks both the results and the exact requests that server records. The constructor
 * seeds the server with an API token, employees and users, then fills a Unity container with
 * recording fakes for logging and navigation, in-memory settings, and the integration's providers
 * and services as singletons. Each test resolves what it needs from that container, so a view
 * model and the services it calls share one configuration, token provider and send service.
 * Background commands are awaited by polling their busy flags through Until. A few internal types
 * are reached through reflection by their full names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Bralera.Common.Licensing;
using Bralera.Common.Licensing.Providers;
using Bralera.Common.Logging;
using Bralera.Common.Services;
using Bralera.CorityIntegration.Infrastructure;
using Bralera.CorityIntegration.Infrastructure.Consumer;
using Bralera.CorityIntegration.Infrastructure.Exceptions;
using Bralera.CorityIntegration.Infrastructure.Providers;
using Bralera.CorityIntegration.Model.Employee;
using Bralera.CorityIntegration.Model.User;
using Bralera.CorityIntegration.Services.CorityConnection;
using Bralera.CorityIntegration.Services.Employee;
using Bralera.CorityIntegration.Services.User;
using Bralera.Modules.Licensing.Providers;
using CorityAPI.Integration.Module;
using CorityAPI.Integration.Module.Configuration;
using CorityAPI.Integration.Module.Providers;
using CorityAPI.Integration.Module.ViewModels;
using CorityServer;
using Newtonsoft.Json.Linq;
using ObdeVex.Common.Tools;
using ObdeVex.Domain;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.Audiometry.Factories;
using Prism.Ioc;
using Prism.Regions;
using Prism.Unity;
using RestSharp;
using Unity;
using Xunit;
using ILogger = Bralera.Common.Logging.ILogger;

namespace ObdeVex.Tests
{
    /// <summary>
    /// The Cority integration (parts 019, 036, 039, 025) against the Cority stand-in server. The
    /// module's services come from a container filled as the module and its start fill it; its views
    /// (WPF) do not load under Mono. The settings are kept in memory here, because Mono cannot protect
    /// (encrypt) a configuration section; the configuration file itself has its own test.
    /// </summary>
    public class CorityTests : IDisposable
    {
        private const string ApiToken = "test-api-token";
        /// <summary>
        /// A new server, logger and container are made for each test, because xUnit creates a fresh
        /// instance of the class per test and calls Dispose afterwards.
        /// </summary>
        private readonly CorityStandIn server = new CorityStandIn();
        private readonly RecordingLogger logger = new RecordingLogger();
        private readonly RecordingRegionManager regions = new RecordingRegionManager();
        private readonly UnityContainerExtension container = new UnityContainerExtension(new UnityContainer());

        public CorityTests()
        {
            server.AddApiToken(ApiToken);
            server.AddEmployee(new { id = 1001, firstName = "Ann", lastName = "Lee", fullName = "Ann Lee", employeeNumber = "007",
                building = new { id = 1, code = "B1", description = "Main building" } });
            server.AddEmployee(new { id = 1002, firstName = "Ann", lastName = "Berg", fullName = "Ann Berg", employeeNumber = "008" });
            server.AddEmployee(new { id = 1003, firstName = "Tom", lastName = "Lee", fullName = "Tom Lee", employeeNumber = "007" });
            server.AddUser(new { id = 51, firstName = "Eva", lastName = "Marsh", fullName = "Eva Marsh", loginName = "emarsh" });
            server.AddUser(new { id = 52, firstName = "Olle", lastName = "Kim", fullName = "Olle Kim", loginName = "okim" });

            // The logger, region manager, arguments service and settings store are registered
            // before anything is resolved, because the singletons below take them as dependencies
            // when they are first built.
            container.RegisterInstance<ILogger>(logger);
            container.RegisterInstance<IRegionManager>(regions);
            container.RegisterInstance<IApplicationArgumentsService>(new ApplicationArgumentsService(new string[0]));
            container.RegisterInstance<ICustomConfigurationManager>(new MemoryConfiguration());
            container.RegisterSingleton<CorityConfigurationService>();
            // The address and token are saved before any provider is resolved, so the URL and
            // token providers read them on first use.
            Configuration.SaveUrlApi(server.ApiUrl);
            Configuration.SaveAPIToken(ApiToken);
            container.RegisterSingleton<ICorityUrlProvider, CorityUrlProvider>();
            container.RegisterSingleton<ITokenProvider, CorityTokenProvider>();
            container.RegisterSingleton<DateFormatProvider>();
            container.RegisterSingleton<SendAudiometryDataService>();
            container.RegisterSingleton<LicenseProvider>();
        }

        /// <summary>
        /// Resolves the same singleton each time, so settings saved through this property are the
        /// ones the services read.
        /// </summary>
        private CorityConfigurationService Configuration => container.Resolve<CorityConfigurationService>();

        private SendAudiometryDataService SendService => container.Resolve<SendAudiometryDataService>();

        public void Dispose()
        {
            server.Dispose();
        }

        [Fact]
        public async Task ConnectionCheckAsksForATokenAndCallsRefreshTheAccessTokenOnlyWhenItIsNoLongerValid()
        {
            var connection = container.Resolve<CorityConnectionWebRequest>();
            var tokens = container.Resolve<ITokenProvider>();
            var employees = container.Resolve<EmployeeCorityWebRequest>();

            // The synchronous check uses the good token and succeeds; the asynchronous check with
            // a wrong token fails.
            Assert.True(connection.CheckConnection(out _, server.ApiUrl, ApiToken));
            Assert.False((await connection.CheckConnectionAsync(server.ApiUrl, "wrong")).result);
            // The connection checks leave the access token unset, so the first employee call must
            // fetch one.
            Assert.False(tokens.IsAccessTokenValid());
            Assert.Equal(3, (await employees.GetAsync()).records.Count);
            Assert.True(tokens.IsAccessTokenValid());
            await employees.GetAsync();
            // Storing the current token with an expiry one second in the past makes the next call
            // request a token again.
            tokens.StoreAccessToken(DateTime.UtcNow.AddSeconds(-1), tokens.GetAccessToken());
            await employees.GetAsync();

            string token = "GET /api/token/get?t=" + ApiToken;
            string wrong = "GET /api/token/get?t=wrong";
            // The wrong token is requested four times, the first try and three retries; the second
            // employee call reuses the cached token, and only the expired one causes a new token
            // request.
            Assert.Equal(new[] { token, wrong, wrong, wrong, wrong, token, "GET /api/employee", "GET /api/employee", token, "GET /api/employee" },
                server.Requests);
            // The saved expiry lies about an hour after the token was fetched; the two-minute
            // window absorbs the time the test takes.
            Assert.InRange(Configuration.ExpiryDateTime, DateTime.UtcNow.AddMinutes(59), DateTime.UtcNow.AddMinutes(61));
        }

        [Fact]
        public async Task EmployeeSearchSendsTheFilledFiltersAndTheChosenEmployeeGoesToTheSendService()
        {
            var search = container.Resolve<EmployeeFilterViewModel>();

            search.FirstName = "Ann";
            search.Number = "007";
            // Only the filled filters are sent, first name before employee number, and exactly one
            // employee matches both.
            search.TakeFilteredEmployees.Execute(null);
            await Until(() => !search.SearchingInProgress);
            EmployeeModel ann = Assert.Single(search.Employees);
            // Choosing an employee passes it on to the send service, where it stays after the
            // reset.
            search.SelectedEmployee = ann;
            // The reset clears the filters, so the next search sends no filter and returns all
            // three employees.
            search.ResetCommand.Execute(null);
            search.TakeFilteredEmployees.Execute(null);
            await Until(() => !search.SearchingInProgress);

            Assert.Equal("1001 - Ann Lee", ann.ToString());
            Assert.Equal("B1", ann.building.code);
            Assert.Same(ann, SendService.CurrentEmployee);
            Assert.Equal("Ann Lee", search.CurrentEmployeeFullName);
            Assert.Equal(3, search.Employees.Count);
            Assert.Equal(new[] { "GET /api/employee/?Filters=firstName:Ann,employeeNumber:007", "GET /api/employee" },
                server.Requests.Where(request => request.Contains("employee")));
        }

        [Fact]
        public async Task ExaminerSearchRestoresTheRememberedExaminerFiltersAndRemembersTheNewChoice()
        {
            // With remembering turned on and an id saved, building the view model starts a search
            // by that id in the background.
            Configuration.SaveRememberLastUsedExaminerSetting("True");
            Configuration.SaveExaminerId("52");

            var search = container.Resolve<ExaminerFilterViewModel>();
            await Until(() => search.SelectedExaminerFullName != null);
            Assert.Equal("52: Olle Kim", search.SelectedExaminerFullName);
            Assert.Equal(52, SendService.SelectedExaminer.id);

            search.LastName = "Marsh";
            search.LoginName = "emarsh";
            search.TakeFilteredUsers.Execute(null);
            await Until(() => !search.SearchingInProgress);
            // Choosing an examiner saves its id at once while remembering is on.
            search.SelectedExaminer = Assert.Single(search.Users);
            Assert.Equal("51", Configuration.SelectedExaminerId);
            // Turning remembering off clears the saved examiner id to an empty string.
            search.RememberLastUsedExaminer = false;

            Assert.Equal(string.Empty, Configuration.SelectedExaminerId);
            Assert.Equal(new[] { "GET /api/user/?Filters=id:52", "GET /api/user/?Filters=lastName:Marsh,loginName:emarsh" },
                server.Requests.Where(request => request.Contains("user")));
        }

        [Fact]
        public async Task UploadedTestCarriesTheAirConductionThresholdsTheDateInTheChosenFormatAndTheEmployeesPlaces()
        {
            // The chosen date format controls how the test date is written into the upload.
            container.Resolve<DateFormatProvider>().DateFormat = "mm/dd/yyyy";
            SendService.CurrentEmployee = (await container.Resolve<EmployeeCorityWebRequest>().GetAsync("/?Filters=id:1001")).records.Single();
            SendService.SelectedExaminer = new UserModel { id = 51 };
            // Left air has two thresholds and one no-response reading at 8000, right air has one
            // threshold, and one bone reading sits at 500.
            AudiometryTest test = new AudiometryTestBuilder()
                .HavingToneReadingSet(Ear.Left, ConductionType.Air, set => set
                    .HavingReading(ToneSpeechReadingType.AC, 1000, reading => reading.WithDecibels(20))
                    .HavingReading(ToneSpeechReadingType.AC, 250, reading => reading.WithDecibels(35))
                    .HavingReading(ToneSpeechReadingType.ACNoResponse, 8000, reading => reading.WithDecibels(90)))
                .HavingToneReadingSet(Ear.Right, ConductionType.Air, set => set
                    .HavingReading(ToneSpeechReadingType.AC, 4000, reading => reading.WithDecibels(45)))
                .HavingToneReadingSet(Ear.Left, ConductionType.Bone, set => set
                    .HavingReading(ToneSpeechReadingType.BC, 500, reading => reading.WithDecibels(5)))
                .WithDateOfTest(new DateTime(2024, 3, 5, 14, 30, 0))
                .Build();

            SendDataResult result = await SendService.SendDataToCorityDatabaseAsync(test);

            Assert.Equal(ESendDataResultType.Success, result.Type);
            JObject received = Assert.Single(server.ReceivedTests);
            // Only air-conduction thresholds fill the left and right frequency fields; the
            // no-response reading and the bone reading leave theirs empty.
            Assert.Equal(new[] { "20", "35", null, null, "45" },
                new[] { "l1000", "l250", "l8000", "l500", "r4000" }.Select(name => (string)received[name]));
            Assert.Equal("03/05/2024", (string)received["testDate"]);
            Assert.Equal("14:30", (string)received["testTime"]);
            // The employee, the examiner and the employee's building from the employee record are
            // all carried in the uploaded test.
            Assert.Equal(1001, (int)received["employee"]["id"]);
            Assert.Equal(51, (int)received["administeredBy"]["id"]);
            Assert.Equal("B1", (string)received["building"]["code"]);
        }

        [Fact]
        public async Task FailingRepliesAreRetriedAndA503EndsTheCallWithItsReply()
        {
            var users = container.Resolve<UserCorityWebRequest>();
            // This first call fetches the token, so the failures set up next hit the user request
            // itself.
            await users.GetAsync(string.Empty);
            server.FailNext(HttpStatusCode.InternalServerError, HttpStatusCode.BadGateway);
            // The 500 and the 502 are each retried and the third try succeeds: one earlier call
            // plus three tries gives four user requests.
            Assert.Equal(2, (await users.GetAsync(string.Empty)).records.Count);
            Assert.Equal(4, server.Requests.Count(request => request == "GET /api/user"));

            // The breaker opens on one 503, so the retries that follow reach no server.
            var policy = typeof(CorityAPIConsumer<,>).Assembly.GetType("Bralera.CorityIntegration.Infrastructure.Consumer.RetryPolicyExtension");
            var arguments = new object[] { new RestClient(server.ApiUrl + "/token/get"), new RestRequest(Method.GET), logger };
            server.FailNext(HttpStatusCode.ServiceUnavailable, HttpStatusCode.ServiceUnavailable);
            // Both the synchronous and the asynchronous policy methods are static and generic, so
            // each is closed over TokenData and invoked with the same client, request and logger.
            var reply = (IRestResponse<TokenData>)policy.GetMethod("ExecuteWithPolicy").MakeGenericMethod(typeof(TokenData)).Invoke(null, arguments);
            var asyncReply = await (Task<IRestResponse<TokenData>>)policy.GetMethod("ExecuteWithPolicyAsync").MakeGenericMethod(typeof(TokenData)).Invoke(null, arguments);

            Assert.Equal(HttpStatusCode.ServiceUnavailable, reply.StatusCode);
            Assert.Equal(HttpStatusCode.ServiceUnavailable, asyncReply.StatusCode);
            // Each policy call reaches the server only once; the logged retries are two from the
            // user call and three from each 503 call.
            Assert.Equal(2, server.Requests.Count(request => request == "GET /api/token/get"));
            Assert.Equal(2 + 3 + 3, logger.Lines.Count(line => line.Contains("Retry #")));
        }

        [Fact]
        public void FailureTextsComeFromTheErrorReplyAndTheStatus()
        {
            var client = new RestClient(server.ApiUrl + "/token/get");
            // An unauthenticated token request is refused, and its error reply feeds both messages
            // below.
            IRestResponse refused = client.Execute(new RestRequest(Method.GET));
            var messages = typeof(CorityAPIConsumer<,>).Assembly.GetType("Bralera.CorityIntegration.Infrastructure.RestResponseLoggerMessageProvider");

            // The detailed message combines the server's error text with the code taken from the
            // reply.
            Assert.Equal("Server message: Invalid Refresh Token, Internal code: 400.",
                messages.GetMethod("GetDetailedNotificationMessage", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(null, new object[] { refused, "cority.log" }));
            Assert.Equal("Cority API response: API token is invalid", new CorityAPIException(refused.Content, refused.StatusCode).Message);
            // With no reply content, a 404 is reported as a wrong API address.
            Assert.Equal("Cority API response: URL address for API is invalid", new CorityAPIException(null, HttpStatusCode.NotFound).Message);
        }

        [Fact]
        public void StartChecksTheConnectionAndRoutesBehindTheLicenceCheck()
        {
            var module = new CorityIntegrationPrismModule();
            var licence = container.Resolve<LicenseProvider>();

            // As the program starts: no licence.
            module.OnInitialized(container);
            // A valid licence without the Cority feature is activated again with its key; the refusal replaces it.
            licence.LicenseInfo = new ObdeVexBasicLicenseProvider().LicenseInfo;
            // Each start checks the connection once, which is why two token requests are counted
            // below.
            module.OnInitialized(container);
            Assert.False(licence.LicenseInfo.IsValid);

            // Every navigation goes through the recording region manager, which also requires the
            // content region.
            Assert.Equal(new[] { "LicenseActivationView", "LicenseActivationView" }, regions.Navigated);
            Assert.Equal(2, server.Requests.Count(request => request.StartsWith("GET /api/token/get")));
        }

        [Fact]
        public async Task SavedTokenAndAddressAreStoredAfterTheirCheckAndTheLicenceDecidesTheNextView()
        {
            server.AddApiToken("second-token");
            // The entry view model is filled from the saved address and token when it is built.
            var entry = container.Resolve<GetApiTokenViewModel>();
            Assert.Equal(server.ApiUrl, entry.ClientApiUrl);
            Assert.Equal(ApiToken, entry.ApiToken);

            entry.ApiToken = "second-token";
            // Saving checks the new token against the server in the background; only after that
            // check does the stored token change.
            entry.SaveToken.Execute(null);
            await Until(() => !entry.SavingInProgress);

            Assert.Equal("URL API and Token has been successfully saved!", entry.ValidStatusMessage);
            Assert.Equal("second-token", container.Resolve<ITokenProvider>().GetApiToken());
            // With no licence set, a successful save leads to the licence activation view.
            Assert.Equal(new[] { "LicenseActivationView" }, regions.Navigated);
        }

        [Fact]
        public async Task TheLicenceActivationScreenIsRefused()
        {
            var licence = container.Resolve<LicenseProvider>();
            var activation = container.Resolve<LicenseActivationViewModel>();
            activation.Key = "ABCD1EFGH2IJKL3MNOP4";
            // Activation runs in the background; afterwards no message is shown and no licence is
            // set.
            activation.ActivateCommand.Execute(null);
            await Until(() => !activation.ActivationInProgress);
            Assert.Null(activation.ValidStatusMessage);
            Assert.Null(licence.LicenseInfo);
        }

        [Fact]
        public void ConfigurationFileIsSeededWithTheStandInAddressAndKeepsWhatIsSaved()
        {
            // A random folder in the temporary directory keeps this test away from any real
            // settings file and from other runs.
            var storage = new DiskStorageProvider(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            // The manager type is not public, so it is found by name and built through Activator
            // with the storage provider.
            Type managerType = typeof(CorityConfigurationService).Assembly.GetType("CorityAPI.Integration.Module.Configuration.CorityConfigurationManager");
            Func<CorityConfigurationService> open = () => new CorityConfigurationService((ICustomConfigurationManager)Activator.CreateInstance(managerType, storage));
            try
            {
                CorityConfigurationService configuration = open();
                // A new file is seeded with a default API address.
                Assert.Equal("http://127.0.0.1:5080/api", configuration.ApiUrl);
                configuration.SaveDateFormat("dd.mm.yyyy");
                configuration.SaveLicenseReminder(false);

                // A second service over the same storage reads the saved values back from disk,
                // while unsaved settings keep their defaults.
                CorityConfigurationService reopened = open();
                Assert.Equal("dd.mm.yyyy", reopened.DateFormat);
                Assert.False(reopened.ShowLicenseReminderWindow);
                Assert.False(reopened.RememberLastUsedExaminer);
            }
            finally
            {
                // The folder is deleted even when an assertion fails.
                Directory.Delete(storage.StoragePath, true);
            }
        }

        /// <summary>
        /// Polls every 50 milliseconds for at most 200 rounds, about ten seconds, then asserts the
        /// condition, so a condition that never comes true fails the test instead of hanging it.
        /// </summary>
        private static async Task Until(Func<bool> done)
        {
            for (int i = 0; i < 200 && !done(); i++)
            {
                await Task.Delay(50);
            }
            Assert.True(done());
        }

        /// <summary>The module's settings by section and name, kept in memory.</summary>
        private class MemoryConfiguration : ICustomConfigurationManager
        {
            /// <summary>
            /// Keys join section and name with a slash, so equal names in different sections stay
            /// apart.
            /// </summary>
            private readonly Dictionary<string, string> settings = new Dictionary<string, string>();

            public void SetSetting(string sectionName, string name, string value) => settings[sectionName + "/" + name] = value;

            public string GetSetting(string sectionName, string name) =>
                settings.TryGetValue(sectionName + "/" + name, out string value) ? value : string.Empty;

            /// <summary>
            /// Encrypt and Decrypt do nothing here, so settings are kept in plain text.
            /// </summary>
            public void Encrypt(string sectionName)
            {
            }

            public void Decrypt(string sectionName)
            {
            }
        }

        /// <summary>
        /// Keeps every log line as the log type followed by the message, so tests can count retry
        /// lines.
        /// </summary>
        private class RecordingLogger : ILogger
        {
            public readonly List<string> Lines = new List<string>();

            /// <summary>
            /// Both path methods name one fixed log file, the name the detailed failure message
            /// receives.
            /// </summary>
            public string GetFirstLogFilePath() => "cority.log";

            public string[] GetLogFilePaths() => new[] { "cority.log" };

            public void Log(LogType type, string message)
            {
                // Retries and background commands may log from other threads, so adding to the
                // list is locked.
                lock (Lines)
                {
                    Lines.Add(type + ": " + message);
                }
            }

            public void Logformat(LogType type, string message, params object[] args) => Log(type, string.Format(message, args));
        }

        private class RecordingRegionManager : IRegionManager
        {
            /// <summary>
            /// The navigation targets in request order; reads take no lock and are made after the
            /// work has finished.
            /// </summary>
            public readonly List<string> Navigated = new List<string>();

            /// <summary>
            /// No regions are kept and registering a view only returns this manager, because the
            /// tests check navigation alone.
            /// </summary>
            public IRegionCollection Regions => null;

            public IRegionManager RegisterViewWithRegion(string regionName, Type viewType) => this;

            /// <summary>
            /// A Uri target is recorded by its original string, the same form as a string target.
            /// </summary>
            public void RequestNavigate(string regionName, Uri source) => RequestNavigate(regionName, source.OriginalString);

            public void RequestNavigate(string regionName, string source)
            {
                // A navigation to any other region fails the test from inside the call.
                Assert.Equal("ContentRegion", regionName);
                lock (Navigated)
                {
                    Navigated.Add(source);
                }
            }
        }
    }
}

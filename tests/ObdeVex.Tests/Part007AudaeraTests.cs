using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AudaeraServer;
using ObdeVex.Domain;
using ObdeVex.Model;
using Xunit;

namespace ObdeVex.Tests
{
    [Collection("Service locator")]
    public class Part007AudaeraTests
    {
        [Fact]
        public async Task TheServicesStoreAndFetchThroughTheServer()
        {
            using (AudaeraStandIn server = new AudaeraStandIn(new Device { SerialNumber = "AD-1", Type = "Audiometer" }))
            {
                Audaera.ServerAddress = server.Address;
                Audaera.InitializeServices("examiner", "pw");
                ServiceLocator services = ServiceLocator.Instance;

                Guid module = Guid.NewGuid();
                await services.PreferencesService.SaveSettings(module, new byte[] { 4, 2 });
                Assert.Equal(new byte[] { 4, 2 }, await services.PreferencesService.GetSettings(module));

                Company company = new Company { Name = "Bananacorp" };
                company.AddSite(new Site { Name = "Head Office" });
                await services.CompanyService.SaveCompany(company, new List<Item>());
                Company found = Assert.Single(await services.CompanyService.QueryForCompanies("%nana%"));
                Assert.Equal(company.Id, found.Id);
                Assert.Equal("Head Office", Assert.Single((await services.CompanyService.GetCompanyAndDetails(company.Id)).Sites).Name);

                Assert.Equal("AD-1", Assert.Single(await services.DeviceService.GetDevices()).SerialNumber);

                Test test = new Test();
                await services.DataService.StoreDownload(new Download { Title = "Left ear", Test = test });
                Download download = Assert.Single(await services.DataService.GetUnassignedDownloads());
                Assert.Equal("Left ear", download.Title);
                Assert.Equal(test.Id, download.Test.Id);

                // Importing records is expected to fail, and the exception message must contain
                // the text importAudibaseRecords.
                Exception fault = await Assert.ThrowsAsync<Exception>(() => services.DataService.ImportAudibaseRecords("records.csv", null));
                Assert.Contains("importAudibaseRecords", fault.Message);
            }
        }
    }
}

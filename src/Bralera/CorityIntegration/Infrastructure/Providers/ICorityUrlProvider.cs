/*
 * Supplies the Cority addresses that request code uses, plus the connection-test URL for a given
 * API base and a setter for that base.
 */
namespace Bralera.CorityIntegration.Infrastructure.Providers
{
    public interface ICorityUrlProvider
    {
        string ApiUrl { get; }
        string AccessTokenUrl { get; }
        string EmployeesUrl { get; }
        string AudiometryTestUrl { get; }
        string UserUrl { get; }
        string GetTestConnectionUrl(string apiUrl);
        void SetApiUrl(string apiUrl);
    }
}

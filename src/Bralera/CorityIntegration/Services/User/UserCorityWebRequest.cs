using Bralera.CorityIntegration.Infrastructure.Consumer;
using Bralera.CorityIntegration.Infrastructure.Providers;
using Bralera.CorityIntegration.Model.User;
using System.Threading.Tasks;

namespace Bralera.CorityIntegration.Services.User
{
    /// <summary>
    /// Reads user records (the examiners) from the provider's user address.
    /// </summary>
    public class UserCorityWebRequest
    {
        private readonly CorityAPIConsumer<UserModel, UserResponse> corityAPIConsumer;
        private readonly ICorityUrlProvider corityURLProvider;

        public UserCorityWebRequest(CorityAPIConsumer<UserModel, UserResponse> corityAPIConsumer)
        {
            this.corityAPIConsumer = corityAPIConsumer;
            this.corityURLProvider = corityAPIConsumer.CorityURLProvider;
        }

        /// <summary>
        /// Get users async method; the query is appended to the user address as is.
        /// </summary>
        public async Task<UserResponse> GetAsync(string requestQuery)
        {
            return await corityAPIConsumer.GetAsync(null, corityURLProvider.UserUrl + requestQuery);
        }
    }
}

/*
 * The shape of the token endpoint's response, which the consumer also uses for the connection-test
 * response.
 */
using System;

namespace Bralera.CorityIntegration.Infrastructure
{
    public class TokenData
    {
        public string AccessToken { get; set; }
        public object RefreshToken { get; set; }
        public DateTime AccessTokenExpiryDateTime { get; set; }
    }
}

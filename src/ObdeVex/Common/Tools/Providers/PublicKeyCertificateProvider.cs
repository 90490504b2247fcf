/*
 * Loads a certificate from raw bytes with no password and returns that same instance on every
 * GetCertificate call.
 */
using System.Security.Cryptography.X509Certificates;

namespace ObdeVex.Common.Tools.Providers
{
    public class PublicKeyCertificateProvider : ICertificateProvider
    {
        private X509Certificate2 cert;

        public PublicKeyCertificateProvider(byte[] fileData)
        {
            cert = new X509Certificate2(fileData);
        }

        public X509Certificate2 GetCertificate()
        {
            return cert;
        }
    }
}

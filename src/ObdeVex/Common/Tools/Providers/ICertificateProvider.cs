/*
 * A contract for supplying an X509Certificate2; where the certificate comes from is left to
 * implementations.
 */
using System.Security.Cryptography.X509Certificates;

namespace ObdeVex.Common.Tools.Providers
{
     public interface ICertificateProvider
     {
          X509Certificate2 GetCertificate();
     }
}

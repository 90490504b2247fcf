/*
 * Supplies an X509Certificate2 on demand; the interface says nothing of where it comes from.
 */
using System.Security.Cryptography.X509Certificates;

namespace ObdeVex.Modules.KioskEditor.ApplicationDescryptorLoader
{
    public interface ICertificateProvider
    {
        X509Certificate2 GetCertificate();
    }
}

/*
 * Loads a password-protected certificate together with its private key from raw bytes, hands it
 * out through ICertificateProvider and disposes it when the provider is disposed.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace ObdeVex.Common.Tools.Providers
{
    public class PrivateKeyCertificateProvider : ICertificateProvider, IDisposable
    {
        private X509Certificate2 cert;
        private bool disposedValue;

        public PrivateKeyCertificateProvider(byte[] fileData, string password)
        {
            try
            {
                // The first attempt uses the default key storage flags.
                cert = new X509Certificate2(fileData, password);
            }
            catch (System.Security.Cryptography.CryptographicException exp) when (exp.HResult == -2146893788/* 80090024 */)
            {
                // Local machine certificate. Retry using the machine store
                try
                {
                    // Only the single HResult named in the filter above leads here; any other
                    // cryptographic error from the first attempt propagates unchanged.
                    cert = new X509Certificate2(fileData, password, X509KeyStorageFlags.MachineKeySet);
                }
                catch (System.Security.Cryptography.CryptographicException)
                {
                    throw;
                }
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        public X509Certificate2 GetCertificate()
        {
            // Returns the same instance on every call; the provider disposes that instance in
            // Dispose.
            return cert;
        }

        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes every Dispose call after the first do nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                    cert.Dispose();
                }

                disposedValue = true;
            }
        }
    }
}

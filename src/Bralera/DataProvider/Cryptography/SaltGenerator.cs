/*
 * Produces random salt bytes, 64 by default, and because GetNonZeroBytes is used, no byte is zero.
 */
using System;
using System.Security.Cryptography;

namespace Bralera.DataProvider.Cryptography
{
    public class SaltGenerator
    {
        private const int defaultSaltLength = 64;

        internal Byte[] GetSalt(Int32? saltLength = null)
        {
            saltLength ??= defaultSaltLength;

            // The provider is disposed when GetSalt returns.
            using var rngCryptoServiceProvider = new RNGCryptoServiceProvider();
            
            var buffer = new Byte[saltLength.Value];

            rngCryptoServiceProvider.GetNonZeroBytes(buffer);

            return buffer;
        }
    }
}

/*
 * Decrypts a byte payload by building the provider's ByteDecryptor from a string key and running
 * it on the data.
 */
using Licensing;

namespace PayloadDecryption
{
    internal class PayloadDecryptor
    {
        public static byte[] DecryptPayload(object key, object data) { KeyLicenseProvider.ByteDecryptor decryptor = new KeyLicenseProvider.ByteDecryptor((string)key); return decryptor.Decrypt((byte[])data); }
    }
}

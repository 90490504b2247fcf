/*
 * Wraps license validation and symmetric cryptography around a shared provider. The validation
 * helpers take the provider's lock, create a new provider and call Validate with fixed flags that
 * differ only in a few positions. GetCachedBytes then reads its result from the static CachedBytes
 * field. EncryptBytes and DecryptBytes run CBC over a memory stream using the provider's static
 * key and IV. ComputeKeyHash hashes the UTF-16 bytes of a stored string.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Licensing;
using ConfigurationSource;
using MetadataHandles;

namespace CipherUtilities
{
    internal class SymmetricCipher
    {
        /// <summary>
        /// Holds the byte result that GetCachedBytes returns; it starts as an empty array and is
        /// reset to one before each read.
        /// </summary>
        internal static object CachedBytes = new byte[0];

        /// <summary>
        /// Returns true only when Validate returns a non-null object; data must be a byte array or
        /// the cast throws.
        /// </summary>
        public static bool TryValidateData(object data) { lock (KeyLicenseProvider.SyncRoot) { return new KeyLicenseProvider().Validate(null, Type.GetTypeFromHandle(MetadataHandleResolver.GetTypeHandleFromToken(33554520)), null, true, false, false, false, "", "", (byte[])data, false, true, false) != null; } }
        /// <summary>
        /// Clears CachedBytes before validating and reads it afterwards, all inside the lock, so
        /// other users of that lock cannot reset or overwrite it in between; if nothing replaces
        /// it, an empty array comes back.
        /// </summary>
        public static byte[] GetCachedBytes(object data) { CachedBytes = new byte[0]; lock (KeyLicenseProvider.SyncRoot) { new KeyLicenseProvider().Validate(null, Type.GetTypeFromHandle(MetadataHandleResolver.GetTypeHandleFromToken(33554520)), null, true, false, false, false, "", "", (byte[])data, false, false, true); } return (byte[])CachedBytes; }
        /// <summary>
        /// FlushFinalBlock must run before ToArray or the last block would be missing from the
        /// result; unlike DecryptBytes, exceptions reach the caller.
        /// </summary>
        public static byte[] EncryptBytes(object data) { byte[] input = (byte[])data; SymmetricAlgorithm algorithm = FeatureGate.CreateCipher(); algorithm.Mode = CipherMode.CBC; ICryptoTransform encryptor = algorithm.CreateEncryptor((byte[])KeyLicenseProvider.CipherKey, (byte[])KeyLicenseProvider.CipherIV); MemoryStream output = new MemoryStream(); CryptoStream cryptoStream = new CryptoStream(output, encryptor, CryptoStreamMode.Write); cryptoStream.Write(input, 0, input.Length); cryptoStream.FlushFinalBlock(); byte[] result = output.ToArray(); output.Close(); return result; }
        /// <summary>
        /// Any failure, such as a wrong key, bad padding or data that is not a byte array, returns
        /// null instead of throwing.
        /// </summary>
        public static byte[] DecryptBytes(object data) { try { byte[] input = (byte[])data; SymmetricAlgorithm algorithm = FeatureGate.CreateCipher(); algorithm.Mode = CipherMode.CBC; ICryptoTransform decryptor = algorithm.CreateDecryptor((byte[])KeyLicenseProvider.CipherKey, (byte[])KeyLicenseProvider.CipherIV); MemoryStream output = new MemoryStream(); CryptoStream cryptoStream = new CryptoStream(output, decryptor, CryptoStreamMode.Write); cryptoStream.Write(input, 0, input.Length); cryptoStream.FlushFinalBlock(); byte[] result = output.ToArray(); output.Close(); cryptoStream.Close(); return result; } catch { return null; } }
        public static byte[] ComputeKeyHash() { return FeatureGate.ComputeHash(GetUnicodeKeyBytes()); }

        /// <summary>
        /// Encoding.Unicode is UTF-16 little-endian, two bytes per character, so a 5-character
        /// string becomes 10 bytes.
        /// </summary>
        internal static byte[] GetUnicodeKeyBytes() { return Encoding.Unicode.GetBytes(FeatureGate.GetString(2498)); }
    }
}

/*
 * Checks a license blob against a key loaded from an embedded resource. On first use, it decrypts
 * the resource with a CBC-mode cipher and parses it into a cached key context. The passed blob is
 * then split into content and trailing key bytes, and both go to VerifySignature with that
 * context. Any exception gives false.
 */
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace LicenseValidation
{
    internal partial class ResourceLicenseProvider : LicenseProvider
    {
        internal partial class LicenseKeyChecker
        {
            #region Methods

            /// <summary>
            /// NoInlining keeps this method as its own call frame rather than merging it into
            /// callers.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool ValidateLicense(object e)
            {
                try
                {
                    try
                    {
                        // The resource is loaded only while CachedContext is null. If loading
                        // fails, the inner catch lets the blob check still run, and CachedContext
                        // may be null or partly filled.
                        if (CachedContext == null)
                        {
                            BinaryReader binaryReader = new BinaryReader(typeof(ResourceLicenseProvider)
                                .Assembly.GetManifestResourceStream("CorityR.lic"));
                            // Rewinds the stream so the whole resource is read, from byte 0 to its
                            // length.
                            binaryReader.BaseStream.Position = 0L;
                            byte[] array = binaryReader.ReadBytes((int)binaryReader.BaseStream.Length);
                            // Placeholder key material; the real values are supplied with the build.
                            byte[] key = new byte[32];
                            byte[] iv = new byte[16];
                            SymmetricAlgorithm symmetricAlgorithm = CipherProvider.CreateAlgorithm();
                            symmetricAlgorithm.Mode = CipherMode.CBC;
                            ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(key, iv);
                            MemoryStream memoryStream = new MemoryStream();
                            CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
                            cryptoStream.Write(array, 0, array.Length);
                            // Decrypts the final block and handles its padding, so memoryStream
                            // holds all plaintext before ToArray.
                            cryptoStream.FlushFinalBlock();
                            byte[] array2 = memoryStream.ToArray();
                            memoryStream.Close();
                            cryptoStream.Close();
                            binaryReader.Close();
                            CachedContext = new KeyContext(1024);
                            // num is passed by ref, so each ReadBlock call starts where the
                            // previous one stopped.
                            int num = 0;
                            ((KeyContext)CachedContext).Modulus = new BigNumber(
                                ReadBlock(ref num, array2));
                            ((KeyContext)CachedContext).Exponent = new BigNumber(
                                ReadBlock(ref num, array2));
                            // The extra key parts are read only when more than one byte remains
                            // after modulus and exponent.
                            if (num < array2.Length - 1)
                            {
                                ((KeyContext)CachedContext).D = new BigNumber(
                                    ReadBlock(ref num, array2));
                                ((KeyContext)CachedContext).P = new BigNumber(
                                    ReadBlock(ref num, array2));
                                ((KeyContext)CachedContext).Q = new BigNumber(
                                    ReadBlock(ref num, array2));
                                ((KeyContext)CachedContext).DP = new BigNumber(
                                    ReadBlock(ref num, array2));
                                ((KeyContext)CachedContext).DQ = new BigNumber(
                                    ReadBlock(ref num, array2));
                                ((KeyContext)CachedContext).InverseQ = new BigNumber(
                                    ReadBlock(ref num, array2));
                            }
                        }
                    }
                    catch
                    {
                    }
                    if (e == null)
                    {
                        return false;
                    }
                    // A non-byte[] argument throws here and the outer catch returns false.
                    MemoryStream input = new MemoryStream((byte[])e);
                    BinaryReader binaryReader2 = new BinaryReader(input);
                    input.Position = 0L;
                    // The blob layout is a 4-byte Int32 length N, then N content bytes, then the
                    // key bytes. A negative N throws, giving false.
                    byte[] content = binaryReader2.ReadBytes(binaryReader2.ReadInt32());
                    // The key takes whatever follows the content. For a 104-byte blob with N = 60,
                    // that is 104 - 4 - 60 = 40 bytes.
                    byte[] key2 = binaryReader2.ReadBytes((int)(input.Length - 4L - content.Length));
                    binaryReader2.Close();
                    return ResourceLicenseProvider.VerifySignature(CachedContext, key2, content);
                }
                catch
                {
                    // Any failure in parsing or verification counts as an invalid license.
                    return false;
                }
            }
            #endregion Methods
        }
    }
}

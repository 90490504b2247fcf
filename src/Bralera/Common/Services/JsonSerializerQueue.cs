/*
 * Reads and writes JSON with System.Text.Json, either plainly or inside a SignedData envelope that
 * holds the serialized bytes and an RSA signature over them. Every async operation goes through
 * one shared TaskQueue, and each synchronous method runs its async counterpart on the thread pool
 * and blocks until it finishes. Writing signs with the private-key certificate and reading
 * verifies with the public-key certificate; a signed read returns default unless the signature
 * checks out.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

using ObdeVex.Common.Tools;
using ObdeVex.Common.Tools.Providers;
using static Bralera.Common.Services.ModulesGuidProvider;

namespace Bralera.Common.Services
{
    public class JsonSerializerQueue
    {
        readonly PrivateKeyCertificateProvider privateKeyCertificateProvider;
        readonly PublicKeyCertificateProvider publicKeyCertificateProvider;
        readonly TaskQueue taskQueue = new TaskQueue();

        public JsonSerializerQueue(PrivateKeyCertificateProvider privateKeyCertificateProvider, PublicKeyCertificateProvider publicKeyCertificateProvider)
        {
            this.privateKeyCertificateProvider = privateKeyCertificateProvider;
            this.publicKeyCertificateProvider = publicKeyCertificateProvider;
        }

        public T Deserialize<T>(Stream source)
        {
            T retVal = default(T);
            // If the task fails, Wait throws an AggregateException; retVal stays default(T) until
            // the task assigns it.
            Task.Run(async () => retVal = await DeserializeAsync<T>(source).ConfigureAwait(false)).Wait();

            return retVal;
        }

        public async Task<T> DeserializeAsync<T>(Stream source)
        {
            return await taskQueue.Enqueue(async ct => await System.Text.Json.JsonSerializer.DeserializeAsync<T>(source, default, default).ConfigureAwait(false)).ConfigureAwait(false);
        }


        public T DeserializeSignedData<T>(Stream source)
        {
            T retVal = default(T);

            Task.Run(async () => retVal = await DeserializeSignedDataAsync<T>(source).ConfigureAwait(false)).Wait();

            return retVal;
        }

        public async Task<T> DeserializeSignedDataAsync<T>(Stream source)
        {
            return await taskQueue.Enqueue(async ct =>
            {
                try
                {
                    T retVal = default(T);
                    SignedData signedData = await System.Text.Json.JsonSerializer.DeserializeAsync<SignedData>(source, default, default).ConfigureAwait(false);
                    // When verification returns false, retVal stays default(T), so a payload that
                    // does not match its signature yields default(T) rather than an exception.
                    if (Verify(signedData.Data, publicKeyCertificateProvider.GetCertificate(), signedData.Signature))
                    {
                        // Data holds exactly the JSON bytes that were signed, so the verified
                        // bytes are the ones deserialized into T.
                        using (MemoryStream ms = new MemoryStream(signedData.Data))
                            retVal = await System.Text.Json.JsonSerializer.DeserializeAsync<T>(ms, default, default).ConfigureAwait(false);
                    }

                    return retVal;
                }
                catch (ArgumentNullException e)
                {
                    Console.WriteLine(e.Message);
                    return default(T);
                }
                catch (JsonException e)
                {
                    Console.WriteLine(e.Message);
                    return default(T);
                }
                catch (NotSupportedException e)
                {
                    Console.WriteLine(e.Message);
                    return default(T);
                }

            }).ConfigureAwait(false);

        }

        public bool Serialize<T>(T source, Stream target)
        {
            bool result = false;
            Task.Run(async () => result = await SerializeAsync<T>(source, target).ConfigureAwait(false)).Wait();

            return result;
        }

        public async Task<bool> SerializeAsync<T>(T source, Stream target)
        {
            // Always resolves to true; a serialization failure surfaces as an exception, not as
            // false.
            return await taskQueue.Enqueue(async ct =>
            {
                await System.Text.Json.JsonSerializer.SerializeAsync(target, source).ConfigureAwait(false);
                return true;
            }).ConfigureAwait(false);
        }

        public bool SignAndSerialize<T>(T source, Stream target)
        {
            bool result = false;
            Task.Run(async () => result = await SignAndSerializeAsync<T>(source, target).ConfigureAwait(false)).Wait();

            return result;
        }

        public async Task<bool> SignAndSerializeAsync<T>(T source, Stream target)
        {
            return await taskQueue.Enqueue(async ct =>
            {
                byte[] data;
                byte[] signature;

                using (MemoryStream ms = new MemoryStream())
                {
                    await System.Text.Json.JsonSerializer.SerializeAsync(ms, source).ConfigureAwait(false);
                    // Serializing into memory first means the signature covers the exact bytes
                    // stored in Data; Sign throws here if the certificate has no private key.
                    signature = Sign(ms.ToArray(), privateKeyCertificateProvider.GetCertificate());
                    data = ms.ToArray();
                }

                // System.Text.Json writes both byte arrays as Base64 strings.
                SignedData signedData = new SignedData() { Data = data, Signature = signature };

                await System.Text.Json.JsonSerializer.SerializeAsync(target, signedData).ConfigureAwait(false);

                return true;
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Signs a SHA-1 hash of the data with the certificate's RSA private key.
        /// </summary>
        private byte[] Sign(byte[] data, System.Security.Cryptography.X509Certificates.X509Certificate2 privateKey)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            if (privateKey == null || privateKey.HasPrivateKey == false)
                throw new ArgumentNullException("privateKey");

            System.Security.Cryptography.RSACryptoServiceProvider rsaPrivate = (System.Security.Cryptography.RSACryptoServiceProvider)privateKey.PrivateKey;

            return rsaPrivate.SignData(data, new System.Security.Cryptography.SHA1CryptoServiceProvider());
        }

        /// <summary>
        /// Hashes the data with SHA-1 again and checks that hash against the signature using the
        /// public key, returning false on a mismatch.
        /// </summary>
        private bool Verify(byte[] data, System.Security.Cryptography.X509Certificates.X509Certificate2 publicKey, byte[] signature)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            if (publicKey == null)
                throw new ArgumentNullException("publicKey");

            if (signature == null)
                throw new ArgumentNullException("signature");

            System.Security.Cryptography.RSACryptoServiceProvider rsaPublic = (System.Security.Cryptography.RSACryptoServiceProvider)publicKey.PublicKey.Key;
            return rsaPublic.VerifyData(data, new System.Security.Cryptography.SHA1CryptoServiceProvider(), signature);
        }
    }

    class SignedData
    {
        public byte[] Data { get; set; }
        public byte[] Signature { get; set; }
    }
}

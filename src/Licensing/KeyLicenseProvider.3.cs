/*
 * Holds the default state of a license context and two checks that a byte blob carries a valid
 * signature over its own data. Both checks parse the same layout: a 4-byte length N, then N
 * signature bytes, then the signed data. They pass the parts to CheckSignature and differ only in
 * the key. VerifyLicenseData imports a key from a configured string with size 2048 on every call.
 * VerifyEmbeddedLicense decrypts an embedded resource once, splits it with ReadChunk and keeps the
 * result in the static CachedPayload, which every instance shares. Every failure is caught and
 * reported as false rather than thrown.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace Licensing
{
    internal partial class KeyLicenseProvider : LicenseProvider
    {
        internal partial class LicenseContext
        {
            /// <summary>
            /// Sets every field to its starting value; fields not named here keep false or 0. Text
            /// values such as endpoints and keys are read from ConfigurationSource.FeatureGate by
            /// number, so each new context reads them again. ExpiryDate is one day after the local
            /// time of construction, so contexts made at different times get different expiry
            /// dates.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public LicenseContext()
            {
                this.KeyText = "";
                this.ErrorList = new ArrayList();
                this.IsEnabled = true;
                this.AllowTrial = true;
                this.ProductName = "";
                this.OwnerName = "";
                this.IsSigned = true;
                this.CheckHardware = true;
                this.Edition = "";
                this.AllowRenewal = true;
                this.HostEndpoint = ConfigurationSource.FeatureGate.GetString(6038);
                this.GraceDays = 28;
                this.DefaultStatus = KeyLicenseProvider.LicenseStatus.Undefined;
                this.RetryCount = 5;
                this.TrialDays = 31;
                this.ExpiryDate = DateTime.Now.AddDays(1.0);
                this.MaxSeats = 20;
                this.ReconnectLimit = 10;
                this.CacheMinutes = 60;
                this.Revision = 1;
                this.AllowExport = true;
                this.AllowPrint = true;
                this.AllowUpdates = true;
                this.AllowNetworkAccess = true;
                this.AllowPlugins = true;
                this.AllowExtensions = true;
                this.AllowReports = true;
                this.AllowImport = true;
                this.AllowSharing = true;
                this.AllowMultiUser = true;
                this.AllowBackup = true;
                this.AllowRestore = true;
                this.AllowAnalytics = true;
                this.AllowTelemetry = true;
                this.AllowSync = true;
                this.ServerKey = ConfigurationSource.FeatureGate.GetString(6056);
                this.PublicKey = ConfigurationSource.FeatureGate.GetString(6368);
                this.ClientId = ConfigurationSource.FeatureGate.GetString(6590);
                this.SecretSalt = ConfigurationSource.FeatureGate.GetString(7018);
                this.ProductCode = ConfigurationSource.FeatureGate.GetString(7288);
                this.VendorId = ConfigurationSource.FeatureGate.GetString(7462);
                this.ActivationUrl = ConfigurationSource.FeatureGate.GetString(7796);
                this.ValidationUrl = ConfigurationSource.FeatureGate.GetString(7850);
                this.ReturnUrl = ConfigurationSource.FeatureGate.GetString(8012);
                this.RefreshToken = ConfigurationSource.FeatureGate.GetString(8204);
                this.SignatureSeed = ConfigurationSource.FeatureGate.GetString(8390);
                this.IsCheckEnabled = true;
                this.LicenseDays = 90;
                this.Comment = "";
                this.ResponseBody = ConfigurationSource.FeatureGate.GetString(8500);
                this.SettingsTable = new Hashtable();
            }

            /// <summary>
            /// Returns true only when CheckSignature accepts the data against the signature, using
            /// a key imported from configuration with size 2048. For a 100-byte blob whose first
            /// Int32 is 32, the signature is bytes 4 to 35 and the data is the remaining 100 - 4 -
            /// 32 = 64 bytes. A negative length, a blob shorter than 4 bytes, or any exception from
            /// parsing, key import or checking gives false.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool VerifyLicenseData(byte[] c)
            {
                try
                {
                    MemoryStream input = new MemoryStream(c);
                    BinaryReader binaryReader = new BinaryReader(input);
                    input.Position = 0L;
                    byte[] rgb = binaryReader.ReadBytes(binaryReader.ReadInt32());
                    // The data length is based on the signature bytes actually read, so a length N
                    // that runs past the end yields a shortened signature and empty data rather
                    // than an exception here.
                    byte[] data = binaryReader.ReadBytes((int)(input.Length - 4L - (long)rgb.Length));
                    binaryReader.Close();
                    if (KeyLicenseProvider.CheckSignature(KeyLicenseProvider.ImportKey(ConfigurationSource.FeatureGate.GetString(2498), 2048), data, rgb))
                    {
                        return true;
                    }
                    return false;
                }
                catch
                {
                }
                return false;
            }

            /// <summary>
            /// Reads one chunk whose length is the single byte at offset c, so a chunk holds at
            /// most 255 bytes, then moves c past the length byte and the chunk. With e = {3, a, b,
            /// c, 2, x, y} and c = 0 it returns {a, b, c} and sets c to 4; the next call returns
            /// {x, y} and sets c to 7. An offset past the end, or a length larger than the bytes
            /// left, throws, and the caller catches it.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private static byte[] ReadChunk(ref int c, object e)
            {
                byte[] array = new byte[((byte[])e)[c]];
                Array.Copy((Array)e, c + 1, array, 0, array.Length);
                c = c + 1 + array.Length;
                return array;
            }

            /// <summary>
            /// Checks a blob in the same layout as VerifyLicenseData, but against the key parts
            /// held in CachedPayload. The resource is read and decrypted only while CachedPayload
            /// is null. A failure there is swallowed by the inner catch, so the signature check
            /// still runs with whatever the cache holds. A null or non-byte[] argument, or any
            /// failure in parsing or checking, returns false.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool VerifyEmbeddedLicense(object c)
            {
                try
                {
                    try
                    {
                        if (KeyLicenseProvider.LicenseContext.CachedPayload == null)
                        {
                            // The whole resource stream is read into memory at once; its resource
                            // name also comes from configuration by number.
                            BinaryReader binaryReader = new BinaryReader(typeof(KeyLicenseProvider.LicenseContext).Assembly.GetManifestResourceStream(ConfigurationSource.FeatureGate.GetString(8522)));
                            binaryReader.BaseStream.Position = 0L;
                            byte[] array = binaryReader.ReadBytes((int)binaryReader.BaseStream.Length);
                            byte[] rgbKey = new byte[32];
                            byte[] rgbIV = new byte[16];
                            SymmetricAlgorithm symmetricAlgorithm = ConfigurationSource.FeatureGate.CreateCipher();
                            // The mode is set before CreateDecryptor because the transform takes
                            // the algorithm's settings when it is created.
                            symmetricAlgorithm.Mode = CipherMode.CBC;
                            ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(rgbKey, rgbIV);
                            MemoryStream memoryStream = new MemoryStream();
                            CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
                            cryptoStream.Write(array, 0, array.Length);
                            // FlushFinalBlock makes the decryptor process the last block; without
                            // it the final plaintext block would be missing from memoryStream.
                            cryptoStream.FlushFinalBlock();
                            byte[] array2 = memoryStream.ToArray();
                            memoryStream.Close();
                            cryptoStream.Close();
                            binaryReader.Close();
                            // CachedPayload is assigned before its segments are filled, so if a
                            // later ReadChunk throws, the cache stays non-null and the resource is
                            // not read again on later calls.
                            KeyLicenseProvider.LicenseContext.CachedPayload = new KeyLicenseProvider.LicensePayload(1024);
                            // The running offset into the decrypted bytes; each ReadChunk call
                            // advances it past one chunk, so the reads must stay in this order.
                            int num = 0;
                            ((KeyLicenseProvider.LicensePayload)KeyLicenseProvider.LicenseContext.CachedPayload).Modulus = new KeyLicenseProvider.PayloadSegment(KeyLicenseProvider.LicenseContext.ReadChunk(ref num, array2));
                            ((KeyLicenseProvider.LicensePayload)KeyLicenseProvider.LicenseContext.CachedPayload).Exponent = new KeyLicenseProvider.PayloadSegment(KeyLicenseProvider.LicenseContext.ReadChunk(ref num, array2));
                            // The first two chunks always go to Modulus and Exponent. The six
                            // further parts, named as in RSA parameters, are read only when more
                            // than one byte remains after them. A payload with only those two
                            // chunks, plus at most one trailing byte, leaves the other parts
                            // unset.
                            if (num < array2.Length - 1)
                            {
                                ((KeyLicenseProvider.LicensePayload)KeyLicenseProvider.LicenseContext.CachedPayload).P = new KeyLicenseProvider.PayloadSegment(KeyLicenseProvider.LicenseContext.ReadChunk(ref num, array2));
                                ((KeyLicenseProvider.LicensePayload)KeyLicenseProvider.LicenseContext.CachedPayload).Q = new KeyLicenseProvider.PayloadSegment(KeyLicenseProvider.LicenseContext.ReadChunk(ref num, array2));
                                ((KeyLicenseProvider.LicensePayload)KeyLicenseProvider.LicenseContext.CachedPayload).DP = new KeyLicenseProvider.PayloadSegment(KeyLicenseProvider.LicenseContext.ReadChunk(ref num, array2));
                                ((KeyLicenseProvider.LicensePayload)KeyLicenseProvider.LicenseContext.CachedPayload).DQ = new KeyLicenseProvider.PayloadSegment(KeyLicenseProvider.LicenseContext.ReadChunk(ref num, array2));
                                ((KeyLicenseProvider.LicensePayload)KeyLicenseProvider.LicenseContext.CachedPayload).InverseQ = new KeyLicenseProvider.PayloadSegment(KeyLicenseProvider.LicenseContext.ReadChunk(ref num, array2));
                                ((KeyLicenseProvider.LicensePayload)KeyLicenseProvider.LicenseContext.CachedPayload).D = new KeyLicenseProvider.PayloadSegment(KeyLicenseProvider.LicenseContext.ReadChunk(ref num, array2));
                            }
                        }
                    }
                    catch
                    {
                    }
                    // The null test comes after the cache load, so even a call without a blob
                    // fills CachedPayload for later calls.
                    if (c == null)
                    {
                        return false;
                    }
                    MemoryStream input2 = new MemoryStream((byte[])c);
                    BinaryReader binaryReader2 = new BinaryReader(input2);
                    input2.Position = 0L;
                    // Same split as in VerifyLicenseData: the first Int32 gives the signature
                    // length, and everything after the signature is the data.
                    byte[] rgb = binaryReader2.ReadBytes(binaryReader2.ReadInt32());
                    byte[] data = binaryReader2.ReadBytes((int)(input2.Length - 4L - (long)rgb.Length));
                    binaryReader2.Close();
                    if (KeyLicenseProvider.CheckSignature(KeyLicenseProvider.LicenseContext.CachedPayload, data, rgb))
                    {
                        return true;
                    }
                    return false;
                }
                catch
                {
                    return false;
                }
            }

            internal object KeyText;

            /// <summary>
            /// Starts as an empty ArrayList in the constructor; typed object, so users must cast
            /// it.
            /// </summary>
            internal object ErrorList;

            internal bool IsEnabled;

            internal bool AllowTrial;

            internal bool IsExpired;

            internal bool IsLocked;

            internal bool IsRevoked;

            internal object ProductName;

            internal object OwnerName;

            internal bool HasSupport;

            internal bool CanUpgrade;

            internal bool IsSigned;

            internal bool IsOffline;

            internal bool UseCache;

            internal bool CheckHardware;

            internal bool IsDemo;

            internal bool IsNetworked;

            internal bool IsPerpetual;

            internal object Edition;

            internal bool AllowRenewal;

            internal bool IsTrialUsed;

            internal bool IsSubscription;

            internal object HostEndpoint;

            internal bool IsActivated;

            internal int GraceDays;

            /// <summary>
            /// Holds a boxed LicenseStatus, Undefined by default.
            /// </summary>
            internal object DefaultStatus;

            internal int RetryCount;

            /// <summary>
            /// Not set in the constructor, so it starts at 0.
            /// </summary>
            internal int TimeoutSeconds;

            internal bool IsCached;

            internal bool IsRegistered;

            internal int TrialDays;

            internal bool IsLicensed;

            /// <summary>
            /// Fixed at construction time; it does not move unless reassigned.
            /// </summary>
            internal DateTime ExpiryDate;

            internal bool IsBlocked;

            internal int MaxSeats;

            internal bool IsMachineBound;

            internal int ReconnectLimit;

            internal bool IsTampered;

            internal int CacheMinutes;

            internal bool IsSandboxed;

            internal int Revision;

            internal bool IsBetaAllowed;

            internal bool AllowExport;

            internal bool AllowPrint;

            internal bool AllowUpdates;

            internal bool AllowNetworkAccess;

            internal bool AllowPlugins;

            internal bool AllowExtensions;

            internal bool AllowReports;

            internal bool AllowImport;

            internal bool AllowSharing;

            internal bool AllowMultiUser;

            internal bool AllowBackup;

            internal bool AllowRestore;

            internal bool IsHeartbeatOk;

            internal bool AllowAnalytics;

            internal bool AllowTelemetry;

            internal bool AllowSync;

            internal object ServerKey;

            internal object PublicKey;

            internal object ClientId;

            internal object SecretSalt;

            internal object ProductCode;

            internal object VendorId;

            internal object ActivationUrl;

            internal object ValidationUrl;

            internal object ReturnUrl;

            internal object RefreshToken;

            internal object SignatureSeed;

            internal bool IsCheckEnabled;

            internal int LicenseDays;

            internal object Comment;

            internal object ResponseBody;

            /// <summary>
            /// Starts as an empty Hashtable; typed object like the other reference fields.
            /// </summary>
            internal object SettingsTable;

            /// <summary>
            /// Static, so it is shared by every context and filled at most once by
            /// VerifyEmbeddedLicense; it holds a LicensePayload whose segments come from the
            /// decrypted resource.
            /// </summary>
            internal static object CachedPayload;
        }
    }
}

/*
 * Checks a license in one of two ways and, on success, starts a session driven by a timer. The
 * first way sends a request through ByteDecryptor and decrypts the reply; the second calls a
 * NetTcp service. Both build the same kind of request: a marker byte, 8 random bytes that a valid
 * reply must echo, and the key with a length prefix. They also parse the reply the same way. On
 * failure the result is set to Restricted or Invalid, and a handler runs unless told to stay
 * quiet; it can show a message, disable the main window, run the workflow steps and end the
 * process. Helpers build directory-based messages and a hex hash of a string, and a seeded
 * xorshift generator keeps four instance state words that every Next* method advances, so calls to
 * different methods draw from one sequence.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Threading;
namespace Licensing
{
    internal partial class KeyLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// Fills the GetString(1780) format with the resolved license directory as argument 0.
        /// Argument 1 is the assembly's simple name joined to GetString(1806) and c. c must be a
        /// string or null (null adds nothing); any other type throws InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string FormatCurrentDirectoryMessage(object c)
        {
            string text = ResolveLicenseDirectory(LicenseManager.CurrentContext);
            return string.Format(ConfigurationSource.FeatureGate.GetString(1780), text, typeof(KeyLicenseProvider).Assembly.GetName().Name + ConfigurationSource.FeatureGate.GetString(1806) + (string)c);
        }

        /// <summary>
        /// Builds the same two arguments as FormatCurrentDirectoryMessage but places them in the
        /// GetString(1812) format instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string FormatAlternateDirectoryMessage(object c)
        {
            string text = ResolveLicenseDirectory(LicenseManager.CurrentContext);
            return string.Format(ConfigurationSource.FeatureGate.GetString(1812), text, typeof(KeyLicenseProvider).Assembly.GetName().Name + ConfigurationSource.FeatureGate.GetString(1806) + (string)c);
        }

        /// <summary>
        /// Uses the 1780 format like FormatCurrentDirectoryMessage, but argument 0 is the user's
        /// temp path rather than the resolved license directory.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string FormatTempDirectoryMessage(object c)
        {
            return string.Format(ConfigurationSource.FeatureGate.GetString(1780), Path.GetTempPath(), typeof(KeyLicenseProvider).Assembly.GetName().Name + ConfigurationSource.FeatureGate.GetString(1806) + (string)c);
        }

        /// <summary>
        /// Returns an empty string for null or empty input; otherwise it hashes the string's bytes
        /// with FeatureGate.Hash and returns the hash as hex text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string EncodeToHexString(object c)
        {
            if (c == null || ((string)c).Length == 0)
            {
                return string.Empty;
            }
            // Encoding.Default follows the machine's code page on .NET Framework, so the same text
            // can hash differently on machines with different settings.
            byte[] bytes = Encoding.Default.GetBytes((string)c);
            byte[] bytes2 = ConfigurationSource.FeatureGate.Hash(bytes);
            // BitConverter.ToString writes two hex digits per byte with a separator between pairs;
            // every occurrence of GetString(1840) is removed from that text.
            return BitConverter.ToString(bytes2).Replace(ConfigurationSource.FeatureGate.GetString(1840), "");
        }

        /// <summary>
        /// c is expected to be a System.ComponentModel.LicenseContext or null. A design-time host
        /// can supply an ITypeResolutionService that reports where the assembly was loaded from;
        /// without one, the path comes from the assembly itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string ResolveLicenseDirectory(object c)
        {
            string text = null;
            if (c != null)
            {
                // The type is fully qualified because the unqualified LicenseContext used
                // elsewhere in this class is a different type, with members such as
                // AllowNetworkAccess.
                ITypeResolutionService typeResolutionService = (ITypeResolutionService)((System.ComponentModel.LicenseContext)c).GetService(typeof(ITypeResolutionService));
                if (typeResolutionService != null)
                {
                    text = Path.GetDirectoryName(typeResolutionService.GetPathOfAssembly(typeof(KeyLicenseProvider).Assembly.GetName()));
                }
            }
            if (text != null)
            {
                return text;
            }
            // CodeBase is a URI-style location. When it begins with the GetString(1846) text,
            // every occurrence of that text is removed to leave a path; otherwise the loaded
            // module's file name is used.
            text = typeof(KeyLicenseProvider).Assembly.CodeBase;
            if (text.StartsWith(ConfigurationSource.FeatureGate.GetString(1846)))
            {
                text = text.Replace(ConfigurationSource.FeatureGate.GetString(1846), "");
            }
            else
            {
                text = typeof(KeyLicenseProvider).Module.FullyQualifiedName;
            }
            return Path.GetDirectoryName(text);
        }

        /// <summary>
        /// Only stateA depends on the seed; the other three words are reset to fixed constants, so
        /// the same seed replays the same sequence from every Next* method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SeedGenerator(int c)
        {
            stateA = (uint)c;
            stateB = 842502087u;
            stateC = 3579807591u;
            stateD = 273326509u;
        }

        /// <summary>
        /// Takes one step of the shared state and keeps the low 31 bits. A result of int.MaxValue
        /// is discarded and another step taken, so values run from 0 to int.MaxValue - 1. Example:
        /// a new stateD of 0xFFFFFFFF masks to 0x7FFFFFFF and causes a retry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int NextInt()
        {
            // The oldest word is shifted and mixed into the newest, and the four words move along
            // one place, so each call uses exactly one 32-bit output.
            uint num = stateA ^ (stateA << 11);
            stateA = stateB;
            stateB = stateC;
            stateC = stateD;
            stateD = (stateD ^ (stateD >> 19) ^ (num ^ (num >> 8)));
            uint num2 = stateD & 0x7FFFFFFFu;
            if (num2 == 2147483647u)
            {
                return NextInt();
            }
            return (int)num2;
        }

        /// <summary>
        /// Throws for a negative c. Otherwise it scales the low 31 bits by 1/2^31 into [0, 1),
        /// multiplies by c and truncates, so the result lies in [0, c) and c = 0 gives 0. Example:
        /// masked state 2^30 with c = 10 gives 0.5 * 10 = 5.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int NextBoundedInt(int c)
        {
            if (c < 0)
            {
                throw new Exception(ConfigurationSource.FeatureGate.GetString(1866) + c + ConfigurationSource.FeatureGate.GetString(1892));
            }
            uint num = stateA ^ (stateA << 11);
            stateA = stateB;
            stateB = stateC;
            stateC = stateD;
            uint num2 = stateD = (stateD ^ (stateD >> 19) ^ (num ^ (num >> 8)));
            return (int)(4.656612873077393E-10 * (int.MaxValue & num2) * c);
        }

        /// <summary>
        /// Any core result outside [c, e] is replaced by e, which catches values from the wide-span
        /// branch that land past the range; c = e returns c.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int NextIntInRange(int c, int e)
        {
            int num = NextIntInRangeCore(c, e);
            if (num < c || num > e)
            {
                return e;
            }
            return num;
        }

        /// <summary>
        /// Returns a value from c up to but not including e when e &gt; c, and c when they are
        /// equal; c &gt; e throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int NextIntInRangeCore(int c, int e)
        {
            if (c > e)
            {
                throw new Exception(ConfigurationSource.FeatureGate.GetString(1944));
            }
            uint num = stateA ^ (stateA << 11);
            stateA = stateB;
            stateB = stateC;
            stateC = stateD;
            // e - c wraps negative when the span exceeds int.MaxValue; for example, c =
            // -2,000,000,000 and e = 2,000,000,000 differ by 4e9.
            int num2 = e - c;
            if (num2 < 0)
            {
                // For a span that wraps, the full 32-bit word is scaled by 1/2^32 and multiplied
                // by the span computed as a long, so the whole span can be reached.
                return c + (int)(2.3283064365386963E-10 * (stateD = (stateD ^ (stateD >> 19) ^ (num ^ (num >> 8)))) * ((long)e - (long)c));
            }
            // Normal case: 31 bits scaled into [0, 1) times the span. Example: c = 10, e = 20 and
            // masked state 2^30 give 10 + 5 = 15.
            return c + (int)(4.656612873077393E-10 * (int.MaxValue & (stateD = (stateD ^ (stateD >> 19) ^ (num ^ (num >> 8))))) * num2);
        }

        /// <summary>
        /// Divides the low 31 bits by 2^31, so results lie in [0, 1) in steps of 1/2^31 and never
        /// reach 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal double NextDouble()
        {
            uint num = stateA ^ (stateA << 11);
            stateA = stateB;
            stateB = stateC;
            stateC = stateD;
            return 4.656612873077393E-10 * (int.MaxValue & (stateD = (stateD ^ (stateD >> 19) ^ (num ^ (num >> 8)))));
        }

        /// <summary>
        /// Fills c in 4-byte groups, lowest byte first, one step per group. It works on local
        /// copies of the state and stores them back at the end, so an empty array leaves the state
        /// unchanged and a null array throws before any state changes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void NextBytes(byte[] c)
        {
            uint num = stateA;
            uint num2 = stateB;
            uint num3 = stateC;
            uint num4 = stateD;
            int num5 = 0;
            // Loops while at least four bytes remain; for length 6, one group fills indexes 0 to 3
            // and the tail below fills 4 and 5.
            while (num5 < c.Length - 3)
            {
                uint num6 = num ^ (num << 11);
                num = num2;
                num2 = num3;
                num3 = num4;
                num4 = (num4 ^ (num4 >> 19) ^ (num6 ^ (num6 >> 8)));
                c[num5++] = (byte)num4;
                c[num5++] = (byte)(num4 >> 8);
                c[num5++] = (byte)(num4 >> 16);
                c[num5++] = (byte)(num4 >> 24);
            }
            // One more step supplies the 1 to 3 leftover bytes. The unused high bytes of that word
            // are dropped, but the sequence still moves on by a whole word.
            if (num5 < c.Length)
            {
                uint num7 = num ^ (num << 11);
                num = num2;
                num2 = num3;
                num3 = num4;
                num4 = (num4 ^ (num4 >> 19) ^ (num7 ^ (num7 >> 8)));
                c[num5++] = (byte)num4;
                if (num5 < c.Length)
                {
                    c[num5++] = (byte)(num4 >> 8);
                    if (num5 < c.Length)
                    {
                        c[num5++] = (byte)(num4 >> 16);
                        if (num5 < c.Length)
                        {
                            c[num5] = (byte)(num4 >> 24);
                        }
                    }
                }
            }
            stateA = num;
            stateB = num2;
            stateC = num3;
            stateD = num4;
        }

        /// <summary>
        /// Returns the new 32-bit word unmasked, covering the full uint range.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal uint NextUInt()
        {
            uint num = stateA ^ (stateA << 11);
            stateA = stateB;
            stateB = stateC;
            stateC = stateD;
            return stateD = (stateD ^ (stateD >> 19) ^ (num ^ (num >> 8)));
        }

        /// <summary>
        /// Unlike NextInt, this masks without rejecting anything, so int.MaxValue can be returned
        /// and it never takes a retry step.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int NextNonNegativeInt()
        {
            uint num = stateA ^ (stateA << 11);
            stateA = stateB;
            stateB = stateC;
            stateC = stateD;
            return int.MaxValue & (int)(stateD = (stateD ^ (stateD >> 19) ^ (num ^ (num >> 8))));
        }

        /// <summary>
        /// Splits one 32-bit word into 32 booleans. bitMask == 1 marks the word as used up, so a
        /// fresh word is drawn and bit 31 tested; later calls shift the mask down to test bits 30
        /// through 0. A call returns true when the tested bit is zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool NextBool()
        {
            if (bitMask == 1)
            {
                uint num = stateA ^ (stateA << 11);
                stateA = stateB;
                stateB = stateC;
                stateC = stateD;
                lastBit = (stateD = (stateD ^ (stateD >> 19) ^ (num ^ (num >> 8))));
                bitMask = 2147483648u;
                return (lastBit & bitMask) == 0;
            }
            return (lastBit & (bitMask >>= 1)) == 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReservedNoOp()
        {
        }

        /// <summary>
        /// Compares the current local time with jimsQrImT0 in 100-nanosecond file-time units. If
        /// they are less than 10,000,000 units (one second) apart in either direction, the process
        /// ends with exit code 1; otherwise jimsQrImT0 becomes now for the next call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void TerminateIfClockRolledBack(object c, object e)
        {
            if (Math.Abs(DateTime.Now.ToFileTimeUtc() - jimsQrImT0.ToFileTimeUtc()) < 10000000L)
            {
                TerminateProcess(GetCurrentProcess(), 1);
            }
            jimsQrImT0 = DateTime.Now;
        }

        /// <summary>
        /// Compares x bytes of c from offset f with x bytes of e from offset o. A range that runs
        /// past either array's end returns false instead of throwing, and x = 0 returns true. The
        /// validators call it with f = 0, o = 1, x = 8 to match the sent nonce with reply bytes 1
        /// to 8.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool ByteRangesEqual(object c, object e, int f, int o, int x)
        {
            if (f + x > ((Array)c).Length || o + x > ((Array)e).Length)
            {
                return false;
            }
            for (int i = 0; i < x; i++)
            {
                if (((byte[])c)[f + i] != ((byte[])e)[o + i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Handles an Invalid result. The message from ReturnUrl is shown only when AllowAnalytics
        /// is set; before it, if AllowNetworkAccess is also set, a repeating timer may start and
        /// the main window is disabled. Workflow.StepRunner.Run runs in every case, and the process
        /// ends afterwards only when AllowNetworkAccess is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void HandleInvalidLicense(object c)
        {
            if (((LicenseContext)c).AllowAnalytics)
            {
                string message = (string)((LicenseContext)c).ReturnUrl;
                if (((LicenseContext)c).AllowNetworkAccess)
                {
                    if (TimerEnabled)
                    {
                        // The timer is held in a static field of TimerHost, which keeps it
                        // referenced while it fires; the first firing waits TimerDueTime, and then
                        // it repeats every 30 seconds.
                        TimerHost.ShutdownTimer = new Timer(new TimerHost().OnElapsed, null, TimerDueTime, 30000);
                    }
                    try
                    {
                        // EnableWindow(false) blocks input to the window; any exception here is
                        // ignored so that the message and the later steps still run.
                        EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                    }
                    catch
                    {
                    }
                }
                ShowMessage(message);
            }
            Workflow.StepRunner.Run();
            if (((LicenseContext)c).AllowNetworkAccess)
            {
                try
                {
                    // Win32 TerminateProcess on the current process ends it at once with exit code
                    // 1, without running managed shutdown handlers such as ProcessExit.
                    TerminateProcess(GetCurrentProcess(), 1);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Follows the same sequence as HandleInvalidLicense, but it is gated on AllowSync and
        /// shows SignatureSeed as the message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void HandleRestrictedLicense(object c)
        {
            if (((LicenseContext)c).AllowSync)
            {
                string message = (string)((LicenseContext)c).SignatureSeed;
                if (((LicenseContext)c).AllowNetworkAccess)
                {
                    if (TimerEnabled)
                    {
                        TimerHost.ShutdownTimer = new Timer(new TimerHost().OnElapsed, null, TimerDueTime, 30000);
                    }
                    try
                    {
                        EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                    }
                    catch
                    {
                    }
                }
                ShowMessage(message);
            }
            Workflow.StepRunner.Run();
            if (((LicenseContext)c).AllowNetworkAccess)
            {
                try
                {
                    TerminateProcess(GetCurrentProcess(), 1);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Sends a request through ByteDecryptor, decrypts the reply with key c and IV e, and
        /// checks its signature with context x; on success it replaces the ActiveLicenseSession
        /// worker and returns true. Each failure returns false, sets al to Restricted or Invalid
        /// and, unless am is true, runs the matching handler. Any exception counts as Invalid,
        /// including a key over 255 bytes or a reply too short to parse. o supplies the ProductName
        /// endpoints.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool TryValidateLicenseFile(object c, object e, object f, object o, object x, ref Steps.StepId al, bool am)
        {
            try
            {
                // The 8 random bytes act as a nonce: a valid reply must echo them at payload bytes
                // 1 to 8, and the same value goes to the session as large_counter.
                RandomNumberGenerator random = RandomNumberGenerator.Create();
                byte[] array = new byte[8];
                random.GetBytes(array);
                ulong large_counter = BitConverter.ToUInt64(array, 0);
                // The composed key is used unless GetCustomLicenseKey returns a non-empty value
                // that differs from GetString(2010).
                byte[] array2 = Encoding.Unicode.GetBytes(ComposeLicenseKey(true, true, true, true, true, true, true));
                string text = GetCustomLicenseKey();
                if (text != null && text.Length > 0 && text != ConfigurationSource.FeatureGate.GetString(2010))
                {
                    array2 = Encoding.Unicode.GetBytes(text);
                }
                // Request layout: byte 0 is 0, bytes 1 to 8 hold the nonce, byte 9 the key length,
                // bytes 10 to 13 the length of f, followed by the key and then f. Example: a
                // 4-byte key and a 10-byte f give 14 + 4 + 10 = 28 bytes.
                byte[] bytes = BitConverter.GetBytes(((Array)f).Length);
                byte[] array3 = new byte[14 + array2.Length + ((Array)f).Length];
                array3[0] = 0;
                Array.Copy(array, 0, array3, 1, 8);
                // Convert.ToByte throws OverflowException for a key over 255 bytes (over 127
                // UTF-16 characters), and the outer catch reports that as Invalid.
                array3[9] = Convert.ToByte(array2.Length);
                Array.Copy(bytes, 0, array3, 10, 4);
                Array.Copy(array2, 0, array3, 14, array2.Length);
                Array.Copy((Array)f, 0, array3, 14 + array2.Length, ((Array)f).Length);
                byte[] array4 = null;
                string text2 = (string)((LicenseContext)o).ProductName;
                // IndexOf must be greater than 0, so GetString(2064) found at the very start does
                // not count, and the whole ProductName is then used as one endpoint.
                if (((string)((LicenseContext)o).ProductName).IndexOf(ConfigurationSource.FeatureGate.GetString(2064)) > 0)
                {
                    string[] array5 = ((string)((LicenseContext)o).ProductName).Split(new char[1]
                    {
                        ';'
                    });
                    Exception ex = null;
                    string[] array6 = array5;
                    // Entries are tried in order. The first non-empty reply wins, and its trimmed
                    // entry becomes text2 for the session; exceptions are remembered, and the last
                    // one is rethrown only if no entry answered.
                    foreach (string text3 in array6)
                    {
                        try
                        {
                            string text4 = text3.Trim();
                            array4 = new ByteDecryptor(text4).Request(array3);
                            if (array4 != null && array4.Length != 0)
                            {
                                text2 = text4;
                                break;
                            }
                        }
                        catch (Exception ex2)
                        {
                            ex = ex2;
                        }
                    }
                    if ((array4 == null || array4.Length == 0) && ex != null)
                    {
                        throw ex;
                    }
                }
                else
                {
                    array4 = new ByteDecryptor((string)((LicenseContext)o).ProductName).Request(array3);
                }
                // These checks run on the raw reply before decryption: a leading 1 means
                // Restricted, and an empty reply means Invalid.
                if (array4 != null && array4.Length != 0 && array4[0] == 1)
                {
                    al = Steps.StepId.Restricted;
                    if (!am)
                    {
                        HandleRestrictedLicense(x);
                    }
                    return false;
                }
                if (array4 == null || array4.Length == 0)
                {
                    al = Steps.StepId.Invalid;
                    if (!am)
                    {
                        HandleInvalidLicense(x);
                    }
                    return false;
                }
                byte[] array7 = new byte[0];
                // FeatureGate supplies the cipher and CBC mode is forced. FlushFinalBlock
                // processes the last block and throws if it is invalid under the algorithm's
                // padding, which ends in the outer catch as Invalid.
                SymmetricAlgorithm symmetricAlgorithm = ConfigurationSource.FeatureGate.CreateSymmetricAlgorithm();
                symmetricAlgorithm.Mode = CipherMode.CBC;
                ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor((byte[])c, (byte[])e);
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
                cryptoStream.Write(array4, 0, array4.Length);
                cryptoStream.FlushFinalBlock();
                array7 = memoryStream.ToArray();
                memoryStream.Close();
                cryptoStream.Close();
                // Decrypted layout: a 4-byte length, that many bytes (array8), then the rest as
                // payload array9. The payload must start with 0, echo the nonce at bytes 1 to 8,
                // and hold a Guid at 9 to 24 and Int32 values at 25 and 29, so it needs at least
                // 33 bytes.
                if (((LicenseContext)x).VerifySignature(array7))
                {
                    MemoryStream memoryStream2 = new MemoryStream(array7);
                    BinaryReader binaryReader = new BinaryReader(memoryStream2);
                    memoryStream2.Position = 0L;
                    int count = binaryReader.ReadInt32();
                    byte[] array8 = binaryReader.ReadBytes(count);
                    byte[] array9 = binaryReader.ReadBytes((int)(memoryStream2.Length - 4 - array8.Length));
                    binaryReader.Close();
                    // A payload that is empty or starts with a non-zero byte gives Restricted,
                    // while a nonce mismatch gives Invalid.
                    if (array9.Length != 0 && array9[0] == 0)
                    {
                        if (ByteRangesEqual(array, array9, 0, 1, 8))
                        {
                            byte[] array10 = new byte[16];
                            Array.Copy(array9, 9, array10, 0, 16);
                            Guid uid = new Guid(array10);
                            int num = BitConverter.ToInt32(array9, 25);
                            int num2 = BitConverter.ToInt32(array9, 29);
                            // Only one ActiveLicenseSession worker is kept: the old worker's timer
                            // is stopped before it is replaced.
                            if (ActiveLicenseSession.ActiveWorker != null)
                            {
                                ((ActiveLicenseSession)ActiveLicenseSession.ActiveWorker).StopTimer();
                            }
                            // num2 is a count of seconds used as both due time and period; for
                            // example, 60 gives a renewal every 60,000 ms.
                            ActiveLicenseSession.ActiveWorker = new ActiveLicenseSession(large_counter, array2, uid, num, text2, num2, (LicenseContext)x);
                            ((ActiveLicenseSession)ActiveLicenseSession.ActiveWorker).RenewalTimer = new Timer(((ActiveLicenseSession)ActiveLicenseSession.ActiveWorker).OnTimerElapsed, null, num2 * 1000, num2 * 1000);
                            return true;
                        }
                        al = Steps.StepId.Invalid;
                        if (!am)
                        {
                            HandleInvalidLicense(x);
                        }
                        return false;
                    }
                    al = Steps.StepId.Restricted;
                    if (!am)
                    {
                        HandleRestrictedLicense(x);
                    }
                    return false;
                }
                al = Steps.StepId.Invalid;
                if (!am)
                {
                    HandleInvalidLicense(x);
                }
                return false;
            }
            catch (Exception)
            {
                al = Steps.StepId.Invalid;
                if (!am)
                {
                    HandleInvalidLicense(x);
                }
                return false;
            }
        }

        /// <summary>
        /// Called on ProcessExit, it notifies every ClientSession with true and ignores any
        /// exception because the process is already exiting.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnProcessExit(object c, object e)
        {
            try
            {
                ClientSession.NotifyAllSessions(true);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Makes the same nonce-and-key exchange as TryValidateLicenseFile over a NetTcp channel to
        /// f's OwnerName, using security mode ao and the optional Windows credential ap. The reply
        /// is checked with LicenseContext.VerifyEmbeddedLicense instead of being decrypted. x
        /// receives Restricted or Invalid, al suppresses the handlers for context o, am stops
        /// existing ClientSession timers first, and an returns the new InstanceId or stays empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool TryValidateLicenseOverService(object c, object e, object f, object o, ref Steps.StepId x, bool al, bool am, out string an, SecurityMode ao, object ap)
        {
            an = "";
            try
            {
                // The static flag makes sure the ProcessExit handler is attached once, however
                // many times this method runs.
                if (!exitHookRegistered)
                {
                    exitHookRegistered = true;
                    AppDomain.CurrentDomain.ProcessExit += OnProcessExit;
                }
                RandomNumberGenerator random = RandomNumberGenerator.Create();
                byte[] array = new byte[8];
                random.GetBytes(array);
                ulong large_counter = BitConverter.ToUInt64(array, 0);
                byte[] array2 = Encoding.Unicode.GetBytes(ComposeLicenseKey(true, true, true, true, true, true, true));
                string text = GetCustomLicenseKey();
                if (text != null && text.Length > 0 && text != ConfigurationSource.FeatureGate.GetString(2010))
                {
                    array2 = Encoding.Unicode.GetBytes(text);
                }
                // Request layout: byte 0 is 0, bytes 1 to 8 hold the nonce, byte 9 the key length,
                // then the key, one length byte and the Unicode machine name. Example: a 4-byte
                // key and the name "PC1" (6 bytes) give 11 + 4 + 6 = 21 bytes; either length over
                // 255 throws and becomes Invalid.
                byte[] bytes = Encoding.Unicode.GetBytes(Environment.MachineName);
                byte[] array3 = new byte[11 + array2.Length + bytes.Length];
                array3[0] = 0;
                Array.Copy(array, 0, array3, 1, 8);
                array3[9] = Convert.ToByte(array2.Length);
                Array.Copy(array2, 0, array3, 10, array2.Length);
                array3[10 + array2.Length] = Convert.ToByte(bytes.Length);
                Array.Copy(bytes, 0, array3, 11 + array2.Length, bytes.Length);
                // The Uri constructor throws for a malformed OwnerName, and the catch turns that
                // into Invalid.
                EndpointAddress remoteAddress = new EndpointAddress(new Uri((string)((LicenseContext)f).OwnerName), new AddressHeader[0]);
                NetTcpBinding netTcpBinding = new NetTcpBinding(ao);
                netTcpBinding.MaxConnections = 4500;
                ChannelFactory<IDataTransformService> channelFactory = new ChannelFactory<IDataTransformService>(netTcpBinding, remoteAddress);
                if (ap != null)
                {
                    // The credential is applied only when ap is given; ap must be a
                    // NetworkCredential, or the cast throws.
                    channelFactory.Credentials.Windows.ClientCredential = (NetworkCredential)ap;
                }
                IDataTransformService service = channelFactory.CreateChannel();
                byte[] array4 = service.Transform(array3);
                if (array4 != null && array4.Length != 0 && array4[0] == 1)
                {
                    x = Steps.StepId.Restricted;
                    if (!al)
                    {
                        HandleRestrictedLicense(o);
                    }
                    return false;
                }
                if (array4 == null || array4.Length == 0)
                {
                    x = Steps.StepId.Invalid;
                    if (!al)
                    {
                        HandleInvalidLicense(o);
                    }
                    return false;
                }
                byte[] reply = array4;
                // The reply is parsed as in TryValidateLicenseFile: payload byte 0 must be 0,
                // bytes 1 to 8 must match the nonce, and the Guid and the two Int32 values sit at
                // 9, 25 and 29.
                if (LicenseContext.VerifyEmbeddedLicense(reply))
                {
                    MemoryStream memoryStream2 = new MemoryStream(reply);
                    BinaryReader binaryReader = new BinaryReader(memoryStream2);
                    memoryStream2.Position = 0L;
                    int count = binaryReader.ReadInt32();
                    byte[] array8 = binaryReader.ReadBytes(count);
                    byte[] array9 = binaryReader.ReadBytes((int)(memoryStream2.Length - 4 - array8.Length));
                    binaryReader.Close();
                    if (array9.Length != 0 && array9[0] == 0)
                    {
                        if (ByteRangesEqual(array, array9, 0, 1, 8))
                        {
                            byte[] array11 = new byte[16];
                            Array.Copy(array9, 9, array11, 0, 16);
                            Guid uid = new Guid(array11);
                            int num = BitConverter.ToInt32(array9, 25);
                            int num2 = BitConverter.ToInt32(array9, 29);
                            if (am)
                            {
                                ClientSession.StopAllTimers();
                            }
                            // Besides the open channel and factory, the session also stores the
                            // endpoint, a separate NetTcpBinding configured like the first (same
                            // security mode, 4500 connections) and the credential.
                            ClientSession session = new ClientSession(large_counter, array2, uid, num, (string)((LicenseContext)f).OwnerName, num2, (LicenseContext)o, service, channelFactory);
                            session.EndpointUrl = ((LicenseContext)f).OwnerName;
                            session.ChannelBinding = new NetTcpBinding(ao);
                            ((NetTcpBinding)session.ChannelBinding).MaxConnections = 4500;
                            session.Credential = ap;
                            ClientSession.AddSession(session.InstanceId, session);
                            // The session is registered under its InstanceId, and then the
                            // heartbeat calls SendStatus every num2 seconds, first after num2
                            // seconds.
                            session.HeartbeatTimer = new Timer(session.SendStatus, null, num2 * 1000, num2 * 1000);
                            an = (string)session.InstanceId;
                            return true;
                        }
                        x = Steps.StepId.Invalid;
                        if (!al)
                        {
                            HandleInvalidLicense(o);
                        }
                        return false;
                    }
                    x = Steps.StepId.Restricted;
                    if (!al)
                    {
                        HandleRestrictedLicense(o);
                    }
                    return false;
                }
                x = Steps.StepId.Invalid;
                if (!al)
                {
                    HandleInvalidLicense(o);
                }
                return false;
            }
            catch (Exception)
            {
                x = Steps.StepId.Invalid;
                if (!al)
                {
                    HandleInvalidLicense(o);
                }
                return false;
            }
        }

        /// <summary>
        /// Takes the standard handler parameters, ignores both and calls ReleaseLicenses(true).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnShutdown(object c, object e)
        {
            ReleaseLicenses(true);
        }
    }
}

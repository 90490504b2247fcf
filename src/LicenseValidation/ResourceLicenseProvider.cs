/*
 * Supplies licenses to the ComponentModel LicenseManager by running ValidateLicense, either inline
 * from GetLicense, on a BackgroundWorker, or once at startup through InitializeLicensing. A static
 * isLicensing flag makes re-entrant GetLicense calls return a placeholder ProtectedLicense instead
 * of starting another pass. LockObject serializes the background pass, its completion handler and
 * the startup pass. Once a pass returns, LicenseRuntime.EndLicenseCheck is called: inline, from
 * the completion handler, or straight after the startup pass. Two helpers build messages from the
 * current license context name and this assembly's simple name.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Tokens;
using LMFThm2ZUZZ7DjDlbc;
using YfOaTCpwfWertxshUb;

namespace LicenseValidation
{
    [DesignTimeVisible(false)]
    internal partial class ResourceLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// These hash fields are per-instance while every other field is static, so each new
        /// provider, such as the one InitializeLicensing creates, starts with them at zero.
        /// </summary>
        private uint hashStateA;
        /// <summary>
        /// Held by ExecuteLicenseWork, OnLicenseWorkCompleted and InitializeLicensing, so their
        /// ValidateLicense and EndLicenseCheck calls do not interleave.
        /// </summary>
        internal static object LockObject = new object();

        private uint hashStateB;
        private uint hashStateC;
        private uint hashStateD;
        private uint hashStateE;

        /// <summary>
        /// GetLicense compares this against GetCheckValue's result and takes the BackgroundWorker
        /// path only when the two differ.
        /// </summary>
        private const int checkValue = 1718264361;

        /// <summary>
        /// Equal to 2^-31 and 2^-32.
        /// </summary>
        private const double scaleSmall = 4.656612873077393e-10;
        private const double scaleTiny = 2.3283064365386963e-10;

        private const uint maskA = 842502087u;
        private const uint maskB = 3579807591u;
        private const uint maskC = 273326509u;
        /// <summary>
        /// 2^30 and 2^31, the top two bits of a uint.
        /// </summary>
        private const uint bit30 = 1073741824u;
        private const uint signBit = 2147483648u;
        private const uint stepOne = 1u;
        private const uint stepTwo = 2u;
        private const uint stateOne = 1u;
        private const uint stateTwo = 2u;
        private const uint stateThree = 3u;
        private const uint stateFour = 4u;
        internal static object ContextLock = new object();
        private static object licenseCache = new SortedList();
        private static object cachedLicenses = new SortedList();
        /// <summary>
        /// Set on entry to GetLicense and cleared only after the inline pass finishes, so any
        /// GetLicense call made while it is set gets a placeholder license.
        /// </summary>
        private static bool isLicensing = false;
        /// <summary>
        /// Set before LockObject is taken, so a second InitializeLicensing call returns at once
        /// even while the first pass is still running.
        /// </summary>
        private static bool isInitialized = false;
        internal static object keyBuffer = new byte[0];

        internal static object KeyMaterial = new byte[32];
        internal static object SecondaryKey = new byte[16];
        internal static object errorText = "";
        internal static object sourceName = "";
        private static object cachedValue;
        private static DateTime expiryDate;
        private static object emptyBytes = new byte[0];
        private static bool isValidated = false;
        private static object licenseKey = string.Empty;
        private static object productKey = string.Empty;
        private static object licenseType = string.Empty;
        private static object licenseSource = string.Empty;
        private static bool isRevoked = false;
        private static bool isTrial = false;
        private static object stateLock = new object();
        private static bool isSubscribed = false;
        internal static bool IsOffline = false;
        internal static int selectedIndex = -1;
        internal static object CurrentLicense = null;
        private static object pendingLicense = null;
        internal static object hostName = "";
        internal static object userName = "";
        private static object machineName = "";
        private static bool isActivated = false;
        private static object edition = "";
        private static bool isExpired = false;
        private static object region = "";
        private static bool isSigned = false;
        private static object signatureText = "";
        private static bool isLocked = false;
        private static object featureMap = new Hashtable();
        private static object channel = "";
        private static bool isBlocked = false;
        private static object vendor = "";
        private static bool isDemo = false;
        private static object notes = "";
        private static bool isPerpetual = false;
        private static object validityMap = new Hashtable();
        private static object locale = "";
        private static bool isSuspended = false;
        private static object reason = "";
        private static bool isPending = false;

        [DllImport("user32.dll", EntryPoint = "EnableWindow")]
        internal static extern bool EnableWindow(IntPtr hWnd, bool enable);

        /// <summary>
        /// Writes at most size characters into fileName, so the caller must give the StringBuilder
        /// at least that capacity.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetModuleFileName", SetLastError = true)]
        public static extern uint GetModuleFileName([In] IntPtr module, [Out] StringBuilder fileName, [In][MarshalAs(UnmanagedType.U4)] int size);

        /// <summary>
        /// Given GetCurrentProcess's pseudo-handle, this ends the calling process with exitCode.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "TerminateProcess", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool TerminateProcess(IntPtr process, int exitCode);

        [DllImport("kernel32.dll", EntryPoint = "GetCurrentProcess", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern IntPtr GetCurrentProcess();

        [DllImport("kernel32", EntryPoint = "GetFileSize", SetLastError = true)]
        private static extern uint GetFileSize(uint file, IntPtr fileSizeHigh);

        [DllImport("kernel32", EntryPoint = "ReadFile", SetLastError = true)]
        private static extern uint ReadFile(uint file, byte[] buffer, uint bytesToRead, ref uint bytesRead, IntPtr overlapped);

        [DllImport("kernel32", EntryPoint = "CreateFile", SetLastError = true)]
        private static extern uint CreateFile(string fileName, uint desiredAccess, uint shareMode, IntPtr securityAttributes, uint creationDisposition, uint flagsAndAttributes, IntPtr templateFile);

        /// <summary>
        /// Same native entry as CreateFile, but the handle comes back as IntPtr instead of uint.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CreateFile")]
        private static extern IntPtr CreateFileIntPtr(string fileName, uint desiredAccess, int shareMode, IntPtr securityAttributes, int creationDisposition, int flagsAndAttributes, IntPtr templateFile);

        [DllImport("kernel32.dll", EntryPoint = "WriteFile", SetLastError = true)]
        private static extern bool WriteFile(uint file, byte[] buffer, uint bytesToWrite, ref uint bytesWritten, IntPtr overlapped);

        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
        private static extern bool CloseHandle(uint handle);

        [DllImport("iphlpapi.dll", EntryPoint = "GetAdaptersInfo", CharSet = CharSet.Ansi)]
        internal static extern int GetAdaptersInfo(IntPtr adapterInfo, ref long bufferLength);

        /// <summary>
        /// NoInlining keeps this as a real call, so the comparison in GetLicense is made against a
        /// returned value, not against a constant folded in at that site.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int GetCheckValue()
        {
            return checkValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExecuteLicenseWork(object e, DoWorkEventArgs n)
        {
            // Element order must match the array built in GetLicense: license context, type,
            // instance, then the boxed allowExceptions flag.
            object[] array = (object[])n.Argument;
            LicenseContext lC = array[0] as LicenseContext;
            Type type = array[1] as Type;
            object context = array[2];
            // Unboxing throws if element 3 is missing or is not a bool.
            bool allowExceptions = (bool)array[3];
            bool lockTaken = false;
            object obj = default(object);
            try
            {
                // Passing lockTaken by ref lets the finally block release the lock only when Enter
                // actually acquired it.
                Monitor.Enter(obj = LockObject, ref lockTaken);
                // The result is stored in n.Result, where BackgroundWorker hands it to the
                // RunWorkerCompleted event.
                n.Result = ValidateLicense(lC, type, context, allowExceptions, false, false, false, "", "", null, false, false, false);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(obj);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLicenseWorkCompleted(object e, RunWorkerCompletedEventArgs n)
        {
            bool lockTaken = false;
            object key = default(object);
            try
            {
                Monitor.Enter(key = LockObject, ref lockTaken);
                // Does the same closing step the inline path in GetLicense performs after
                // ValidateLicense, but for a pass run in the background.
                LicenseRuntime.EndLicenseCheck();
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(key);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override System.ComponentModel.License GetLicense(LicenseContext lC, Type type, object context, bool allowExceptions)
        {
            // Raised before the re-entrancy check, so even a nested call marks a check as in
            // progress.
            LicenseRuntime.IsCheckingLicense = true;
            if (isLicensing)
            {
                // Nested call during a running check: it returns a placeholder at once, so
                // validation never recurses.
                return new ProtectedLicense(this, "");
            }
            isLicensing = true;
            bool flag = true;
            // A null context counts as runtime use; only an explicit design-time context blocks
            // the background path.
            if (lC != null && lC.UsageMode == LicenseUsageMode.Designtime)
            {
                flag = false;
            }
            // The background path is taken only when this comparison fails and the context is not
            // design-time; in every other case the code falls through to the inline validation
            // below.
            if (GetCheckValue() != checkValue)
            {
                if (flag)
                {
                    BackgroundWorker backgroundWorker = new BackgroundWorker();
                    backgroundWorker.DoWork += new DoWorkEventHandler(ExecuteLicenseWork);
                    backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnLicenseWorkCompleted);
                    // The worker returns immediately, so the caller gets a placeholder while
                    // ValidateLicense runs later on a thread-pool thread.
                    backgroundWorker.RunWorkerAsync(new object[4] { lC, type, context, allowExceptions });
                    return new ProtectedLicense(this, "");
                }
            }
            // Inline path: the same ValidateLicense call as the worker's, but made without taking
            // LockObject.
            System.ComponentModel.License result = ValidateLicense(lC, type, context, allowExceptions, false, false, false, "", "", null, false, false, false);
            // Cleared only after ValidateLicense returns; if it throws, the flag stays set and
            // later calls get placeholders.
            isLicensing = false;
            LicenseRuntime.EndLicenseCheck();
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InitializeLicensing()
        {
            if (!isInitialized)
            {
                isInitialized = true;
                bool lockTaken = false;
                object obj = default(object);
                try
                {
                    Monitor.Enter(obj = LockObject, ref lockTaken);
                    // No license context is passed, the boxed value true stands as the instance,
                    // and allowExceptions is true.
                    new ResourceLicenseProvider().ValidateLicense(null, Type.GetTypeFromHandle(MetadataResolver.GetTypeHandle(33554449)), true, true, false, false, false, "", "", null, false, false, false);
                    LicenseRuntime.EndLicenseCheck();
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(obj);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string FormatLicenseMessage(object assemblyFullName)
        {
            string subject = GetLicenseContextName(LicenseManager.CurrentContext);
            // Argument {0} is the context name, and argument {1} is the assembly simple name, then
            // a decoded separator, then assemblyFullName. The cast throws if assemblyFullName is
            // not a string, and a null value adds nothing to the result.
            return string.Format(CipherProvider.GetString(15246), subject, Type.GetTypeFromHandle(MetadataResolver.GetTypeHandle(33554442)).Assembly.GetName().Name + CipherProvider.GetString(15272) + (string)assemblyFullName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string FormatLicenseWarning(object hwnd)
        {
            string subject = GetLicenseContextName(LicenseManager.CurrentContext);
            // Built the same way as FormatLicenseMessage and shares its separator, but the format
            // string differs and hwnd is cast to string.
            return string.Format(CipherProvider.GetString(15278), subject, Type.GetTypeFromHandle(MetadataResolver.GetTypeHandle(33554442)).Assembly.GetName().Name + CipherProvider.GetString(15272) + (string)hwnd);
        }
    }
}

/*
 * Checks a stored license key against keys computed from the current context, and persists or
 * reloads an encrypted license record across several stores. ValidateLicense compares six
 * four-character groups of the stored key with up to three computed keys and one whole-key
 * fallback. It counts a mismatch only for groups whose context flag is set. The load methods scan
 * four registry hives, a file beside the owner assembly, letter-named folders in the documents
 * folder and on matching drives, and a common application-data file. Each keeps whichever decoded
 * record has the larger TIMxhfwMlN. SaveLicense writes the same encoded record to those stores and
 * swallows each failure, so one unreachable store doesn't stop the rest.
 */
using System;
using System.Text;
using System.Management;
using System.IO;
using System.Security;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;


namespace Licensing
{
    #region License code

    internal partial class KeyLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// Returns true when the stored key in DefaultStatus differs from an expected 29-character
        /// key in no more checked groups than tolerance allows. The six ref flags report plain
        /// equality of each group with the first computed key, whether or not that group's check is
        /// enabled. There is no try block here: a context that isn't a LicenseContext, or a
        /// DefaultStatus shorter than 29 characters, throws to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool ValidateLicense(int tolerance, object context, ref bool offlineMatch, ref bool cacheMatch, ref bool renewalMatch, ref bool signedMatch, ref bool hardwareMatch, ref bool demoMatch)
		{
            // Cleared before any early return, so a false result for a wrong-length key never
            // leaves true flags from a caller's earlier values.
            offlineMatch = false;
            cacheMatch = false;
            renewalMatch = false;
            signedMatch = false;
            hardwareMatch = false;
            demoMatch = false;

            // Groups sit at offsets 0, 5, 10, 15, 20 and 25, each four characters long, with one
            // character between them. That layout gives the required length of 6 × 4 + 5 = 29.
            string expectedKey = ComposeLicenseKey(((LicenseContext)context).IsOffline, ((LicenseContext)context).UseCache, ((LicenseContext)context).AllowRenewal, ((LicenseContext)context).IsSigned, ((LicenseContext)context).CheckHardware, ((LicenseContext)context).IsDemo, true);

            // A computed key of any other length fails validation at once, with every flag still
            // false.
            if (expectedKey.Length == 29)
            {
                // Counts only groups whose flag is enabled and whose text differs; it never
                // exceeds six.
                int mismatches = 0;

                // The hardware group counts as a mismatch only when CheckHardware is set, but
                // hardwareMatch below is set on equality alone.
                if (((LicenseContext)context).CheckHardware && ((string)((LicenseContext)context).DefaultStatus).Substring(0, 4) != expectedKey.Substring(0, 4))
                    mismatches++;
                if (((string)((LicenseContext)context).DefaultStatus).Substring(0, 4) == expectedKey.Substring(0, 4))
                    hardwareMatch = true;

                if (((LicenseContext)context).IsOffline && ((string)((LicenseContext)context).DefaultStatus).Substring(5, 4) != expectedKey.Substring(5, 4))
                    mismatches++;
                if (((string)((LicenseContext)context).DefaultStatus).Substring(5, 4) == expectedKey.Substring(5, 4))
                    offlineMatch = true;

                // The cache group is also accepted when U7IbM4S3DX returns true for the stored
                // group. In that case it adds no mismatch, and cacheMatch is set as well.
                if (((LicenseContext)context).UseCache && ((string)((LicenseContext)context).DefaultStatus).Substring(10, 4) != expectedKey.Substring(10, 4) && !U7IbM4S3DX(((string)((LicenseContext)context).DefaultStatus).Substring(10, 4)))
                    mismatches++;

                if (((string)((LicenseContext)context).DefaultStatus).Substring(10, 4) == expectedKey.Substring(10, 4))
                    cacheMatch = true;
                else if (U7IbM4S3DX(((string)((LicenseContext)context).DefaultStatus).Substring(10, 4)))
                    cacheMatch = true;

                if (((LicenseContext)context).AllowRenewal && ((string)((LicenseContext)context).DefaultStatus).Substring(15, 4) != expectedKey.Substring(15, 4))
                    mismatches++;
                if (((string)((LicenseContext)context).DefaultStatus).Substring(15, 4) == expectedKey.Substring(15, 4))
                    renewalMatch = true;

                // The signed group has the same extra acceptance as the cache group, through
                // xOsbFLtiIt.
                if (((LicenseContext)context).IsSigned && ((string)((LicenseContext)context).DefaultStatus).Substring(20, 4) != expectedKey.Substring(20, 4) && !xOsbFLtiIt(((string)((LicenseContext)context).DefaultStatus).Substring(20, 4)))
                    mismatches++;

                if (((string)((LicenseContext)context).DefaultStatus).Substring(20, 4) == expectedKey.Substring(20, 4))
                    signedMatch = true;
                else if (xOsbFLtiIt(((string)((LicenseContext)context).DefaultStatus).Substring(20, 4)))
                    signedMatch = true;

                if (((LicenseContext)context).IsDemo && ((string)((LicenseContext)context).DefaultStatus).Substring(25, 4) != expectedKey.Substring(25, 4))
                    mismatches++;
                if (((string)((LicenseContext)context).DefaultStatus).Substring(25, 4) == expectedKey.Substring(25, 4))
                    demoMatch = true;

                // A second key is tried only when TimeoutSeconds is below the mismatch count. For
                // example, TimeoutSeconds 1 with two mismatches gives 1 - 2 < 0, so lDmbPQc2ou is
                // used. The retry recounts mismatches but leaves the match flags from the first
                // key unchanged.
                if (((LicenseContext)context).TimeoutSeconds - mismatches < 0)
                {
                    expectedKey = lDmbPQc2ou(((LicenseContext)context).IsOffline, ((LicenseContext)context).UseCache, ((LicenseContext)context).AllowRenewal, ((LicenseContext)context).IsSigned, ((LicenseContext)context).CheckHardware, ((LicenseContext)context).IsDemo, true);

                    // If the second key isn't 29 characters long, mismatches keeps the count from
                    // the first key, and that count decides whether the next retry runs.
                    if (expectedKey.Length == 29)
                    {
                        // Unlike the first pass, this recount has no U7IbM4S3DX or xOsbFLtiIt
                        // acceptance, so a cache or signed group accepted earlier can count as a
                        // mismatch here.
                        mismatches = 0;

                        if (((LicenseContext)context).CheckHardware && ((string)((LicenseContext)context).DefaultStatus).Substring(0, 4) != expectedKey.Substring(0, 4))
                            mismatches++;
                        if (((LicenseContext)context).IsOffline && ((string)((LicenseContext)context).DefaultStatus).Substring(5, 4) != expectedKey.Substring(5, 4))
                            mismatches++;
                        if (((LicenseContext)context).UseCache && ((string)((LicenseContext)context).DefaultStatus).Substring(10, 4) != expectedKey.Substring(10, 4))
                            mismatches++;
                        if (((LicenseContext)context).AllowRenewal && ((string)((LicenseContext)context).DefaultStatus).Substring(15, 4) != expectedKey.Substring(15, 4))
                            mismatches++;
                        if (((LicenseContext)context).IsSigned && ((string)((LicenseContext)context).DefaultStatus).Substring(20, 4) != expectedKey.Substring(20, 4))
                            mismatches++;
                        if (((LicenseContext)context).IsDemo && ((string)((LicenseContext)context).DefaultStatus).Substring(25, 4) != expectedKey.Substring(25, 4))
                            mismatches++;
                    }

                    if (((LicenseContext)context).TimeoutSeconds - mismatches < 0)
                    {
                        // The third generator, EneE1IcwHu, is reached under the same
                        // TimeoutSeconds rule, with the same strict group comparison.
                        expectedKey = EneE1IcwHu(((LicenseContext)context).IsOffline, ((LicenseContext)context).UseCache, ((LicenseContext)context).AllowRenewal, ((LicenseContext)context).IsSigned, ((LicenseContext)context).CheckHardware, ((LicenseContext)context).IsDemo, true);

                        if (expectedKey.Length == 29)
                        {
                            mismatches = 0;

                            if (((LicenseContext)context).CheckHardware && ((string)((LicenseContext)context).DefaultStatus).Substring(0, 4) != expectedKey.Substring(0, 4))
                                mismatches++;
                            if (((LicenseContext)context).IsOffline && ((string)((LicenseContext)context).DefaultStatus).Substring(5, 4) != expectedKey.Substring(5, 4))
                                mismatches++;
                            if (((LicenseContext)context).UseCache && ((string)((LicenseContext)context).DefaultStatus).Substring(10, 4) != expectedKey.Substring(10, 4))
                                mismatches++;
                            if (((LicenseContext)context).AllowRenewal && ((string)((LicenseContext)context).DefaultStatus).Substring(15, 4) != expectedKey.Substring(15, 4))
                                mismatches++;
                            if (((LicenseContext)context).IsSigned && ((string)((LicenseContext)context).DefaultStatus).Substring(20, 4) != expectedKey.Substring(20, 4))
                                mismatches++;
                            if (((LicenseContext)context).IsDemo && ((string)((LicenseContext)context).DefaultStatus).Substring(25, 4) != expectedKey.Substring(25, 4))
                                mismatches++;
                        }

                        if (((LicenseContext)context).TimeoutSeconds - mismatches < 0)
                        {
                            // The last fallback compares the whole stored key with XaxEfXGjpA's
                            // result. Mismatches resets to zero only if the two are equal and that
                            // result isn't the fixed string from dtjPH5Socd(2010).
                            expectedKey = XaxEfXGjpA();

                            if ((string)((LicenseContext)context).DefaultStatus == expectedKey && expectedKey != ConfigurationSource.FeatureGate.dtjPH5Socd(2010))
                            {
                                mismatches = 0;
                            }
                        }
                    }
                }

                // Tolerance is checked against the count from the last key tried, not the best
                // one. With tolerance 1, one mismatch passes (1 - 1 = 0) and two fail.
                if (tolerance - mismatches < 0)
                    return false;
            }
            else
                return false;

            return true;
		}
        /// <summary>
        /// Reads registry records for the secondary vendor first, when asked, and then for LastKey,
        /// both into the same record. A later record replaces an earlier one only with a strictly
        /// larger TIMxhfwMlN, so on a tie the secondary vendor's record is kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		internal static void LoadLicense(ref LicenseRecord record, object registryPath, bool includeSecondary)
		{
            if (includeSecondary)
                LoadFromRegistry(ref record, registryPath, SecondaryVendorName);

            LoadFromRegistry(ref record, registryPath, LastKey);
		}
        /// <summary>
        /// Looks in four hives for a read-only subkey named after the vendor. It decodes that
        /// subkey's value with J9Dx9kXjnx, using the shared eMEsCAyptc key and EncryptionIv, and
        /// keeps the record with the larger TIMxhfwMlN. Any exception, such as denied access or a
        /// decode failure, skips only that hive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void LoadFromRegistry(ref LicenseRecord record, object registryPath, object vendorName)
        {
            Microsoft.Win32.RegistryKey hive;
            Microsoft.Win32.RegistryKey key;
            LicenseRecord candidate;

            // Hives are visited in the order CurrentUser, ClassesRoot, Users, LocalMachine. On
            // equal TIMxhfwMlN, the earliest hive's record stays.
            for (int hiveIndex = 0; hiveIndex < 4; hiveIndex++)
            {
                try
                {
                    // Both base paths are read on every pass, though only one is needed when
                    // registryPath is given.
                    string primaryPath = (string)RegistryLocations.JjosVN8d5N;
                    string alternatePath = (string)RegistryLocations.WY8s7kNjCk;
                    string subKeyName = (string)vendorName + ConfigurationSource.FeatureGate.dtjPH5Socd(2070);

                    switch (hiveIndex)
                    {
                        case 0:
                            hive = Microsoft.Win32.Registry.CurrentUser;
                            break;
                        case 1:
                            hive = Microsoft.Win32.Registry.ClassesRoot;
                            break;
                        case 2:
                            hive = Microsoft.Win32.Registry.Users;
                            break;
                        case 3:
                            hive = Microsoft.Win32.Registry.LocalMachine;
                            break;
                        default:
                            hive = Microsoft.Win32.Registry.CurrentUser;
                            break;
                    }

                    key = null;
                    // With no explicit path, the primary base is tried first and the alternate
                    // only if the primary subkey is missing. An explicit registryPath is used
                    // alone.
                    if (registryPath == null)
                    {
                        key = hive.OpenSubKey(primaryPath + subKeyName, false);
                        if (key == null)
                            key = hive.OpenSubKey(alternatePath + subKeyName, false);
                    }
                    else
                        key = hive.OpenSubKey((string)registryPath + subKeyName, false);
                    if (key != null)
                    {
                        candidate = new LicenseRecord();
                        candidate.J9Dx9kXjnx((string)key.GetValue(ConfigurationSource.FeatureGate.dtjPH5Socd(2076)), (byte[])eMEsCAyptc, (byte[])EncryptionIv);
                        // A null record simply takes the first candidate. Comparing the candidate
                        // with itself on the next line then changes nothing.
                        if (record == null)
                            record = candidate;
                        if (candidate.TIMxhfwMlN > record.TIMxhfwMlN)
                            record = candidate;
                    }
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Reads a record from a file beside the owner assembly, then from letter-named folders.
        /// The file name is LastKey unless fileName is a non-empty string. Each source can only
        /// replace the current record with one whose TIMxhfwMlN is strictly larger.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void LoadFromAssemblyAndDrives(ref LicenseRecord record, Type ownerType, object fileName)
        {
            string name = (string)LastKey;

            if (fileName != null && ((string)fileName).Length > 0)
                name = (string)fileName;

            try
            {
                // Proceeds only when uQ9PKIA5E1 yields a non-empty path to an existing file. The
                // record file is then looked up through UxJbCrKIc8 in that file's directory.
                if (ConfigurationSource.FeatureGate.uQ9PKIA5E1(ownerType.Assembly).ToString().Length > 0 && File.Exists(ConfigurationSource.FeatureGate.uQ9PKIA5E1(ownerType.Assembly).ToString()))
                {
                    LicenseRecord candidate = new LicenseRecord();
                    string content = UxJbCrKIc8(Path.GetDirectoryName(ConfigurationSource.FeatureGate.uQ9PKIA5E1(ownerType.Assembly).ToString()), name);

                    // An empty or null read leaves record untouched, so a missing file never
                    // replaces a record found elsewhere.
                    if (content != null && content.Length > 0)
                    {
                        candidate.J9Dx9kXjnx(content, (byte[])eMEsCAyptc, (byte[])EncryptionIv);

                        if (record == null)
                            record = candidate;
                        if (candidate.TIMxhfwMlN > record.TIMxhfwMlN)
                            record = candidate;
                    }
                }
            }
            catch
            {
            }

            try
            {
                // Derives the scan's start letter from the first UTF-8 byte of name. Bytes above
                // 0x1A keep only their low four bits, then 0x40 is added. For example, a name
                // starting with 'L' (0x4C) gives 0x0C + 0x40 = 0x4C, 'L', and one starting with
                // 'a' (0x61) gives 0x41, 'A'. An empty name throws here, and the outer catch skips
                // all folder scanning.
                int startLetter = (int)Encoding.UTF8.GetBytes(name)[0];

                // The mask has no effect on a byte already within 0 to 0xFF. The result always
                // lands between 0x40 and 0x5A.
                startLetter &= 0xFF;
                if (startLetter > 0x1a)
                    startLetter &= 0xF;

                startLetter += 0x40;

                // The user's documents folder is searched first. Then come drives that are ready,
                // whose format equals dtjPH5Socd(2082) and whose upper-cased DriveType name equals
                // dtjPH5Socd(2094). A drive that throws is skipped alone.
                SearchDriveForFolder(Environment.GetFolderPath(Environment.SpecialFolder.Personal), name, startLetter, ref record);

                DriveInfo[] drives = DriveInfo.GetDrives();

                foreach (DriveInfo drive in drives)
                {
                    try
                    {
                        if (drive.IsReady && drive.DriveFormat == ConfigurationSource.FeatureGate.dtjPH5Socd(2082) && drive.DriveType.ToString().ToUpper() == ConfigurationSource.FeatureGate.dtjPH5Socd(2094))
                            SearchDriveForFolder(drive.Name, name, startLetter, ref record);
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Tries up to 26 letters after startLetter, wrapping from Z to A. Each try lists
        /// subfolders of rootPath matching that letter plus the dtjPH5Socd(2108) suffix. At the
        /// first letter with any match, it reads only folders[0] and then stops, whether the read
        /// succeeds or not. An exception from GetDirectories ends the whole search through the
        /// outer catch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private static void SearchDriveForFolder(object rootPath, object fileName, int startLetter, ref LicenseRecord record)
		{
            try
            {
                byte letter = (byte)startLetter;

                for (int attempt = 0; attempt < 26; attempt++)
                {
                    // The letter is incremented before use, so startLetter itself is tried last.
                    // Starting at 0x4C, the order is M through Z, then A through L, which is 26
                    // letters in all.
                    letter++;
                    // Wrapping back to 0x41 keeps the byte within A to Z. A start of 0x40 gives A
                    // first and Z last.
                    if (letter > 0x5A)
                        letter = 0x41;

                    string[] folders;

                    folders = Directory.GetDirectories((string)rootPath, Encoding.ASCII.GetString(new byte[1] { letter }) + ConfigurationSource.FeatureGate.dtjPH5Socd(2108));
                    if (folders != null && folders.Length > 0)
                    {
                        try
                        {
                            LicenseRecord candidate = new LicenseRecord();
                            // folders[0] is whatever GetDirectories returns first. When several
                            // folders match, the others are never read.
                            string content = UxJbCrKIc8(folders[0], fileName);

                            if (content != null && content.Length > 0)
                            {
                                candidate.J9Dx9kXjnx(content, (byte[])eMEsCAyptc, (byte[])EncryptionIv);
                                if (record == null)
                                    record = candidate;
                                if (candidate.TIMxhfwMlN > record.TIMxhfwMlN)
                                    record = candidate;
                            }
                            break;
                        }
                        catch
                        {
                            break;
                        }
                    }
                }
            }
            catch
            {
            }
		}
        /// <summary>
        /// Loads only the common application-data files, LastKey first and then the secondary
        /// vendor if asked. Because replacement needs a strictly larger TIMxhfwMlN, a tie keeps the
        /// LastKey record, the reverse of LoadLicense.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		internal static void LoadAllLicenseSources(ref LicenseRecord record, object folder, bool includeSecondary)
		{
            LoadFromCommonFile(ref record, folder, LastKey);
			if (includeSecondary)
				LoadFromCommonFile(ref record, folder, SecondaryVendorName);
		}
        /// <summary>
        /// Decodes one file under CommonApplicationData into a candidate. The candidate replaces
        /// record only if record is null or the candidate's TIMxhfwMlN is larger. A missing file, a
        /// read error or a decode error leaves record as it was.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		internal static void LoadFromCommonFile(ref LicenseRecord record, object folder, object fileName)
		{
            try
            {
                // A null folder falls back to the default subfolder. The path is built by plain
                // concatenation, so the subfolder text must carry its own separators.
                string subFolder = (string)RegistryLocations.tr6sa5vXSk;

                if (folder != null)
                    subFolder = (string)folder;

                if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + subFolder + (string)fileName))
                {
                    LicenseRecord candidate = new LicenseRecord();
                    // The bytes from ylpbe2IAwD are read as UTF-16 (Encoding.Unicode), the same
                    // encoding SaveLicense uses when it writes this file.
                    candidate.J9Dx9kXjnx(Encoding.Unicode.GetString(ylpbe2IAwD(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + subFolder + (string)fileName)), (byte[])eMEsCAyptc, (byte[])EncryptionIv);

                    if (record == null)
                        record = candidate;
                    if (candidate.TIMxhfwMlN > record.TIMxhfwMlN)
                        record = candidate;
                }
            }
            catch
            {
            }
		}
        /// <summary>
        /// Encodes the record with io1xH3v01h and writes it to every store that the load methods
        /// read. Those stores are the registry under the secondary vendor (if asked) and under name
        /// in four hives, the file beside the owner assembly, the first matching letter folder in
        /// documents and on matching drives, and the common application-data file. Each store has
        /// its own catch, so later stores are still tried after any failure.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SaveLicense(ref LicenseRecord record, Type ownerType, bool includeSecondary, object fileName)
        {
            string name = (string)LastKey;

            if (fileName != null && ((string)fileName).Length > 0)
                name = (string)fileName;

            if (includeSecondary)
            {
                // Registry writes use only the primary base path, which is the one
                // LoadFromRegistry tries first when given no explicit path.
                for (int hiveIndex = 0; hiveIndex < 4; hiveIndex++)
                {
                    try
                    {
                        string basePath = (string)RegistryLocations.JjosVN8d5N;
                        string subKeyName = (string)SecondaryVendorName + ConfigurationSource.FeatureGate.dtjPH5Socd(2070);
                        Microsoft.Win32.RegistryKey hive;

                        switch (hiveIndex)
                        {
                            case 0:
                                hive = Microsoft.Win32.Registry.CurrentUser;
                                break;
                            case 1:
                                hive = Microsoft.Win32.Registry.ClassesRoot;
                                break;
                            case 2:
                                hive = Microsoft.Win32.Registry.Users;
                                break;
                            case 3:
                                hive = Microsoft.Win32.Registry.LocalMachine;
                                break;
                            default:
                                hive = Microsoft.Win32.Registry.CurrentUser;
                                break;
                        }

                        // Opens the subkey read-only to test whether it exists and creates it when
                        // missing. It then reopens it writable, so the value is always written
                        // through a writable handle. A hive that refuses the create or the write,
                        // often LocalMachine without rights, is skipped by the catch.
                        Microsoft.Win32.RegistryKey key = hive.OpenSubKey(basePath + subKeyName, false);

                        if (key == null)
                        {
                            switch (hiveIndex)
                            {
                                case 0:
                                    hive = Microsoft.Win32.Registry.CurrentUser;
                                    break;
                                case 1:
                                    hive = Microsoft.Win32.Registry.ClassesRoot;
                                    break;
                                case 2:
                                    hive = Microsoft.Win32.Registry.Users;
                                    break;
                                case 3:
                                    hive = Microsoft.Win32.Registry.LocalMachine;
                                    break;
                                default:
                                    hive = Microsoft.Win32.Registry.CurrentUser;
                                    break;
                            }

                            key = hive.CreateSubKey(basePath + subKeyName);
                        }

                        switch (hiveIndex)
                        {
                            case 0:
                                hive = Microsoft.Win32.Registry.CurrentUser;
                                break;
                            case 1:
                                hive = Microsoft.Win32.Registry.ClassesRoot;
                                break;
                            case 2:
                                hive = Microsoft.Win32.Registry.Users;
                                break;
                            case 3:
                                hive = Microsoft.Win32.Registry.LocalMachine;
                                break;
                            default:
                                hive = Microsoft.Win32.Registry.CurrentUser;
                                break;
                        }

                        key = hive.OpenSubKey(basePath + subKeyName, true);

                        if (key != null)
                        {
                            // Encoded with the same eMEsCAyptc key and EncryptionIv that the load
                            // methods pass to J9Dx9kXjnx, so a saved value decodes back to this
                            // record.
                            string encoded = (string)record.io1xH3v01h((byte[])eMEsCAyptc, (byte[])EncryptionIv);

                            // The value name, dtjPH5Socd(2076), is the one LoadFromRegistry reads.
                            key.SetValue(ConfigurationSource.FeatureGate.dtjPH5Socd(2076), encoded);
                            key.Close();
                        }
                    }
                    catch
                    {
                    }
                }
            }

            for (int index = 0; index < 4; index++)
            {
                try
                {
                    string rootPath = (string)RegistryLocations.JjosVN8d5N;
                    // This vendor key is built from name, which is LastKey or the caller's
                    // fileName, so a custom fileName also changes which registry subkey is
                    // written.
                    string vendorKey = name + ConfigurationSource.FeatureGate.dtjPH5Socd(2070);
                    Microsoft.Win32.RegistryKey rootHive;

                    switch (index)
                    {
                        case 0:
                            rootHive = Microsoft.Win32.Registry.CurrentUser;
                            break;
                        case 1:
                            rootHive = Microsoft.Win32.Registry.ClassesRoot;
                            break;
                        case 2:
                            rootHive = Microsoft.Win32.Registry.Users;
                            break;
                        case 3:
                            rootHive = Microsoft.Win32.Registry.LocalMachine;
                            break;
                        default:
                            rootHive = Microsoft.Win32.Registry.CurrentUser;
                            break;
                    }

                    Microsoft.Win32.RegistryKey vendorRegistryKey = rootHive.OpenSubKey(rootPath + vendorKey, false);

                    if (vendorRegistryKey == null)
                    {
                        switch (index)
                        {
                            case 0:
                                rootHive = Microsoft.Win32.Registry.CurrentUser;
                                break;
                            case 1:
                                rootHive = Microsoft.Win32.Registry.ClassesRoot;
                                break;
                            case 2:
                                rootHive = Microsoft.Win32.Registry.Users;
                                break;
                            case 3:
                                rootHive = Microsoft.Win32.Registry.LocalMachine;
                                break;
                            default:
                                rootHive = Microsoft.Win32.Registry.CurrentUser;
                                break;
                        }

                        vendorRegistryKey = rootHive.CreateSubKey(rootPath + vendorKey);
                    }

                    switch (index)
                    {
                        case 0:
                            rootHive = Microsoft.Win32.Registry.CurrentUser;
                            break;
                        case 1:
                            rootHive = Microsoft.Win32.Registry.ClassesRoot;
                            break;
                        case 2:
                            rootHive = Microsoft.Win32.Registry.Users;
                            break;
                        case 3:
                            rootHive = Microsoft.Win32.Registry.LocalMachine;
                            break;
                        default:
                            rootHive = Microsoft.Win32.Registry.CurrentUser;
                            break;
                    }

                    vendorRegistryKey = rootHive.OpenSubKey(rootPath + vendorKey, true);

                    if (vendorRegistryKey != null)
                    {
                        string vendorValue = (string)record.io1xH3v01h((byte[])eMEsCAyptc, (byte[])EncryptionIv);

                        vendorRegistryKey.SetValue(ConfigurationSource.FeatureGate.dtjPH5Socd(2076), vendorValue);
                        vendorRegistryKey.Close();
                    }
                }
                catch
                {
                }
            }

            try
            {
                if (ConfigurationSource.FeatureGate.uQ9PKIA5E1(ownerType.Assembly).ToString().Length > 0 && File.Exists(ConfigurationSource.FeatureGate.uQ9PKIA5E1(ownerType.Assembly).ToString()))
                {
                    // Written through j0xbUeo37U into the same directory that
                    // LoadFromAssemblyAndDrives reads with UxJbCrKIc8, and only when that assembly
                    // path is an existing file.
                    j0xbUeo37U(Path.GetDirectoryName(ConfigurationSource.FeatureGate.uQ9PKIA5E1(ownerType.Assembly).ToString()), name, record.io1xH3v01h((byte[])eMEsCAyptc, (byte[])EncryptionIv));
                }
            }
            catch
            {
            }

            try
            {
                // Same start-letter derivation as in LoadFromAssemblyAndDrives, so the save and
                // load scans try letters in the same order.
                int startLetter = (int)Encoding.UTF8.GetBytes(name)[0];

                startLetter &= 0xFF;
                if (startLetter > 0x1a)
                    startLetter &= 0xF;

                startLetter += 0x40;

                // Encoded once here and reused for the documents folder and every matching drive.
                string content = (string)record.io1xH3v01h((byte[])eMEsCAyptc, (byte[])EncryptionIv);
                // SaveToDriveFolder writes only into folders that already exist and creates none,
                // so a drive with no matching folder gets no copy.
                SaveToDriveFolder(Environment.GetFolderPath(Environment.SpecialFolder.Personal), name, content, startLetter);

                DriveInfo[] drives = DriveInfo.GetDrives();

                foreach (DriveInfo drive in drives)
                {
                    try
                    {
                        if (drive.IsReady && drive.DriveFormat == ConfigurationSource.FeatureGate.dtjPH5Socd(2082) && drive.DriveType.ToString().ToUpper() == ConfigurationSource.FeatureGate.dtjPH5Socd(2094))
                            SaveToDriveFolder(drive.Name, name, content, startLetter);
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }

            try
            {
                // Always uses the default subfolder. A load through LoadFromCommonFile with a
                // different folder won't see this file. FileMode.Create replaces any existing
                // file, and a missing directory throws, which the catch absorbs.
                FileStream stream = new FileStream(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + (string)RegistryLocations.tr6sa5vXSk + name, FileMode.Create, FileAccess.ReadWrite);
                // Encoding.Unicode matches the UTF-16 decoding in LoadFromCommonFile.
                byte[] bytes = Encoding.Unicode.GetBytes((string)record.io1xH3v01h((byte[])eMEsCAyptc, (byte[])EncryptionIv));
                stream.Write(bytes, 0, bytes.Length);
                stream.Close();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Scans letters in the same wrapped order as SearchDriveForFolder and writes content into
        /// the first matching folder of a letter. If that write throws, it moves on to the next
        /// letter, unlike the search, which stops at the first letter with any match. An exception
        /// from GetDirectories ends the scan through the outer catch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private static void SaveToDriveFolder(object rootPath, object fileName, object content, int startLetter)
		{
            try
            {
                byte letter = (byte)startLetter;

                for (int attempt = 0; attempt < 26; attempt++)
                {
                    letter++;
                    if (letter > 0x5A)
                        letter = 0x41;

                    string[] folders;

                    // The folder pattern is the letter plus the same dtjPH5Socd(2108) suffix the
                    // search uses, so a later search finds the folder written here.
                    folders = Directory.GetDirectories((string)rootPath, Encoding.ASCII.GetString(new byte[1] { letter }) + ConfigurationSource.FeatureGate.dtjPH5Socd(2108));
                    if (folders != null && folders.Length > 0)
                    {
                        try
                        {
                            j0xbUeo37U(folders[0], fileName, content);
                            break;
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }
		}
    }

    #endregion
}

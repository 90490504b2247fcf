/*
 * Wraps a key license provider whose flag order differs from this class's: BuildStatus turns six
 * flags into a status string, and ReadFlags reads six flags back. Both reorder the second to
 * fourth values the same way, so the two methods stay consistent with each other.
 */
namespace Synchronization
{
    internal class FlagProcessor
    {
        public static string BuildStatus(bool first, bool second, bool third, bool fourth, bool fifth, bool sixth)
        {
            lock (Licensing.KeyLicenseProvider.LockObject)
            {
                // Prepare runs inside the same lock as GetStatus, so no other caller using
                // LockObject can run between the two calls.
                Licensing.KeyLicenseProvider.Prepare(false);
                // The provider takes the second flag in fourth place, and the third and fourth
                // flags in second and third place.
                return Licensing.KeyLicenseProvider.GetStatus(first, third, fourth, second, fifth, sixth);
            }
        }

        public static void ReadFlags(object defaultStatus, out bool first, out bool second, out bool third,
            out bool fourth, out bool fifth, out bool sixth)
        {
            // When gate 88 is enabled, every output is false and the provider is never called.
            if (ConfigurationSource.FeatureGate.IsEnabled(88))
            {
                first = false;
                second = false;
                third = false;
                fourth = false;
                fifth = false;
                sixth = false;
                return;
            }

            var context = new Licensing.KeyLicenseProvider.LicenseContext();
            context.CheckHardware = true;
            context.IsOffline = true;
            context.UseCache = true;
            context.AllowRenewal = true;
            context.IsSigned = true;
            context.IsDemo = true;
            context.DefaultStatus = defaultStatus;

            bool flag1 = false;
            bool flag2 = false;
            bool flag3 = false;
            bool flag4 = false;
            bool flag5 = false;
            bool flag6 = false;

            Licensing.KeyLicenseProvider.ReadFlags(0, context, ref flag1, ref flag2, ref flag3, ref flag4, ref flag5, ref flag6);

            first = flag1;
            // This undoes the order used in BuildStatus: provider slot 4 becomes second, and slots
            // 2 and 3 become third and fourth.
            second = flag4;
            third = flag2;
            fourth = flag3;
            fifth = flag5;
            sixth = flag6;
        }
    }
}

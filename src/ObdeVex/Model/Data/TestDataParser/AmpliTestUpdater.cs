/*
 * Writes a test date into a raw test record by trying each date updater in array order until one
 * succeeds.
 */
using System;

namespace ObdeVex.Model.Data.TestDataParser
{
    public interface IAmpliTestDateUpdater
    {
        bool TryUpdateDate(ref byte[] testRecordData, DateTime testDate);
    }

    public class AmpliTestUpdater
    {
        private readonly IAmpliTestDateUpdater[] dateUpdaters;

        public AmpliTestUpdater(IAmpliTestDateUpdater[] dateUpdaters)
        {
            this.dateUpdaters = dateUpdaters;
        }

        public bool TrySetTestDate(ref byte[] testRecordData, DateTime testDate)
        {
            foreach (IAmpliTestDateUpdater reader in dateUpdaters)
            {
                // Stops at the first success; ref lets an updater swap in a new array.
                if (reader.TryUpdateDate(ref testRecordData, testDate))
                    return true;
            }
            // Also returned for an empty updater array.
            return false;
        }
    }
}

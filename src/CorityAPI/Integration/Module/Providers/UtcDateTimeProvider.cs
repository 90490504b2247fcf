/*
 * Holds one settable timestamp. It returns default(DateTime) until SetUtcDateTime is called, and
 * it never reads the clock itself.
 */
using System;

namespace CorityAPI.Integration.Module.Providers
{
    public class UtcDateTimeProvider
    {
        private DateTime utcDateTime;

        public DateTime GetUtcDateTime() => utcDateTime;

        public void SetUtcDateTime(DateTime utcDateTime)
        {
            this.utcDateTime = utcDateTime;
        }
    }
}

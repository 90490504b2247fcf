/*
 * Wraps the stored date format: reads and saves it through the configuration service, and offers a
 * variant adjusted for .NET format strings.
 */
using CorityAPI.Integration.Module.Configuration;

namespace CorityAPI.Integration.Module.Providers
{
    public class DateFormatProvider
    {
        private CorityConfigurationService corityConfigurationService;

        public DateFormatProvider(CorityConfigurationService corityConfigurationService)
        {
            this.corityConfigurationService = corityConfigurationService;
        }

        public string DateFormat
        {
            get { return corityConfigurationService.DateFormat; }

            set
            {
                corityConfigurationService.SaveDateFormat(value);
            }
        }

        public string DotNetStyleDateFormat
        {
            // Every lowercase m becomes M, so "dd/mm/yyyy" yields "dd/MM/yyyy", the .NET month
            // pattern.
            get { return corityConfigurationService.DateFormat.Replace("m", "M"); }
        }
    }
}

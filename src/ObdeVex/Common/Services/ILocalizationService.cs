/*
 * Lists the available cultures and gets or sets the current culture through a method pair.
 */
using System.Collections.Generic;
using System.Globalization;

namespace ObdeVex.Common.Services
{
    public interface ILocalizationService
    {
        IEnumerable<CultureInfo> AvailableLocalizations { get; }

        CultureInfo GetCurrentCultureInfo();

        void SetCurrentCultureInfo(CultureInfo value);
    }
}

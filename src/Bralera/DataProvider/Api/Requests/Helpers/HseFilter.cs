/*
 * Holds HSE filter input: the requested values parsed from one separated string, plus a flag that
 * says whether to skip the default value.
 */
using System.Collections.Generic;
using System.Linq;

namespace Bralera.DataProvider.Api.Requests.Helpers
{
    public class HseFilter
    {
        public IEnumerable<string>? RequestedValues { get; set; }

        public void SetRequestedValues(string valuesConcatenated, char separator)
        {
            // Null or empty input gives an empty sequence; otherwise empty pieces are kept, so
            // "a,,b" with ',' gives "a", "", "b".
            RequestedValues = string.IsNullOrEmpty(valuesConcatenated)
                ? Enumerable.Empty<string>()
                : RequestedValues = valuesConcatenated.Split(separator);
        }

        public bool SkipDefaultValue { get; set; }

        public bool IncludeDefaultValue => !SkipDefaultValue;

        public void Clear()
        {
            RequestedValues = Enumerable.Empty<string>();
            SkipDefaultValue = false;
        }

        public bool NoRequestedValue => !AnyRequestedValue;
        
        public bool AnyRequestedValue => RequestedValues?.Any() ?? false;
    }
}

/*
 * Collects custom attribute filter input: for each attribute name, the requested values, plus a
 * set of attribute names whose default values should be skipped. While SetRequestedValues is the
 * only writer, it keeps one entry per name, replacing or removing that entry as the input text
 * changes. The read-only flags summarise both collections for callers that build a query from
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralera.DataProvider.Api.Requests.Helpers
{
    public class CustomAttributeFilter
    {
        public List<(string CustomAttributeName, IEnumerable<string> RequestedFilterValues)> CustomAttributeFilterRequestedValues { get; set; } = new();

        public HashSet<string> SkipDefaultCustomAttributeValueNames { get; set; } = new();

        public bool AnyRequestedCustomAttributeValue => CustomAttributeFilterRequestedValues.Any(item => item.RequestedFilterValues.Any(value => !string.IsNullOrEmpty(value)));

        public bool AnyRequestedSkipDefaultCustomAttributeValue => SkipDefaultCustomAttributeValueNames.Any();

        public bool NoneRequestedSkipDefaultCustomAttributeValue => !AnyRequestedSkipDefaultCustomAttributeValue;

        public bool NoRequestedValue => !AnyRequestedCustomAttributeValue;

        public void Clear()
        {
            CustomAttributeFilterRequestedValues.Clear();
            SkipDefaultCustomAttributeValueNames.Clear();
        }

        public void SetRequestedValues(string customAttributeName, string filterValue)
        {
            var index = CustomAttributeFilterRequestedValues.FindIndex(x => x.CustomAttributeName == customAttributeName);
            // Splits on each character of Environment.NewLine separately, so on Windows "a\r\nb"
            // gives "a", "", "b", and dropping the empty piece leaves "a" and "b". A null
            // filterValue throws here. The Where is deferred, so the stored sequence filters the
            // split array again on each enumeration.
            var tokens = filterValue.Split(Environment.NewLine.ToCharArray()).Where(item => !string.IsNullOrEmpty(item));
            var hasToken = tokens is not null && tokens.Any();

            if (index != -1)
            {
                // Clearing the text of an attribute that already has an entry removes the entry
                // instead of storing an empty list.
                if (hasToken == false)
                {
                    CustomAttributeFilterRequestedValues.RemoveAt(index);

                    return;
                }

                CustomAttributeFilterRequestedValues[index] = (customAttributeName, tokens!);

                return;
            }

            if (hasToken)
            {
                CustomAttributeFilterRequestedValues.Add((customAttributeName, tokens!));
            }
        }

        public void SetSkipDefaultPropertyAttributeValueList(string columnName, bool skipDefaultPropertyValue)
        {
            if (skipDefaultPropertyValue)
            {
                SkipDefaultCustomAttributeValueNames.Add(columnName);

                return;
            }

            SkipDefaultCustomAttributeValueNames.Remove(columnName);
        }
    }
}

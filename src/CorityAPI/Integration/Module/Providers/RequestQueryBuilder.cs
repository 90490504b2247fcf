/*
 * Collects filter pairs and field names through chained calls and renders them as a query-string
 * suffix, then clears itself so the same instance can be reused for the next request.
 */
using System.Collections.Generic;
using System.Linq;

namespace CorityAPI.Integration.Module.Providers
{
    public class RequestQueryBuilder
    {
        private List<string> fields = new List<string>();
        private List<KeyValuePair<string, string>> filters = new List<KeyValuePair<string, string>>();

        public RequestQueryBuilder()
        {
        }

        public string Build()
        {
            // With nothing added the result is an empty string, not "/?".
            if (filters.Count == 0 && fields.Count == 0)
            {
                return string.Empty;
            }

            var result = "/?";
            var options = new List<string>();

            if (filters.Count != 0)
            {
                var filter = "Filters=";
                filter += string.Join(",", filters.Select(x => x.Key + ":" + x.Value).ToArray());
                options.Add(filter);
            }

            if (fields.Count != 0)
            {
                var field = "Fields=";
                field += string.Join(",", fields.ToArray());
                options.Add(field);
            }

            // Example: filters firstName=Ann and id=7 plus the field name give
            // "/?Filters=firstName:Ann,id:7&Fields=name".
            var requestQuery = result + string.Join("&", options);

            Reset();

            return requestQuery;
        }

        public RequestQueryBuilder Reset()
        {
            filters.Clear();
            fields.Clear();
            return this;
        }

        /// <summary>
        /// Blank or whitespace names are ignored.
        /// </summary>
        public RequestQueryBuilder WithField(string fieldName)
        {
            if (!string.IsNullOrWhiteSpace(fieldName))
            {
                fields.Add(fieldName);
            }
            return this;
        }

        public RequestQueryBuilder WithFilter(string filterKey, string filterValue)
        {
            // Only the value is checked; a blank value drops the filter, so callers can pass unset
            // form fields without checking them first.
            if (!string.IsNullOrWhiteSpace(filterValue))
            {
                filters.Add(new KeyValuePair<string, string>(filterKey, filterValue));
            }
            return this;
        }
    }
}

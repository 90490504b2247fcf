// Stand-in for Prism's NavigationParameters (the Prism library is not served here), written from its callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Prism.Regions
{
    /// <summary>
    /// Named values passed to a navigation target. <see cref="ToString"/> gives them as a query
    /// string (<c>?Submodule=Tone</c>), so they can be appended to a view name, and navigation reads
    /// them back from the query string.
    /// </summary>
    public class NavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly List<KeyValuePair<string, object>> entries = new List<KeyValuePair<string, object>>();

        public NavigationParameters()
        {
        }

        /// <summary>Reads a query string, with or without its leading '?'.</summary>
        internal NavigationParameters(string query)
        {
            if (string.IsNullOrEmpty(query))
            {
                return;
            }
            foreach (string pair in query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                string key = equals < 0 ? pair : pair.Substring(0, equals);
                string value = equals < 0 ? string.Empty : pair.Substring(equals + 1);
                Add(Uri.UnescapeDataString(key), Uri.UnescapeDataString(value));
            }
        }

        /// <summary>The first value of the key; null when the key is absent.</summary>
        public object this[string key]
        {
            get
            {
                foreach (var entry in entries)
                {
                    if (string.Equals(entry.Key, key, StringComparison.Ordinal))
                    {
                        return entry.Value;
                    }
                }
                return null;
            }
        }

        public void Add(string key, object value)
        {
            entries.Add(new KeyValuePair<string, object>(key, value));
        }

        public bool ContainsKey(string key)
        {
            return entries.Any(e => string.Equals(e.Key, key, StringComparison.Ordinal));
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return entries.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>The query string, e.g. <c>?Submodule=Tone</c>; empty when there are no parameters.</summary>
        public override string ToString()
        {
            if (entries.Count == 0)
            {
                return string.Empty;
            }
            var query = new StringBuilder("?");
            for (int i = 0; i < entries.Count; i++)
            {
                if (i > 0)
                {
                    query.Append('&');
                }
                query.Append(Uri.EscapeDataString(entries[i].Key));
                query.Append('=');
                query.Append(Uri.EscapeDataString(entries[i].Value?.ToString() ?? string.Empty));
            }
            return query.ToString();
        }
    }
}

/*
 * Keeps a string-to-string map. SetValue inserts a new key or overwrites an existing one, and
 * GetValue returns the stored value, or an empty string for unknown keys.
 */
using System.Collections.Generic;

namespace Bralera.Common.Controls.SuggestionTextBox
{
    public class SuggestionsAggregator
    {
        private readonly Dictionary<string, string> suggestions = new Dictionary<string, string>();

        public string GetValue(string key)
        {
            // A null key makes Dictionary throw ArgumentNullException here.
            if (suggestions.ContainsKey(key))
            {
                return suggestions[key];
            }

            return string.Empty;
        }

        public void SetValue(string key, string value) 
        {
            if (suggestions.ContainsKey(key))
            {
                suggestions[key] = value;
                return;
            }
            
            suggestions.Add(key, value);
        }
    }
}

/*
 * Parses a URI's path into ordered key/value pairs that are read as named arguments. The path
 * segments alternate between key and value, and a trailing key with no value gets an empty string.
 * The pairs are parsed once in the constructor and then only read, so every lookup scans the same
 * list in path order. Keys are compared with ordinal, case-sensitive string equality, and
 * duplicate keys are kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralera.Common.Services
{
    public interface INamedApplicationArgumentsService
    {
        /// <summary>
        /// Gets all the key-value pairs in the argument
        /// </summary>
        IEnumerable<KeyValuePair<string, string>> KeyValuePairs { get; }

        /// <summary>
        /// Gets the first value associated with the key.
        /// Returns null if there is no value.
        /// </summary>
        string GetFirstValue(string key);

        /// <summary>
        /// Gets all the key in the argument.
        /// </summary>
        IEnumerable<string> GetKeys();

        /// <summary>
        /// Gets the value(s) associated with the key.
        /// </summary>
        IEnumerable<string> GetValues(string key);
    }

    public class UriSchemaNamedAppArgumentsService : INamedApplicationArgumentsService
    {
        private readonly IEnumerable<KeyValuePair<string, string>> keyValuePairs;
        
        private readonly char[] separator = { '/' };

        public UriSchemaNamedAppArgumentsService(string uri)
        {
            keyValuePairs = UrlParse(uri);
        }

        public IEnumerable<KeyValuePair<string, string>> KeyValuePairs => keyValuePairs;

        public string GetFirstValue(string key)
        {
            // A missing key gives the default pair, whose Value is null.
            return keyValuePairs.FirstOrDefault(x => x.Key == key).Value;
        }

        public IEnumerable<string> GetKeys()
        {
            return keyValuePairs.Select(s => s.Key);
        }

        public IEnumerable<string> GetValues(string key)
        {
            return keyValuePairs.Where(x => x.Key == key).Select(x => x.Value);
        }

        public bool TryGetFirstValue(string key, out string value)
        {
            value = null;
            var result = keyValuePairs.FirstOrDefault(kvp => kvp.Key == key);
            // Parsed pairs always have non-null strings, so only a missing key matches the default
            // pair, whose key and value are both null.
            bool hasKvp = !result.Equals(default(KeyValuePair<string, string>));
            if (hasKvp)
            {
                value = result.Value;
            }
            return hasKvp;
        }

        private IEnumerable<KeyValuePair<string, string>> UrlParse(string url)
        {
            if (string.IsNullOrEmpty(url))
                return new List<KeyValuePair<string, string>>();

            // A relative or malformed string makes the Uri constructor throw; the host and the
            // query string are not part of AbsolutePath.
            Uri myUri = new Uri(url);
            string[] toks = myUri.AbsolutePath.Split(separator, StringSplitOptions.RemoveEmptyEntries);
            List<KeyValuePair<string, string>> retList = new List<KeyValuePair<string, string>>();

            for (int i = 0; i < toks.Length; ++i)
            {
                toks[i] = Uri.UnescapeDataString(toks[i]);
            }

            int cnt;
            for (cnt = 1; cnt < toks.Length; cnt += 2)
            {
                retList.Add(new KeyValuePair<string, string>(toks[cnt - 1], toks[cnt]));
            }

            // With three tokens, the loop stops at cnt = 3 after adding (name, a b), so this adds
            // (flag, "") from toks[2]; a single token gives (token, "").
            if (toks.Length % 2 != 0)
            {
                retList.Add(new KeyValuePair<string, string>(toks[cnt - 1], string.Empty));
            }

            return retList;
        }
    }
}

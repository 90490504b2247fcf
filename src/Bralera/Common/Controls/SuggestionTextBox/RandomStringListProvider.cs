/*
 * Serves suggestions from an in-memory list of ten random five-letter words, built once in the
 * constructor. Every operation first waits one second with Task.Delay before touching the list.
 * Queries return up to ten stored words that start with the query text. Adds skip items already
 * present, and removes do nothing for absent items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Bralera.Common.Controls.SuggestionTextBox
{
    public class RandomStringListProvider : ISuggestionDataProvider
    {
        private const int delayTime = 1000;

        private List<string> databaseFake;

        public RandomStringListProvider()
        {
            this.databaseFake = FakeDatabase();
        }

        public async Task AddNewItemAsync(string item)
        {
            await Task.Delay(RandomStringListProvider.delayTime);
            if (!this.databaseFake.Contains(item))
            {
                this.databaseFake.Add(item);
            }
        }

        public async Task<List<string>> GetDataAsync(string query)
        {
            await Task.Delay(RandomStringListProvider.delayTime);
            // StartsWith here is case-sensitive, so a query of "A" can match but "a" cannot,
            // because every generated word begins with an uppercase letter. An empty query matches
            // every word, and Take(10) then returns at most ten of them.
            return this.databaseFake.Where(s => s.StartsWith(query)).Take(10).ToList();
        }

        public async Task RemoveItemAsync(string item)
        {
            await Task.Delay(RandomStringListProvider.delayTime);
            if (this.databaseFake.Contains(item))
            {
                this.databaseFake.Remove(item);
            }
        }

        private List<string> FakeDatabase()
        {
            // The seed is the current millisecond, 0 to 999, so at most 1000 distinct starting
            // lists can occur.
            var random = new Random(DateTime.Now.Millisecond);
            var randomWords = new List<string>();

            for (var i = 0; i < 10; i++)
            {
                // Random.Next excludes its upper bound, so 65..90 gives 'A'..'Z' and 97..122 gives
                // 'a'..'z': one capital followed by four lowercase letters.
                var chars = new char[]
                {
                (char)random.Next(65, 91),
                (char)random.Next(97, 123),
                (char)random.Next(97, 123),
                (char)random.Next(97, 123),
                (char)random.Next(97, 123)
                };
                var randomWord = new string(chars);

                randomWords.Add(randomWord);
            }

            return randomWords;
        }
    }
}

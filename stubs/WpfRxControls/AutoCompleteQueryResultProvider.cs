// Stand-in for WpfRxControls (not served here), written from its callers: turns a query into
// suggestion lists.
using System;
using System.Collections.Generic;

namespace WpfRxControls
{
    public class AutoCompleteQueryResultProvider
    {
        private readonly Func<AutoCompleteQuery, IObservable<IEnumerable<IAutoCompleteQueryResult>>> queryResultFunction;

        public AutoCompleteQueryResultProvider(Func<AutoCompleteQuery, IObservable<IEnumerable<IAutoCompleteQueryResult>>> queryResultFunction)
        {
            this.queryResultFunction = queryResultFunction ?? throw new ArgumentNullException(nameof(queryResultFunction));
        }

        public IObservable<IEnumerable<IAutoCompleteQueryResult>> GetResults(AutoCompleteQuery query)
        {
            return queryResultFunction(query);
        }
    }
}

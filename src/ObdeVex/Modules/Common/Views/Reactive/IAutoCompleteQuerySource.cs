/*
 * Autocomplete source contract: a display title, and a function turning each query into an
 * observable of result sequences.
 */
using System;
using System.Collections.Generic;
using WpfRxControls;

namespace ObdeVex.Modules.Common.Views.Reactive
{
    public interface IAutoCompleteQuerySource
    {
        string Title { get; }

        Func<AutoCompleteQuery, IObservable<IEnumerable<IAutoCompleteQueryResult>>> QueryResultFunction { get; }
    }
}

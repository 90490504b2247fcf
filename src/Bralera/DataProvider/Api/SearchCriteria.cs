/*
 * Base search input: a filter expression over T and a flag for whether deleted entities are
 * included.
 */
using System;
using System.Linq.Expressions;

namespace Bralera.DataProvider.Api
{
    public class SearchCriteria<T>
    {
        public Expression<Func<T, bool>> Predicate { get; set; }

        public bool IncludeDeletedEntities { get; set; }
    }
}

// Stand-in for Prism's IViewsCollection (the Prism library is not served here), written from its callers.
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Prism.Regions
{
    public interface IViewsCollection : IEnumerable<object>, INotifyCollectionChanged
    {
        bool Contains(object value);
    }
}

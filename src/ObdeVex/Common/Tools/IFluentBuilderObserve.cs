/*
 * A fluent step that wraps an ObservableCollection of change-notifying items. The flag is false
 * when omitted.
 */
using System.ComponentModel;

namespace ObdeVex.Common.Tools
{
     public interface IFluentBuilderObserve<T> where T : INotifyPropertyChanged
     {
          ObservableCollectionSimplifiedWrapper<T> Observe(System.Collections.ObjectModel.ObservableCollection<T> target, bool raiseOnAddForExistingElements = default);
     }
}

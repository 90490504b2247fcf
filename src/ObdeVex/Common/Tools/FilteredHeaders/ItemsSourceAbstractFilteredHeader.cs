/*
 * A filter header over a set of string keys, each held as a FilteredHeaderItem whose Value marks
 * it as checked. The constructor builds the items through SetAllItems and copies them once into
 * Items for binding. A PropertyChanged event from any item refreshes Description and
 * AnyItemSelected. FilteredValue joins the checked keys with newlines, and raises
 * FilteredValueChanged when a read finds a result different from the last read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using ObdeVex.I18nResources.Properties;

namespace ObdeVex.Common.Tools.FilteredHeaders
{
     public abstract class ItemsSourceAbstractFilteredHeader : FilteredHeader
     {
          public ItemsSourceAbstractFilteredHeader(string header, ObservableCollection<string> items) : base(header)
          {
               SetAllItems(items);
               foreach (FilteredHeaderItem item in AllItems)
               {
                    Items.Add(item);
               }

               UpdateDescription();

          }

          public IEnumerable<FilteredHeaderItem> AllItems { get; private set; } = Enumerable.Empty<FilteredHeaderItem>();

          public ObservableCollection<FilteredHeaderItem> Items { get; } = new ObservableCollection<FilteredHeaderItem>();

          public bool AnyItemSelected
          {
               get => anyItemSelected;
               set => SetProperty(ref anyItemSelected, value);
          }

          public string Description
          {
               get => description;
               set => SetProperty(ref description, value);
          }

          public override object FilteredValue
          {
               get
               {
                    // The value is recomputed on every read, in AllItems order. The event fires
                    // here, inside a get, so nothing is raised until something reads the value.
                    string currentValue = GetFilteredValueFromStrings(
                         AllItems.Where(item => item.Value).Select(item => item.Key));

                    // previousValue starts empty, so a first read with nothing checked raises no
                    // event.
                    if (previousValue != currentValue)
                    {
                         FilteredValueChanged?.Invoke(this, EventArgs.Empty);
                         previousValue = currentValue;
                    }

                    return currentValue;
               }
               set
               {
                    // Only an empty or whitespace string clears the checks. Any other value,
                    // including null, is ignored.
                    if (value is string modelValue && string.IsNullOrWhiteSpace(modelValue))
                    {
                         foreach (FilteredHeaderItem item in AllItems.Where(item => item != null))
                         {
                              item.Value = false;
                         }
                    }
               }
          }

          public event EventHandler FilteredValueChanged;

          public static string GetFilteredValueFromStrings(IEnumerable<string> values)
          {
               return string.Join(Environment.NewLine, values);
          }

          /// <summary>
          /// Rebuilds AllItems for a new key list. Items whose key is still present are kept as the
          /// same objects, the others lose their handler, and each new key gets an item with a
          /// handler. Except yields distinct keys, so a key listed twice gives one item. Example:
          /// old keys A (checked) and B with new keys A and C leave A checked, drop B and add C,
          /// and Description is set from a count of 1.
          /// </summary>
          protected void SetAllItems(IEnumerable<string> newItemsKeys)
          {
               // This is taken from the old AllItems before the reassignment, and it is only
               // enumerated in the loop below.
               IEnumerable<string> checkedItemsKeys = AllItems.Where(item => item.Value).Select(item => item.Key);

               IEnumerable<FilteredHeaderItem> remainingItems = AllItems.Where(item =>
               {
                    if (!newItemsKeys.Contains(item.Key))
                    {
                         item.PropertyChanged -= FilteredHeaderItem_PropertyChanged;
                         return false;
                    }

                    return true;
               });

               IEnumerable<FilteredHeaderItem> addedItems = newItemsKeys.Except(remainingItems.Select(item => item.Key)).Select(itemKey =>
               {
                    FilteredHeaderItem item = new FilteredHeaderItem(itemKey, false, true);
                    item.PropertyChanged += FilteredHeaderItem_PropertyChanged;
                    return item;
               });

               // ToArray forces the deferred queries, and that is when the handlers of dropped
               // items are removed.
               AllItems = remainingItems.Union(addedItems).ToArray();

               foreach (string checkedItemKey in checkedItemsKeys)
               {
                    FilteredHeaderItem checkedItem = AllItems.FirstOrDefault(item => item.Key == checkedItemKey);
                    if (checkedItem != null)
                    {
                         checkedItem.Value = true;
                    }
               }

               UpdateDescription();
          }

          private void FilteredHeaderItem_PropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
          {
               UpdateDescription();
          }

          /// <summary>
          /// An empty set shows Resources.No_data. Otherwise two checked items give
          /// string.Format(Resources.Items, 2), and none gives an empty string.
          /// </summary>
          private void UpdateDescription()
          {
               if (!AllItems.Any())
               {
                    Description = Resources.No_data;
                    AnyItemSelected = false;
                    return;
               }

               int parameterSelectionCount = AllItems.Count(item => item.Value);
               AnyItemSelected = parameterSelectionCount > 0;
               Description = AnyItemSelected ? string.Format(Resources.Items, parameterSelectionCount) : string.Empty;
          }

          private bool anyItemSelected;
          private string description;
          private string previousValue = string.Empty;
     }
}

// Part of the Xceed.Wpf.Toolkit stand-in (the Extended WPF Toolkit is not served here), written from its callers.
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Editors
{
    /// <summary>
    /// Edits a list property in place: the items, an Add of one of the property's
    /// <see cref="NewItemTypesAttribute"/> types, Remove, and a grid of the selected item's properties.
    /// An edit of an item puts it back at its place in the list, so the list's owner sees the change.
    /// </summary>
    public class CollectionEditor : ITypeEditor
    {
        public FrameworkElement ResolveEditor(PropertyItem propertyItem)
        {
            var list = propertyItem.Value as IList;
            var newItemTypes = propertyItem.PropertyDescriptor.Attributes.OfType<NewItemTypesAttribute>().FirstOrDefault()?.Types
                               ?? Array.Empty<Type>();

            var items = new ListBox { ItemsSource = list, MinHeight = 60 };
            var types = new ComboBox { ItemsSource = newItemTypes, DisplayMemberPath = nameof(Type.Name), SelectedIndex = 0 };
            var add = new Button { Content = "Add", IsEnabled = list != null && !list.IsReadOnly };
            var remove = new Button { Content = "Remove", IsEnabled = list != null && !list.IsReadOnly };
            var itemGrid = new PropertyGrid();
            BindingOperations.SetBinding(itemGrid, PropertyGrid.SelectedObjectProperty,
                new Binding(nameof(ListBox.SelectedItem)) { Source = items });

            add.Click += (s, e) =>
            {
                if (types.SelectedItem is Type type)
                {
                    object added = Activator.CreateInstance(type);
                    list.Add(added);
                    items.SelectedItem = added;
                }
            };
            remove.Click += (s, e) =>
            {
                if (items.SelectedItem != null)
                {
                    list.Remove(items.SelectedItem);
                }
            };
            itemGrid.PropertyValueChanged += (s, e) =>
            {
                object edited = itemGrid.SelectedObject;
                int index = list.IndexOf(edited);
                if (index >= 0)
                {
                    list[index] = edited;
                    items.SelectedItem = edited;
                }
            };

            var buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(types);
            buttons.Children.Add(add);
            buttons.Children.Add(remove);
            var panel = new StackPanel();
            panel.Children.Add(items);
            panel.Children.Add(buttons);
            panel.Children.Add(itemGrid);
            return panel;
        }
    }
}

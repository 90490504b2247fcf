// Part of the Xceed.Wpf.Toolkit stand-in (the Extended WPF Toolkit is not served here), written from its callers.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    /// <summary>
    /// Lists the public properties of <see cref="SelectedObject"/>, one row each: the display name
    /// (a <see cref="DisplayNameAttribute"/> such as a localized one gives it) and an editor. The editor is
    /// the property's <see cref="EditorAttribute"/> type when that is an <see cref="ITypeEditor"/>, else a
    /// matching <see cref="EditorDefinitions"/> template, else a check box (bool), a drop-down (enum) or a
    /// text box.
    /// </summary>
    public class PropertyGrid : UserControl
    {
        public static readonly DependencyProperty SelectedObjectProperty =
            DependencyProperty.Register(nameof(SelectedObject), typeof(object), typeof(PropertyGrid),
                new PropertyMetadata(null, (d, e) => ((PropertyGrid)d).Build()));

        public PropertyGrid()
        {
            EditorDefinitions = new EditorDefinitionCollection();
        }

        /// <summary>Raised after an editor wrote a value to the selected object.</summary>
        public event EventHandler PropertyValueChanged;

        public EditorDefinitionCollection EditorDefinitions { get; set; }

        public object SelectedObject
        {
            get => GetValue(SelectedObjectProperty);
            set => SetValue(SelectedObjectProperty, value);
        }

        private void Build()
        {
            var rows = new Grid();
            rows.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            rows.ColumnDefinitions.Add(new ColumnDefinition());

            object selected = SelectedObject;
            if (selected != null)
            {
                // Rows are sorted by display name only, with no category groups; the Extended WPF
                // Toolkit's grid groups its properties by category by default, which this stub
                // never does.
                var properties = TypeDescriptor.GetProperties(selected, new Attribute[] { BrowsableAttribute.Yes })
                    .Cast<PropertyDescriptor>()
                    .OrderBy(p => p.DisplayName);
                foreach (PropertyDescriptor property in properties)
                {
                    var item = new PropertyItem(selected, property);
                    // The stub raises a plain EventHandler with EventArgs.Empty, so handlers get
                    // no old or new value, unlike the toolkit's routed PropertyValueChanged event,
                    // whose arguments carry both.
                    item.ValueChanged += (s, e) => PropertyValueChanged?.Invoke(this, EventArgs.Empty);

                    rows.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    var label = new TextBlock { Text = item.DisplayName, Margin = new Thickness(2, 2, 8, 2) };
                    var editor = ResolveEditor(item);
                    editor.Margin = new Thickness(2);
                    Grid.SetRow(label, rows.RowDefinitions.Count - 1);
                    Grid.SetRow(editor, rows.RowDefinitions.Count - 1);
                    Grid.SetColumn(editor, 1);
                    rows.Children.Add(label);
                    rows.Children.Add(editor);
                }
            }

            Content = new ScrollViewer { Content = rows, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        }

        private FrameworkElement ResolveEditor(PropertyItem item)
        {
            var editorAttribute = item.PropertyDescriptor.Attributes.OfType<EditorAttribute>().FirstOrDefault();
            Type editorType = editorAttribute == null ? null : Type.GetType(editorAttribute.EditorTypeName);
            if (editorType != null && typeof(ITypeEditor).IsAssignableFrom(editorType))
            {
                return ((ITypeEditor)Activator.CreateInstance(editorType)).ResolveEditor(item);
            }

            var definition = EditorDefinitions?.FirstOrDefault(d => d.Matches(item));
            if (definition != null)
            {
                return new ContentControl { Content = item, ContentTemplate = definition.EditingTemplate };
            }

            var binding = new Binding(nameof(PropertyItem.Value))
            {
                Source = item,
                Mode = item.IsReadOnly ? BindingMode.OneWay : BindingMode.TwoWay
            };

            if (item.PropertyType == typeof(bool))
            {
                var checkBox = new CheckBox { IsEnabled = !item.IsReadOnly };
                BindingOperations.SetBinding(checkBox, CheckBox.IsCheckedProperty, binding);
                return checkBox;
            }

            if (item.PropertyType.IsEnum)
            {
                var comboBox = new ComboBox { ItemsSource = Enum.GetValues(item.PropertyType), IsEnabled = !item.IsReadOnly };
                BindingOperations.SetBinding(comboBox, ComboBox.SelectedItemProperty, binding);
                return comboBox;
            }

            var textBox = new TextBox { IsReadOnly = item.IsReadOnly };
            BindingOperations.SetBinding(textBox, TextBox.TextProperty, binding);
            return textBox;
        }
    }
}

/*
 * Xceed property-grid editor that shows a property as a multiline text box bound to the grid
 * item's Value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace ObdeVex.Modules.KioskEditor.Views.CustomPropertyGridEditors
{
	public class MultilineTextBoxEditor : ITypeEditor
	{
		public FrameworkElement ResolveEditor(PropertyItem propertyItem)
		{
			// AcceptsReturn lets Enter insert line breaks instead of ending the edit.
			var textBox = new TextBox {AcceptsReturn = true, BorderBrush = new SolidColorBrush(Colors.Transparent)};
			// Read-only items bind one way, so text typed into the box never reaches the property;
			// editable items bind two way and report validation errors.
			var binding = new Binding("Value")
			{
				Source = propertyItem,
				ValidatesOnExceptions = true,
				ValidatesOnDataErrors = true,
				Mode = propertyItem.IsReadOnly ? BindingMode.OneWay : BindingMode.TwoWay
			};
			BindingOperations.SetBinding(textBox, TextBox.TextProperty, binding);
			return textBox;
		}
	}
}

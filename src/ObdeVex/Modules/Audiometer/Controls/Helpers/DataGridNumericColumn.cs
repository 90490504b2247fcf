/*
 * A DataGrid text column whose editing TextBox refuses typed text that contains anything but the
 * digits 0 to 9. When a cell enters edit mode, the column hooks the TextBox's PreviewTextInput,
 * and the handler marks non-digit input as handled so that it never reaches the box.
 */
namespace ObdeVex.Modules.Audiometer.Controls.Helpers;

using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

public class DataGridNumericColumn : DataGridTextColumn
{
    #region Fields

    /// <summary>
    /// Matches any single character outside 0-9, so the input "5" passes, while "-" or "5a" is
    /// blocked.
    /// </summary>
    private Regex othersThanDigitsRegex = new Regex("[^0-9]");

    #endregion

    #region Methods

    protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
    {
        // Find our TextBox
        if (editingElement is TextBox cell)
        {
            cell.PreviewTextInput += this.OnPreviewTextInput;
        }

        // Continue normal processing
        return base.PrepareCellForEdit(editingElement, editingEventArgs);
    }

    private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
    {
        // Don't allow anything but digits
        e.Handled = this.othersThanDigitsRegex.IsMatch(e.Text);
    }

    #endregion
}

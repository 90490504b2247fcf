namespace ObdeVex.Modules.Audiometer.Controls.Helpers;

using System.Windows.Input;

public class DataGrid : System.Windows.Controls.DataGrid
{
    #region Methods

    protected override void OnCanExecuteBeginEdit(CanExecuteRoutedEventArgs e)
    {
        // NOTE: we can't use OnBeginningEdit, because OnBeginningEdit only raises when the entire row is entered into edit mode
        // OnCanExecuteBeginEdit raises when a single cell within a row is clicked

        e.CanExecute = true;
        // Marking it handled stops the base DataGrid from vetoing the edit, so any cell can always
        // enter edit mode.
        e.Handled = true;
    }

    #endregion
}

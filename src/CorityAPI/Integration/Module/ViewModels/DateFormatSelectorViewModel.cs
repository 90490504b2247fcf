/*
 * Lets the user pick the date format used with the Cority database from a fixed list and writes
 * the choice straight to DateFormatProvider. The selected value is read from the provider itself,
 * and each actual change shows a reminder that the format must match the database setting.
 */
using CorityAPI.Integration.Module.Providers;
using Prism.Commands;
using Prism.Mvvm;
using System.Windows;

namespace CorityAPI.Integration.Module.ViewModels
{
    internal class DateFormatSelectorViewModel : BindableBase
    {
        private const string changeFormatMessage = "Make sure selected format fits the one set in your Cority database. For more information contact your Cority database administrator.";

        private readonly string[] corityDateFormats;
        private DateFormatProvider dateFormatProvider;
        private string selectedFormat;

        public DateFormatSelectorViewModel(
            DateFormatProvider dateFormatProvider)
        {
            this.dateFormatProvider = dateFormatProvider;
            // The provider already holds this value, so the setter's change check skips it and no
            // message box appears while the view model is built.
            SelectedFormat = dateFormatProvider.DateFormat;
            corityDateFormats = new[]
           {
                "mmm dd,yyyy",
                "mm/dd/yyyy",
                "dd/mm/yyyy",
                "mmm dd, yyyy",
                "mm-dd-yyyy",
                "dd-mm-yyyy",
                "mmm-dd-yyyy",
                "dd-mmm-yyyy",
                "yyyy/mm/dd",
                "yyyy-mm-dd",
                "dd.mm.yyyy"
            };
        }

        public string[] CorityDateFormats => corityDateFormats;
       

        public string SelectedFormat
        {
            // Reads from the provider instead of the backing field, so the displayed choice always
            // matches the stored format.
            get => dateFormatProvider.DateFormat;
            set
            {
                // Compared with the provider's value; picking the current format again does
                // nothing and shows no message.
                if (dateFormatProvider.DateFormat != value)
                {
                    // Change notification depends on the backing field, while the provider holds
                    // the value the getter actually returns.
                    SetProperty(ref selectedFormat, value);
                    dateFormatProvider.DateFormat = value;
                    MessageBox.Show(changeFormatMessage, "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
        }
      
    }
}

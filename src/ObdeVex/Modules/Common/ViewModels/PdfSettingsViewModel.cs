/*
 * Holds a bindable Title for PDF settings, set to "PDF" when constructed.
 */
using Prism.Mvvm;

namespace ObdeVex.Modules.Common.ViewModels {
	public class PdfSettingsViewModel : BindableBase {
		private string title;

		public PdfSettingsViewModel() {
			Title = "PDF";
		}

		public string Title { get => title; set => SetProperty( ref title, value ); }
	}
}

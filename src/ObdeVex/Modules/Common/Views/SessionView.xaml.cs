/*
 * Code-behind for a session editor control that sets itself as its DataContext, so its XAML binds
 * straight to the Session property. Saving persists the session through the patient service and
 * then raises SessionChanged. Choosing a recall menu entry sets the session's recall date relative
 * to its date.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using ObdeVex.Domain;
using ObdeVex.Model;
using ObdeVex.Modules.Common.Printing;
using Bralera.DataProvider.CommonDB;
using Session = ObdeVex.Domain.Session;

namespace ObdeVex.Modules.Common.Views
{
	/// <summary>
	/// Interaction logic for SessionView.xaml
	/// </summary>
	public partial class SessionView : UserControl, INotifyPropertyChanged
	{
		public SessionView()
		{
			InitializeComponent();
			// Because the control is its own DataContext, bindings refresh only when
			// PropertyChanged is raised for Session.
			this.DataContext = this;
		}

		private Session _session;
		public Session Session { get { return _session; } set { _session = value; NotifyPropertyChanged("Session"); } }

		public event PropertyChangedEventHandler PropertyChanged;
		public event SessionChangedEventHandler SessionChanged;
		private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		public void Print(PrintContext pc)
		{

		}

		public void PrintPDF(PrintContext pc)
		{

		}

		private async void button_Click(object sender, RoutedEventArgs e)
		{
			// SessionChanged is raised only after the awaited save completes.
			await ServiceLocator.Instance.PatientService.Save(_session, null);
			SessionChanged?.Invoke(this);
		}

		private void btnRecall_Click(object sender, RoutedEventArgs e)
		{
			this.recallPopup.IsOpen = true;
		}

		private void MenuItem_Click(object sender, RoutedEventArgs e)
		{
			MenuItem m = (MenuItem)sender;
			string strRecall = m.Header.ToString();

			DateTime dtSession = this.Session.Date;

			// The header must begin with a number followed by a space, so "6 Months" yields 6;
			// with no space, IndexOf returns -1 and Substring throws.
			strRecall = strRecall.Substring(0, strRecall.IndexOf(" "));
			int iRecall = int.Parse(strRecall);

			strRecall = m.Header.ToString(); //get again
			// A header containing "Year" adds years and any other header adds months, so "1 Year"
			// moves Session.Date ahead one year.
			if (strRecall.Contains("Year"))
				dtSession = dtSession.AddYears(iRecall);
			else
				dtSession = dtSession.AddMonths(iRecall);

			Session.RecallDate = dtSession;
			// RecallDate is changed on the existing Session object, so the Session setter never
			// runs; this manual notification makes the bindings re-read it.
			NotifyPropertyChanged("Session");
		}
	}
}

/*
 * View model for the design details panel, which edits the application descriptor's icon and
 * friendly name. It loads both from IAppDescryptorService on construction and again whenever
 * ReloadSettingsRequired fires. It writes them back only when SettingsSaveEvent fires, and
 * SettingsClosingEvent removes all three subscriptions. Until a save, picking or removing an icon
 * changes only the preview, the availability flag and a pending file path.
 */
using System;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using ObdeVex.Common.Tools;
using ObdeVex.Common.Tools.WPF;
using ObdeVex.Modules.Kiosk.Views;
using ObdeVex.Modules.Common.Events;
using ObdeVex.Kiosk.Model.Services;
using ObdeVex.Kiosk.Model;

namespace ObdeVex.Modules.KioskEditor.ViewModels
{
	public class DesignDetailsViewModel : BindableBase
	{
		#region Constructors

		private readonly IAppDescryptorService appDefinitionService;
		private ImageSource definitionIcon;
		/// <summary>
		/// Path of an icon picked since the last load. Empty means there is no pending replacement,
		/// and SaveSettings checks this to decide whether to read a file.
		/// </summary>
		private string definitionIconPath;
		private bool defintionIconAvailable;
		private IEventAggregator eventAggregator;
		private string friendlyName;

		public DesignDetailsViewModel(IEventAggregator eventAggregator, IAppDescryptorService appDefinitionService)
		{
			if (eventAggregator != null)
			{
				eventAggregator.GetEvent<SettingsSaveEvent>().Subscribe(SaveSettings);
			}

			eventAggregator.GetEvent<ReloadSettingsRequired>().Subscribe(LoadSettings);
			eventAggregator.GetEvent<SettingsClosingEvent>().Subscribe(ClosingSettings);

			this.appDefinitionService = appDefinitionService;
			this.eventAggregator = eventAggregator;

			AddIcon = new DelegateCommand(() =>
			{
				var fileDialog = new OpenFileDialog();
				// The filter limits the dialog to these image extensions. If the user cancels,
				// ShowDialog does not return true and nothing changes.
				fileDialog.Filter = "Image Files (.jpg,.jpeg,.png,.gif,.tif,.bmp)|*.jpg;*.jpeg;*.png;*.gif;*.tif;*.bmp";
				if (fileDialog.ShowDialog() == true)
				{
					DefintionIconAvailable = true;
					// The preview is built from the file's bytes now, but the stored icon is read
					// from the path again at save time, so the file must still exist then.
					DefinitionIcon = ImageUtilities.ByteArrayToBitmapImage(IOUtilities.FileToByteArray(new Uri(fileDialog.FileName)));
					definitionIconPath = fileDialog.FileName;
				}
			});

			RemoveIcon = new DelegateCommand(() =>
			{
				// Clearing the path and flag makes the save step remove the stored icon data.
				DefintionIconAvailable = false;
				DefinitionIcon = null;
				definitionIconPath = string.Empty;
			});

			// Called last, after the service field is set, because LoadSettings reads the
			// descriptor through it.
			LoadSettings();
		}

		#endregion

		#region Properties

		public ICommand AddIcon { get; }

		public ImageSource DefinitionIcon
		{
			get => definitionIcon;
			set => SetProperty(ref definitionIcon, value);
		}

		public bool DefintionIconAvailable
		{
			get => defintionIconAvailable;
			set => SetProperty(ref defintionIconAvailable, value);
		}

		public string FriendlyName
		{
			get => friendlyName;
			set => SetProperty(ref friendlyName, value);
		}

		public ICommand RemoveIcon { get; }

		#endregion

		#region Private methods

		private void ClosingSettings()
		{
			// Removing all three handlers stops this instance from reacting to later saves,
			// reloads or closings.
			eventAggregator?.GetEvent<SettingsSaveEvent>().Unsubscribe(SaveSettings);

			eventAggregator?.GetEvent<ReloadSettingsRequired>().Unsubscribe(LoadSettings);
			eventAggregator?.GetEvent<SettingsClosingEvent>().Unsubscribe(ClosingSettings);
		}

		private void LoadSettings()
		{
			// Reloading discards any picked icon; with no stored icon, the flag and preview are cleared.
			definitionIconPath = string.Empty;
			if (appDefinitionService.ApplicationDescryptor.IconBitmapData != null)
			{
				DefinitionIcon = ImageUtilities.ConvertByteArrayToBitmapImage(appDefinitionService.ApplicationDescryptor.IconBitmapData);
				DefintionIconAvailable = true;
			}
			else
			{
				DefinitionIcon = null;
				DefintionIconAvailable = false;
			}

			FriendlyName = appDefinitionService.ApplicationDescryptor.FriendlyName;
		}

		private void SaveSettings()
		{
			if (!string.IsNullOrWhiteSpace(definitionIconPath))
			{
				// A pending pick wins over the flag: the file is resized with arguments 200 and
				// 200 and replaces the stored icon data.
				var imageBytes = ImageUtilities.GetResizedImage(definitionIconPath, 200, 200);
				appDefinitionService.ApplicationDescryptor.IconBitmapData = imageBytes;
			}
			else if (!DefintionIconAvailable)
			{
				appDefinitionService.ApplicationDescryptor.IconBitmapData = null;
			}
			// The friendly name is written on every save, even when it is null or empty.
			appDefinitionService.ApplicationDescryptor.FriendlyName = friendlyName;
		}

		#endregion	   
	}
}

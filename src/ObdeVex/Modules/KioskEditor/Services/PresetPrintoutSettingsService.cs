/*
 * Holds a preset's printout settings: a custom logo plus header and additional text. The logo
 * bytes live in the descriptor's image store, and the preset settings keep only the image id. Save
 * removes the old logo, stores the current one under a new id and then hands the service to
 * SettingsDescryptorBuilder. A descriptor change clears the values and reloads them.
 */
using ObdeVex.Kiosk.Model;
using ObdeVex.Kiosk.Model.ApplicationDefinition;
using ObdeVex.Kiosk.Model.Services;
using ObdeVex.Modules.Common.Services;
using ObdeVex.Modules.Kiosk.Services;
using System;
using PropertiesNames = ObdeVex.Kiosk.Model.PropertiesNames;

namespace ObdeVex.Modules.KioskEditor.Services
{
	public class PresetPrintoutSettingsService : IPrintoutSettingsService
	{
		private readonly IAppDescryptorService appDescryptorService;

		public bool AddComment
		{
			get; set;
		}

		public bool CalibrationDateVisibility
		{
			get; set;
		}

		public byte[] CustomLogoAsByteArray
		{
			get; set;
		}

		public string PrintoutAdditionalText
		{
			get; set;
		}

		public string PrintoutHeaderText
		{
			get; set;
		}

		public PresetPrintoutSettingsService(IAppDescryptorService appDescryptorService)
		{
			this.appDescryptorService = appDescryptorService;

			// Data is loaded before the handler is subscribed, so the constructor does the first
			// load itself.
			TryLoadData();

			appDescryptorService.ApplicationDescryptorChanged += AppDescryptorService_ApplicationDescryptorChanged;
		}

		public void Save()
		{
			var appDescryptor = appDescryptorService.ApplicationDescryptor;

			if(appDescryptor == null)
			{
				return;
			}

			// A new id is used on every save, so the logo record is rewritten even when the bytes
			// are unchanged.
			var newLogoId = Guid.NewGuid().ToString();

			// The old record is removed first. With no CustomLogoAsByteArray, the logo is gone and
			// LogoImageID stays null.
			ClearCurrentLogo(appDescryptor);

			if(CustomLogoAsByteArray != null)
			{
				appDescryptor.ImageDescryptor.SaveImageData(newLogoId, CustomLogoAsByteArray);
				appDescryptor.PresetSettingsDescryptor.SetPropertyValue(PropertiesNames.PresetSettingsNames.LogoImageID, newLogoId);
			}

			var settingsDescryptor = new SettingsDescryptorBuilder(appDescryptorService.ApplicationDescryptor.PresetSettingsDescryptor);

			settingsDescryptor.FillSettings(this);
		}
		#region private methods
		private void AppDescryptorService_ApplicationDescryptorChanged(object sender, EventArgs e)
		{
			ClearData();

			TryLoadData();
		}

		/// <summary>
		/// Acts only when a non-null logo id is stored. It deletes that image record and then nulls
		/// the id.
		/// </summary>
		private static void ClearCurrentLogo(ObdeVex.Kiosk.Model.ApplicationDefinition.ApplicationDescryptor appDescryptor)
		{
			if(appDescryptor.PresetSettingsDescryptor.TryGetPropertyValue(PropertiesNames.PresetSettingsNames.LogoImageID, out string oldLogoId))
			{
				if(oldLogoId != null)
				{
					appDescryptor.ImageDescryptor.RemoveImageRecord(oldLogoId);
					appDescryptor.PresetSettingsDescryptor.SetPropertyValue(PropertiesNames.PresetSettingsNames.LogoImageID, null);
				}
			}
		}

		/// <summary>
		/// Only the three values that TryLoadData reads are reset. AddComment and
		/// CalibrationDateVisibility keep their values.
		/// </summary>
		private void ClearData()
		{
			CustomLogoAsByteArray = null;
			PrintoutAdditionalText = null;
			PrintoutHeaderText = null;
		}

		private void TryLoadData()
		{
			var appDescryptor = appDescryptorService.ApplicationDescryptor;

			if(appDescryptor == null || appDescryptor.PresetSettingsDescryptor == null)
			{
				return;
			}

			if(appDescryptor.PresetSettingsDescryptor.
				TryGetPropertyValue(PropertiesNames.PresetSettingsNames.LogoImageID, out string logoId))
			{
				if(logoId != null)
				{
					CustomLogoAsByteArray = appDescryptor.ImageDescryptor.LoadImageData(logoId);
				}
			}

			appDescryptor.PresetSettingsDescryptor.TryGetPropertyValue(PropertiesNames.PresetSettingsNames.PrintoutAdditionalText, out string additionalText);
			PrintoutAdditionalText = additionalText;

			appDescryptor.PresetSettingsDescryptor.TryGetPropertyValue(PropertiesNames.PresetSettingsNames.PrintoutHeaderText, out string headerText);
			PrintoutHeaderText = headerText;
		}
		#endregion
	}
}

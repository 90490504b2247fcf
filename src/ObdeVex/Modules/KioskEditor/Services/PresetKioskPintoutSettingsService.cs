/*
 * Holds a preset's printout and email settings. It loads them from the preset settings of the
 * current application descriptor when constructed and again whenever the descriptor changes. Save
 * writes them back through SettingsDescryptorBuilder. Pass and refer attachments picked by the
 * user are first copied into a "temp" folder under the storage path, under a fresh GUID name. Save
 * then stores each such copy in the descriptor as base64 and deletes it. The two GUID fields are
 * the shared state that links SetEmail*File, Clear*Pdf and Save. GetPassPdf and GetReferPdf decode
 * the stored base64 back to fixed file names in the same folder.
 */
using ObdeVex.Kiosk.Model;
using ObdeVex.Kiosk.Model.ApplicationDefinition;
using ObdeVex.Kiosk.Model.Services;
using ObdeVex.Modules.Kiosk.Enums;
using ObdeVex.Modules.Kiosk.Model;
using ObdeVex.Modules.Kiosk.Services;
using ObdeVex.Modules.Kiosk.Services.Abstract;
using Bralera.Common.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using PropertiesNames = ObdeVex.Kiosk.Model.PropertiesNames;

namespace ObdeVex.Modules.KioskEditor.Services
{
	public class PresetKioskPintoutSettingsService : IKioskPrintoutSettingsService
	{
		private readonly IAppDescryptorService appDescryptorService;

		/// <summary>
		/// These are fixed names, so each GetPassPdf or GetReferPdf call overwrites the file the
		/// previous call wrote.
		/// </summary>
		private readonly string passPdfTempName = "tempPass";
		private readonly string referPdfTempName = "tempRefer";
		private readonly string appDataPath;

		/// <summary>
		/// Holds the file name, without its folder, of the last picked attachment. SetEmail*File
		/// copies it into PassPdfName or ReferPdfName.
		/// </summary>
		private string desiredPassFileName;
		private string desiredReferFileName;

		/// <summary>
		/// Names the pending, not yet saved temp copy of the pass attachment inside appDataPath.
		/// SetEmailPassFile replaces it with a new GUID, and ClearPassPdf resets it to the default.
		/// </summary>
		private Guid tempPassFileGuid = new Guid();
		private Guid tempReferFileGuid = new Guid();

		#region properties

		public bool CalculatePhl
		{
			get; set;
		}

		public string EmailBody
		{
			get; set;
		}
		public string EmailTitle
		{
			get; set;
		}

		public MailAttachmentMode Mode
		{
			get; set;
		}

		/// <summary>
		/// Set either from the stored file name in TryLoadData or from the picked file in
		/// SetEmailPassFile.
		/// </summary>
		public string PassPdfName
		{
			get; private set;
		}

		public string PassText
		{
			get; set;
		}

		public string ReferPdfName
		{
			get; private set;
		}

		public string ReferText
		{
			get; set;
		}

		public ResultsRetentionOption ResultsRetentionOption
		{
			get; set;
		}

		public bool ShowAverageNoiseLevel
		{
			get; set;
		}

		public bool UseCutomEmailContents
		{
			get; set;
		}

		public bool IsPassLevelsVisible
		{
			get; set;
		}

		public bool ModelOneDetailsOnPrintout
		{
			get; set;
		}

		public bool KeepPdfUntilSent
		{
			get; set;
		}
		#endregion
		public PresetKioskPintoutSettingsService(IAppDescryptorService appDescryptorService, DiskStorageProvider diskStorageProvider)
		{
			this.appDescryptorService = appDescryptorService;

			// The temp folder is created here if it is missing, so the later File.Copy and
			// WriteAllBytes calls have somewhere to write.
			this.appDataPath = System.IO.Path.Combine(diskStorageProvider.StoragePath, "temp");

			if(!System.IO.Directory.Exists(appDataPath))
			{
				System.IO.Directory.CreateDirectory(appDataPath);
			}

			// Data is loaded before the change handler is subscribed, so the first load happens
			// only here.
			TryLoadData();

			appDescryptorService.ApplicationDescryptorChanged += AppDescryptorService_ApplicationDescryptorChanged;
		}
		#region IKioskPrintoutSettingsService implementation
		/// <summary>
		/// Discards only the pending temp copy. An attachment already stored in the descriptor is
		/// left untouched.
		/// </summary>
		public void ClearPassPdf()
		{
			string filePath = System.IO.Path.Combine(appDataPath, tempPassFileGuid.ToString());

			if(System.IO.File.Exists(filePath))
			{
				System.IO.File.Delete(filePath);
			}

			tempPassFileGuid = new Guid();
		}
		public void ClearReferPdf()
		{
			string filePath = System.IO.Path.Combine(appDataPath, tempReferFileGuid.ToString());

			if(System.IO.File.Exists(filePath))
			{
				System.IO.File.Delete(filePath);
			}

			tempReferFileGuid = new Guid();
		}

		/// <summary>
		/// Decodes the stored pass attachment into the fixed "tempPass" file and returns it.
		/// Returns null when no value is stored.
		/// </summary>
		public System.IO.FileInfo GetPassPdf()
		{
			string filePath = System.IO.Path.Combine(appDataPath, passPdfTempName);
			string fileBase64String;

			// The boolean result of the lookup is ignored. Only the null check on the out value
			// decides whether a file is written.
			appDescryptorService.ApplicationDescryptor.PresetSettingsDescryptor.TryGetPropertyValue(PropertiesNames.PresetSettingsNames.PassFile, out fileBase64String);

			if(fileBase64String != null)
			{
				System.IO.File.WriteAllBytes(filePath, Convert.FromBase64String(fileBase64String));
				return new System.IO.FileInfo(filePath);
			}

			return null;
		}

		/// <summary>
		/// Same as GetPassPdf, but reads the refer attachment and writes the fixed "tempRefer"
		/// file.
		/// </summary>
		public System.IO.FileInfo GetReferPdf()
		{
			string filePath = System.IO.Path.Combine(appDataPath, referPdfTempName);
			string fileBase64String;

			appDescryptorService.ApplicationDescryptor.PresetSettingsDescryptor.TryGetPropertyValue(PropertiesNames.PresetSettingsNames.ReferFile, out fileBase64String);

			if(fileBase64String != null)
			{
				System.IO.File.WriteAllBytes(filePath, Convert.FromBase64String(fileBase64String));
				return new System.IO.FileInfo(filePath);
			}

			return null;
		}

		public void Refresh()
		{

		}
		/// <summary>
		/// With no descriptor, Save returns before anything is written, including pending
		/// attachments.
		/// </summary>
		public void Save()
		{
			var appDescryptor = appDescryptorService.ApplicationDescryptor;

			if(appDescryptor == null)
			{
				return;
			}

			// The builder wraps the preset settings descriptor and is handed this service in
			// FillSettings.
			var settingsDescryptor = new SettingsDescryptorBuilder(appDescryptor.PresetSettingsDescryptor);

			settingsDescryptor.FillSettings(this);

			//save attachment
			var filePath = System.IO.Path.Combine(appDataPath, tempReferFileGuid.ToString());

			// The GUID is not reset after this delete, so a second Save finds no file and writes
			// nothing more.
			SaveFileToDescryptorAndDelete(filePath, PropertiesNames.PresetSettingsNames.ReferFile);

			filePath = System.IO.Path.Combine(appDataPath, tempPassFileGuid.ToString());

			SaveFileToDescryptorAndDelete(filePath, PropertiesNames.PresetSettingsNames.PassFile);
		}
		/// <summary>
		/// The file is copied at once and its name is shown right away, but it reaches the
		/// descriptor only when Save runs.
		/// </summary>
		public void SetEmailPassFile(string fullFilePath)
		{
			SetTempFile(fullFilePath, ref tempPassFileGuid, ref desiredPassFileName);

			PassPdfName = desiredPassFileName;
		}

		public void SetEmailReferFile(string fullFilePath)
		{
			SetTempFile(fullFilePath, ref tempReferFileGuid, ref desiredReferFileName);

			ReferPdfName = desiredReferFileName;
		}
		#endregion
		#region private methods
		/// <summary>
		/// The temp copies are cleared first, while the GUIDs still name them, so pending picks
		/// from the old descriptor are deleted before the reload.
		/// </summary>
		private void AppDescryptorService_ApplicationDescryptorChanged(object sender, EventArgs e)
		{
			ClearPassPdf();
			ClearReferPdf();

			ClearData();

			TryLoadData();
		}

		private void ClearData()
		{
			// Property reset is left to PresetSettingsHelpers, and TryLoadData then reads the new
			// descriptor.
			PresetSettingsHelpers.ClearData(this);
		}

		/// <summary>
		/// Stores the file's bytes under the given key as base64, then deletes the file. For
		/// example, a 3-byte file becomes a 4-character string.
		/// </summary>
		private void SaveFileToDescryptorAndDelete(string tempFilePath, object key)
		{
			// save attached file
			if(System.IO.File.Exists(tempFilePath))
			{
				using(var fileStream = System.IO.File.OpenRead(tempFilePath))
				using(var memoryStream = new System.IO.MemoryStream())
				{
					fileStream.CopyTo(memoryStream);
					var base64String = Convert.ToBase64String(memoryStream.ToArray());
					appDescryptorService.ApplicationDescryptor.PresetSettingsDescryptor.SetPropertyValue(key, base64String);
				}

				// The delete runs after both using blocks have closed their streams, so the file
				// is no longer open when it is removed.
				System.IO.File.Delete(tempFilePath);
			}
		}

		/// <summary>
		/// The ref parameters write straight into the caller's fields. When called from
		/// SetEmailReferFile, the parameter named desiredPassFileName receives the refer file name.
		/// </summary>
		private void SetTempFile(string fullFilePath, ref Guid tempFileGuid, ref string desiredPassFileName)
		{
			var existingTempFilePath = System.IO.Path.Combine(appDataPath, tempFileGuid.ToString());

			// Any earlier pending copy is removed, so repeated picks do not leave stray files
			// behind.
			if(System.IO.File.Exists(existingTempFilePath))
			{
				System.IO.File.Delete(existingTempFilePath);
			}

			desiredPassFileName = System.IO.Path.GetFileName(fullFilePath);

			// Each pick gets a new GUID, so the destination path is new. File.Copy without
			// overwrite would throw if the file already existed.
			tempFileGuid = Guid.NewGuid();

			var tempFilePath = System.IO.Path.Combine(appDataPath, tempFileGuid.ToString());

			System.IO.File.Copy(fullFilePath, tempFilePath);
		}

		/// <summary>
		/// Returns early, leaving the properties untouched, when there is no descriptor or no
		/// preset settings. Otherwise each value is assigned whatever the lookup reports.
		/// </summary>
		private void TryLoadData()
		{
			var appDescryptor = appDescryptorService.ApplicationDescryptor;

			if(appDescryptor == null || appDescryptor.PresetSettingsDescryptor == null)
			{
				return;
			}

			MailAttachmentMode newMailMode;
			appDescryptor.PresetSettingsDescryptor.TryGetPropertyValue<MailAttachmentMode>(ObdeVex.Kiosk.Model.PropertiesNames.PresetSettingsNames.MailAttachmentMode, out newMailMode);
			this.Mode = newMailMode;

			ResultsRetentionOption RetentionPeriod;
			appDescryptor.PresetSettingsDescryptor.TryGetPropertyValue<ResultsRetentionOption>(PropertiesNames.PresetSettingsNames.ResultsRetentionOption, out RetentionPeriod);
			ResultsRetentionOption = RetentionPeriod;

			string passText;
			appDescryptor.PresetSettingsDescryptor.TryGetPropertyValue<string>(ObdeVex.Kiosk.Model.PropertiesNames.PresetSettingsNames.PassText, out passText);
			this.PassText = passText;

			string referText;
			appDescryptor.PresetSettingsDescryptor.TryGetPropertyValue<string>(ObdeVex.Kiosk.Model.PropertiesNames.PresetSettingsNames.ReferText, out referText);
			this.ReferText = referText;

			string passPdfName;
			appDescryptor.PresetSettingsDescryptor.TryGetPropertyValue<string>(ObdeVex.Kiosk.Model.PropertiesNames.PresetSettingsNames.PassFileName, out passPdfName);
			this.PassPdfName = passPdfName;

			string referPdfName;
			appDescryptor.PresetSettingsDescryptor.TryGetPropertyValue<string>(ObdeVex.Kiosk.Model.PropertiesNames.PresetSettingsNames.ReferFileName, out referPdfName);
			this.ReferPdfName = referPdfName;

			string emailBody;
			appDescryptor.PresetSettingsDescryptor.TryGetPropertyValue<string>(ObdeVex.Kiosk.Model.PropertiesNames.PresetSettingsNames.EmailBody, out emailBody);
			EmailBody = emailBody;

			string emailTitle;
			appDescryptor.PresetSettingsDescryptor.TryGetPropertyValue<string>(ObdeVex.Kiosk.Model.PropertiesNames.PresetSettingsNames.EmailTitle, out emailTitle);
			this.EmailTitle = emailTitle;

			bool useCustomEmailContents;
			appDescryptor.PresetSettingsDescryptor.TryGetPropertyValue<bool>(ObdeVex.Kiosk.Model.PropertiesNames.PresetSettingsNames.UseCutomEmailContents, out useCustomEmailContents);
			this.UseCutomEmailContents = useCustomEmailContents;

			bool calculatePhl;
			appDescryptor.PresetSettingsDescryptor.TryGetPropertyValue<bool>(ObdeVex.Kiosk.Model.PropertiesNames.PresetSettingsNames.CalculatePhl, out calculatePhl);
			this.CalculatePhl = calculatePhl;

			bool isPassLevelsVisible;
			appDescryptor.PresetSettingsDescryptor.TryGetPropertyValue<bool>(ObdeVex.Kiosk.Model.PropertiesNames.PresetSettingsNames.IsPassLevelsVisible, out isPassLevelsVisible);
			this.IsPassLevelsVisible = isPassLevelsVisible;

			bool showAverageNoiseLevel;
			appDescryptor.PresetSettingsDescryptor.TryGetPropertyValue<bool>(ObdeVex.Kiosk.Model.PropertiesNames.PresetSettingsNames.ShowAverageNoiseLevel, out showAverageNoiseLevel);
			this.ShowAverageNoiseLevel = showAverageNoiseLevel;

			bool modelOneDetailsOnPrintout;
			appDescryptor.PresetSettingsDescryptor.TryGetPropertyValue<bool>(ObdeVex.Kiosk.Model.PropertiesNames.PresetSettingsNames.ModelOneDetailsOnPrintout, out modelOneDetailsOnPrintout);
			this.ModelOneDetailsOnPrintout = modelOneDetailsOnPrintout;

			bool keepPdfUntilSent;
			appDescryptor.PresetSettingsDescryptor.TryGetPropertyValue<bool>(ObdeVex.Kiosk.Model.PropertiesNames.PresetSettingsNames.KeepPDFUntilSent, out keepPdfUntilSent);
			this.KeepPdfUntilSent = keepPdfUntilSent;
		}
		#endregion
	}
}

/*
 * Prism module that wires the kiosk editor into the container and the UI regions. Prism calls
 * RegisterTypes first. It loads a private-key and a public-key certificate from resources embedded
 * in this assembly and registers both as instances. It also registers the editor's services, the
 * kiosk settings services and the test-slide dependencies. OnInitialized then runs against the
 * built container: it registers two popup view and view-model pairs, clears the secured
 * PIN-settings flag and saves it, and maps the editor's views to named regions. RegisterSingleton
 * gives one shared instance, while plain Register builds a new one on each resolve.
 */
using System.IO;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using ObdeVex.AutoTestTools.Services;
using ObdeVex.Modules.Audiometer.Services;
using ObdeVex.Common.Tools;
using ObdeVex.Common.Tools.Providers;
using ObdeVex.Mailbox.Interfaces;
using ObdeVex.Mailbox.Mime;
using ObdeVex.Modules.Common.Popup.Abstract;
using ObdeVex.Modules.Common.Services;
using ObdeVex.Modules.Common.Views;
using ObdeVex.Modules.Kiosk.Services;
using ObdeVex.Modules.Kiosk.Services.Abstract;
using ObdeVex.Modules.Kiosk.Services.PresetSettingsServices;
using ObdeVex.Modules.Kiosk.Tools;
using ObdeVex.Modules.Kiosk.Views;
using ObdeVex.Modules.Kiosk.Views.Settings;
using ObdeVex.Modules.Common.ViewModels;
using ObdeVex.Modules.KioskEditor.FakeServices;
using ObdeVex.Modules.KioskEditor.Services;
using ObdeVex.Modules.KioskEditor.Views;
using ObdeVex.Modules.KioskEditor.Views.Popups;
using Bralera.Common.Services;
using ObdeVex.Kiosk.Model.Services;
using System;
using System.Reflection;
using TeslaIntegration.Connection;
using ObdeVex.Modules.KioskEditor.ViewModels;

namespace ObdeVex.Modules.KioskEditor
{
	public class KioskEditorModule : IModule
	{
		private IRegionManager regionManager;

		public void OnInitialized(IContainerProvider containerProvider)
		{
			var popupController = containerProvider.Resolve<IPopupController>();
			popupController.Register<SettingsDialogView, SettingsDialogViewModel>();

			popupController.Register<DpiControllerView, SlidePreviewSettingsViewModel>();

			// IAppSettingsService is a singleton, so every consumer resolved after this call gets
			// the instance whose flag is already false.
			SetIsPinChangingSecured(containerProvider);

			regionManager = containerProvider.Resolve<IRegionManager>();
			// Each view is added when a region of that name appears in the UI. Several views share
			// ContentSettingsRegion and PdfSettingsAddons.
			regionManager.RegisterViewWithRegion("ContentRegion", typeof(EditorView));
			regionManager.RegisterViewWithRegion("ContentSettingsRegion", typeof(AutoTestSettingsView));
			regionManager.RegisterViewWithRegion("ContentSettingsRegion", typeof(MailboxSettingsView));
			regionManager.RegisterViewWithRegion("ContentSettingsRegion", typeof(PdfSettingsView));
			regionManager.RegisterViewWithRegion("ContentSettingsRegion", typeof(PinSettingsView));
			regionManager.RegisterViewWithRegion("PdfSettingsAddons", typeof(PatientPdfSettingsView));
			regionManager.RegisterViewWithRegion("PdfSettingsAddons", typeof(EmailContentsSettingsView));
			regionManager.RegisterViewWithRegion("PdfSettingsAddons", typeof(OtherPdfSettingsView));
			regionManager.RegisterViewWithRegion("DesignDetailsRegion", typeof(DesignDetailsView));
			regionManager.RegisterViewWithRegion("PinExtendedSettingsRegion", typeof(PinInSettingsView));
			regionManager.RegisterViewWithRegion("CustomResetTimeSettings", typeof(CustomResetTimeSettingsView));
		}

		public void RegisterTypes(IContainerRegistry containerRegistry)
		{
			var assembly = Assembly.GetExecutingAssembly();
			// Manifest resource names are the default namespace plus the file's folder path joined
			// with dots, so renaming or moving the .pfx or .cer file breaks these lookups.
			const string certificateName = "ObdeVex.Modules.KioskEditor.KioskPFX.pfx";
			PrivateKeyCertificateProvider privateKeyCertificateProvider = null;
			PublicKeyCertificateProvider publicKeyCertificateProvider = null;
			// GetManifestResourceStream returns null when no embedded resource matches the name.
			// CopyTo then throws and type registration stops.
			using (var resourceStream = assembly.GetManifestResourceStream(certificateName))
			using (var ms = new MemoryStream())
			{
				resourceStream.CopyTo(ms);
				// The provider gets a byte copy of the stream, so the streams can be disposed
				// right after. The pair is the kiosk's, and so is the password setting.
				privateKeyCertificateProvider = new PrivateKeyCertificateProvider(ms.ToArray(), Kiosk.Properties.Settings.Default.KioskCertificatePassword);
			}

			using (var resourceStream = assembly.GetManifestResourceStream("ObdeVex.Modules.KioskEditor.KioskKey.cer"))
			using (var ms = new MemoryStream())
			{
				resourceStream.CopyTo(ms);
				publicKeyCertificateProvider = new PublicKeyCertificateProvider(ms.ToArray());
			}

			containerRegistry.RegisterSingleton<PinUpdateService>();
			containerRegistry.RegisterSingleton<IAppDescryptorService, AppDescryptorService>();
			containerRegistry.Register<IPatientInformationService, FakePatientInformationService>();
			// Both providers are registered by concrete type, so consumers must depend on
			// PrivateKeyCertificateProvider or PublicKeyCertificateProvider directly.
			containerRegistry.RegisterInstance(privateKeyCertificateProvider);
			containerRegistry.RegisterInstance(publicKeyCertificateProvider);
			containerRegistry.RegisterSingleton<SelectedSlideService>();
			// The service is built on the editor's own settings (its constructor is internal).
			containerRegistry.RegisterInstance(new SlidePreviewSettingsService(Properties.Settings.Default));
			containerRegistry.RegisterSingleton<SlideViewModelRepository>();
			containerRegistry.RegisterSingleton<ImageSourceGallery>();
			containerRegistry.RegisterSingleton<SlideElementFactory>();
			containerRegistry.RegisterSingleton<JsonSerializerQueue>();
			containerRegistry.Register<IInactiveUserWatcher, FakeInactiveUserWatcher>();
			containerRegistry.Register<IMoveSelectedSlideRules, MoveSelectedSlideRules>();
			containerRegistry.Register<IDeleteSelectedSlideRules, DeleteSelectedSlideRules>();
			containerRegistry.Register<ICustomConfigurationManager, PresetCustomConfigurationManager>();
			containerRegistry.Register<IMailboxVerifier, MimeMailboxVerifier>();
			containerRegistry.Register<IPrintoutSettingsService, PresetPrintoutSettingsService>();
			containerRegistry.Register<IAutoTestSettingService, PresetAutoTestSettingsService>();
			containerRegistry.Register<IMailboxSettingsService, PresetMailboxSettingsService>();
			// Singleton, so the instance that SetIsPinChangingSecured changes in OnInitialized is
			// the one every other consumer receives.
			containerRegistry.RegisterSingleton<IAppSettingsService, PresetAppSettingsService>();
			containerRegistry.RegisterSingleton<IKioskPrintoutSettingsService, PresetKioskPintoutSettingsService>();
			containerRegistry.RegisterSingleton<ChangeLogoPreviewSizeNotifier>();
			// Named registration: consumers get this rule by resolving IAddNewSlideRule with the
			// name "AddAudiogramSlideRules".
			containerRegistry.Register<IAddNewSlideRule, SlideAfterTestRule>("AddAudiogramSlideRules");
			// The kiosk's test slide, which the editor's strip and preview build, takes the test
			// device, its response service and the progress watcher, registered as the kiosk does.
			containerRegistry.RegisterSingleton<TestDeviceService>();
			containerRegistry.RegisterSingleton<IPatientResponseService, AudiogramPatientResponseService>();
			containerRegistry.RegisterSingleton<ITestProgressWatcher, TestProgressWatcher>();
		}

		private void SetIsPinChangingSecured(IContainerProvider containerProvider)
		{
			var appSettingsService = containerProvider.Resolve<IAppSettingsService>();
			// The flag is set and Save is called at once, so the change goes through the service's
			// own save step rather than staying only on the object.
			appSettingsService.IsPinSettingsChangingSecured = false;
			appSettingsService.Save();
		}
	}
}

/*
 * Prism module for the shared parts of the application. Prism calls RegisterTypes first, which
 * fills the container with services, most of them singletons so every screen shares one instance,
 * and points the static DiResolver at this module's Resolve. OnInitialized then pairs each popup
 * view model with its view in the popup controller and attaches views to named regions, so each
 * appears when a region with that name is created. The module keeps the container provider it
 * receives there for later resolving.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.Common.Providers;
using ObdeVex.Common.Services;
using ObdeVex.Common.Tools.WPF;
using ObdeVex.Common.Tools.WPF.Toasts;
using ObdeVex.Common.TestRunner;
using ObdeVex.I18nResources;
using ObdeVex.Modules.Common.Commands;
using ObdeVex.Modules.Common.Model;
using ObdeVex.Modules.Common.Popup.Abstract;
using ObdeVex.Modules.Common.Providers;
using ObdeVex.Modules.Common.Services;
using ObdeVex.Modules.Common.ViewModels;
using ObdeVex.Modules.Common.ViewModels.Popups;
using ObdeVex.Modules.Common.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using ObdeVex.Model.TestDataParser;
using Bralera.Common.Controls.SuggestionTextBox;
using ObdeVex.AutoTestTools.Services.Abstract;
using ObdeVex.AutoTestTools.Services;
using ObdeVex.Modules.Common.Views.PopupViews;
using ObdeVex.Modules.Common.Views.Dialog;
using Notification.Wpf;

namespace ObdeVex.Modules.Common
{
    public class CommonPrismModule : IModule
    {
        /// <summary>
        /// Stored by OnInitialized; until then it is null, so Resolve and DiResolver.Resolve only
        /// work after initialization.
        /// </summary>
        private IContainerProvider containerProvider;
        private IRegionManager regionManager;

        public void OnInitialized(IContainerProvider containerProvider)
        {
            var popupController = containerProvider.Resolve<IPopupController>();
            this.containerProvider = containerProvider;

            // Each pair must be registered before any Pop for that view model, or Pop throws
            // ArgumentException; registering the same view model type twice throws from the
            // dictionary.
            popupController.Register<PrintPreviewView, PrintPreviewViewModel>();
            popupController.Register<PdfExportView, PdfExportViewModel>();
            popupController.Register<MessagePopupView, MessagePopupViewModel>();
            popupController.Register<ConfirmExaminerPasswordPopupView, ConfirmExaminerPasswordPopupViewModel>();
            popupController.Register<ConfirmRemovingPatientPopupView, ConfirmRemovingPatientPopupViewModel>();
            popupController.Register<OpenTestsDialogView, OpenTestsDialogViewModel>();
            popupController.Register<ExaminerDetailsDialogView, ExaminerDetailsViewModel>();
            // The patient details (opened by PatientDetailsPresenter) and the editor of its custom
            // data fields are popups too.
            popupController.Register<PatientsDetailDialogView, PatientsDetailsViewModel>();
            popupController.Register<EditPatientCustomDataFieldsView, EditPatientCustomDataFieldsViewModel>();

            regionManager = containerProvider.Resolve<IRegionManager>();
            // The names must match the region names declared in XAML; Prism creates each view when
            // its region is created.
            regionManager.RegisterViewWithRegion("PdfSettingsAddons", typeof(PrintoutSettingsView));
            regionManager.RegisterViewWithRegion("PopupPresenter", typeof(PopupPresenterView));
            regionManager.RegisterViewWithRegion("PatientView", typeof(PatientView));

            regionManager.RegisterViewWithRegion("PatientSelection", typeof(Views.Sidebar.PatientSelectionView));
            regionManager.RegisterViewWithRegion("SessionList", typeof(Views.Sidebar.SessionListView));
            regionManager.RegisterViewWithRegion("CommentSection", typeof(CommentSectionView));

            regionManager.RegisterViewWithRegion("ExaminerSelectionRegion", typeof(Views.Sidebar.ExaminerSelectionView));
            regionManager.RegisterViewWithRegion("NavigationSideBarView", typeof(Views.Sidebar.NavigationSideBarView)); // Sidebar
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Common Logic
            containerRegistry.RegisterSingleton<PresentedTestService>();
            containerRegistry.RegisterSingleton<TestColorProvider>();
            // The interface uses a plain Register, so each resolve of ITestColorProvider gets a
            // new instance, separate from the TestColorProvider singleton.
            containerRegistry.Register<ITestColorProvider, TestColorProvider>();
            
            containerRegistry.RegisterSingleton<CustomLogoProvider>();
            containerRegistry.RegisterSingleton<StorageService>();
            containerRegistry.RegisterSingleton<StagingTestBuilder>();
            containerRegistry.RegisterSingleton<NotificationService>();
            containerRegistry.Register<IIOService, IOService>();
            containerRegistry.RegisterSingleton<SidebarCommands>();
            // This NotificationManager is created once, at registration time, and the same object
            // is handed to every consumer.
            containerRegistry.RegisterInstance(new NotificationManager());
            containerRegistry.RegisterSingleton<NotificationManagerWrapper>();
            containerRegistry.RegisterSingleton<ApplicationUpdaterService>();
            containerRegistry.RegisterSingleton<ObdeVex.Common.TestRunner.Runner>();
            // One of each for the automatic test, shared by the screens that pause it and the test itself.
            containerRegistry.RegisterSingleton<AutoTestPauseNotifier>();
            containerRegistry.RegisterSingleton<AutoTestAcceptableNoiseLevelListener>();
            containerRegistry.RegisterSingleton<ObdeVex.AutoTestTools.FrequencyStepMonitor>();
            containerRegistry.RegisterSingleton<ObdeVex.Modules.Common.ViewModels.UpdaterSettingsViewModel>();
            containerRegistry.RegisterSingleton<TopBarEnabler>();
            containerRegistry.RegisterSingleton<PrintPreviewBlockOnRedrawService>();
          
            containerRegistry.RegisterSingleton<IGeneralSettingsService, GeneralSettingsService>();
            containerRegistry.RegisterSingleton<SuggestionsAggregator>();
            // These two, like IIOService above, are transient, so each consumer gets its own
            // instance.
            containerRegistry.Register<IAutoTestTaskDelayer, AutoTestTaskDelayer>();
            containerRegistry.Register<AmpliTestLoader>();

            containerRegistry.RegisterSingleton<RefreshSessionListRequestService>();
            // The lambda reads containerProvider when called, not now, so it works only after
            // OnInitialized has run.
            DiResolver.Resolve = (Type type) => Resolve(type);
        }

        private object Resolve(Type type)
        {
            // Non-generic resolve, used by DiResolver for a type passed in as a value.
            return containerProvider.Resolve(type);
        }
    }
}

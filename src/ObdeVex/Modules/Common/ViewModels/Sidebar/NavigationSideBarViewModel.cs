/*
 * Receives ChangeModule events through Prism's event aggregator and turns each ModuleType into a
 * RequestNavigate call on the ModulePesenter region. Audiometry and immitance types share one view
 * each and differ only by a Submodule navigation parameter, Database goes to PatientListView
 * without parameters, and any other type pops a message. The settings command uses the same popup
 * controller.
 */
using Obdevex.Common.Popup;
using ObdeVex.I18nResources.Properties;
using ObdeVex.Modules.Common.Events;
using ObdeVex.Modules.Common.Popup.Abstract;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Windows.Input;

namespace ObdeVex.Modules.Common.ViewModels.Sidebar
{
    /// <summary>
    /// Turns ChangeModule events into navigations in the main presenter region.
    /// </summary>
    public class NavigationSideBarViewModel : BindableBase
    {
        private readonly IRegionManager regionManager;

        /// <summary>
        /// Shared by the settings command and the message shown for unhandled module types.
        /// </summary>
        private readonly IPopupController popupController;

        public NavigationSideBarViewModel(
            IPopupController popupController,
            IEventAggregator eventAggregator,
            IRegionManager regionManager)
        {
            this.popupController = popupController;
            this.regionManager = regionManager;
            // The subscription is made in the constructor, so eventAggregator must not be null.
            eventAggregator.GetEvent<ChangeModule>().Subscribe(this.ChangeModuleHandler);
            // Commands are created after the subscription; SettingsCommand stays null until this
            // call.
            this.InitializeCommands();
        }

        public ICommand SettingsCommand { get; set; }

        /// <summary>
        /// Subscribed with Prism defaults, so it runs on the publishing thread and the aggregator
        /// keeps only a weak reference to this handler, meaning it fires only while this view model
        /// is referenced elsewhere.
        /// </summary>
        private void ChangeModuleHandler(ModuleType moduleType)
        {
            // One parameter set per call; the Database and default cases leave it empty.
            var navParams = new NavigationParameters();

            switch (moduleType)
            {
                case ModuleType.AudiometryTone:
                    // The parameters render as a query string, so the target view learns the
                    // submodule from the URI.
                    navParams.Add("Submodule", "Tone");
                    this.regionManager.RequestNavigate(
                        "ModulePesenter",
                        new Uri(string.Format("AudiometryView{0}", navParams), UriKind.Relative));
                    break;

                // Same target view as the tone case, so the view tells the two apart only by the
                // Submodule value.
                case ModuleType.AudiometrySpeech:
                    navParams.Add("Submodule", "Speech");
                    this.regionManager.RequestNavigate(
                        "ModulePesenter",
                        new Uri(string.Format("AudiometryView{0}", navParams), UriKind.Relative));
                    break;

                case ModuleType.ImmitanceTymp:
                    navParams.Add("Submodule", "Tymp");
                    this.regionManager.RequestNavigate(
                        "ModulePesenter",
                        new Uri(string.Format("ImmitanceView{0}", navParams), UriKind.Relative));
                    break;

                // For example, ImmitanceReflex gives the relative URI
                // ImmitanceView?Submodule=Reflex.
                case ModuleType.ImmitanceReflex:
                    navParams.Add("Submodule", "Reflex");
                    this.regionManager.RequestNavigate(
                        "ModulePesenter",
                        new Uri(string.Format("ImmitanceView{0}", navParams), UriKind.Relative));
                    break;

                case ModuleType.Database:
                    this.regionManager.RequestNavigate("ModulePesenter", new Uri("PatientListView", UriKind.Relative));
                    break;

                // Module types without a view get a popup naming the type instead of navigation.
                default:
                    // The module name is appended directly after the resource text with no
                    // separator.
                    this.popupController.Pop(new MessagePopupViewModel(ObdeVex.I18nResources.Properties.Resources.Could_not_open_view + moduleType.ToString()));
                    break;
            }
        }

        private void InitializeCommands()
        {
            this.SettingsCommand = new DelegateCommand(() => this.popupController.Pop<SettingsDialogViewModel>());
        }
    }
}

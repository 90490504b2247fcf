/*
 * Backs the settings popup. Its Save and Cancel commands broadcast settings events through the
 * event aggregator, then close the popup and store the selected item's type in a static field.
 * Save publishes save, save-completed and closing in that order, while Cancel publishes cancel and
 * then closing. A close request from outside the buttons runs the Cancel path.
 */
using System;
using System.Linq;
using System.Windows.Input;
using ObdeVex.Modules.Common.Events;
using ObdeVex.Modules.Common.Services;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Obdevex.Common.Popup;

namespace ObdeVex.Modules.Common.ViewModels
{
    /// <summary>
    /// Represents interaction of ViewModel with SettingsModule.
    /// </summary>
    public class SettingsDialogViewModel : PopupBindableBase
    {
        /// <summary>
        /// Static, so the type of the item selected when a dialog last closed outlives the instance
        /// and is readable elsewhere in the assembly; it is null when nothing was selected.
        /// </summary>
        internal static Type SelectedViewType;
        private ICommand saveCommand;
        private object selectedItem;
        private int timeout;
        private bool timeoutEnabled;
        private ICommand windowClosed;

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsDialogViewModel"/> class.
        /// </summary>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="regionManager">The region manager.</param>
        /// <param name="settingsTabSelectorService">The settings tab selector service.</param>
        public SettingsDialogViewModel(
            IEventAggregator eventAggregator,
            IRegionManager regionManager,
            SettingsTabSelectorService settingsTabSelectorService)
        {
            // Listeners receive save before save-completed, and closing is announced only after
            // both, before the popup is closed.
            SaveCommand = new DelegateCommand(
                () =>
                {
                    eventAggregator.GetEvent<SettingsSaveEvent>().Publish();
                    eventAggregator.GetEvent<SettingsSaveCompletedEvent>().Publish();
                    eventAggregator.GetEvent<SettingsClosingEvent>().Publish();
                    ClosePopup();

                    var test = regionManager.Regions.Any();

                    // Taken after ClosePopup, so it reflects the selection at the moment the
                    // dialog closed.
                    SelectedViewType = SelectedItem?.GetType();
                });
            // Cancel skips both save events, so listeners can tell a discard from a save by which
            // event precedes closing.
            CancelCommand = new DelegateCommand(
                () =>
                {
                    eventAggregator.GetEvent<SettingsCancelEvent>().Publish();
                    eventAggregator.GetEvent<SettingsClosingEvent>().Publish();
                    ClosePopup();

                    var test = regionManager.Regions.Any();
                    SelectedViewType = SelectedItem?.GetType();
                });
        }

        #region Properties

        public ICommand CancelCommand
        {
            get => windowClosed;
            set => SetProperty(ref windowClosed, value);
        }

        public ICommand SaveCommand
        {
            get => saveCommand;
            set => SetProperty(ref saveCommand, value);
        }

        public object SelectedItem
        {
            get => selectedItem;
            set => SetProperty(ref selectedItem, value);
        }

        public int Timeout
        {
            get => timeout;
            set => SetProperty(ref timeout, value);
        }

        public bool TimeoutEnabled
        {
            get => timeoutEnabled;
            set => SetProperty(ref timeoutEnabled, value);
        }

        #endregion

        /// <summary>
        /// An outside close request is treated as a cancel and publishes the same events as the
        /// Cancel button.
        /// </summary>
        public override void PopupCloseRequested()
        {
            if (CancelCommand.CanExecute(null))
            {
                CancelCommand.Execute(null);
            }
        }
    }
}

/*
 * Lists the kiosk app definitions held by the definitions service and keeps that list in step with
 * the service. The user can reorder entries, remove them and pick the current definition. Every
 * reorder or removal sends the whole order back through SetOrder, and so does the settings save
 * event. Picking an item first publishes a save so the other settings pages store their values,
 * then makes it the service's current definition, then publishes a reload so those pages read the
 * new definition's values.
 */
namespace ObdeVex.Modules.Kiosk.ViewModels.Settings
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;
    using ObdeVex.Modules.Common.Events;
    using ObdeVex.Modules.Kiosk.Model;
    using ObdeVex.Modules.Kiosk.Services;
    using Prism.Commands;
    using Prism.Events;
    using Prism.Mvvm;

    public class KioskAppDefinitionsSettingsViewModel : BindableBase
    {
        private readonly IEventAggregator eventAggregator;
        private readonly KioskAppDefinitionsService kioskAppDefinitionsService;
        private KioskAppDefinitionViewModel selectedItem;

        /// <summary>
        /// Holds one wrapper per model in the service's AvailableDefinitions, in the same order,
        /// and each wrapper is matched to its model through Model.
        /// </summary>
        public ObservableCollection<KioskAppDefinitionViewModel> AvailableDefinitions { get; } = new ObservableCollection<KioskAppDefinitionViewModel>();

        public KioskAppDefinitionsSettingsViewModel(KioskAppDefinitionsService kioskAppDefinitionsService, IEventAggregator eventAggregator)
        {
            this.kioskAppDefinitionsService = kioskAppDefinitionsService;
            this.eventAggregator = eventAggregator;

            this.SubscribeToEvents();
            this.FillDefinitions();
            // This runs after FillDefinitions so the current definition can be found. If a match
            // exists, the setter publishes save and reload events during construction.
            this.SelectCurrentDefinition();
            this.SetupCommands();
        }

        public ICommand MoveDownDefinition { get; set; }

        public ICommand MoveUpDefinition { get; set; }

        public ICommand OrderChanged { get; set; }

        public ICommand RemoveDefinition { get; set; }

        public KioskAppDefinitionViewModel SelectedItem
        {
            get
            {
                return this.selectedItem;
            }

            set
            {
                // Setting the same item again does nothing. A null value clears the selection but
                // publishes nothing and leaves the service's current definition unchanged.
                if (this.SetProperty(ref this.selectedItem, value))
                {
                    if (value != null)
                    {
                        // The save must come before the switch so the pages write values for the
                        // outgoing definition; the reload after the switch makes them read values
                        // for the new one.
                        this.eventAggregator?.GetEvent<SettingsSaveEvent>().Publish();
                        this.kioskAppDefinitionsService.CurrentDefinition = value.Model;
                        this.eventAggregator?.GetEvent<ReloadSettingsRequired>().Publish();
                    }
                }
            }
        }

        private void FillDefinitions()
        {
            // Works in three passes: wrap models not yet listed, drop wrappers whose model the
            // service no longer has, then move each wrapper to its model's index. Example: list
            // [A,B] and service [C,A] give [A,B,C], then [A,C], then [C,A].
            var definitions = this.AvailableDefinitions.Select(e => e.Model);
            var notContainedInDefinitionsList = this.kioskAppDefinitionsService.AvailableDefinitions.Except(definitions);
            this.AvailableDefinitions.AddRange(notContainedInDefinitionsList.Select(e => new KioskAppDefinitionViewModel(e)));

            var obslete = this.AvailableDefinitions.Where(e => !this.kioskAppDefinitionsService.AvailableDefinitions.Contains(e.Model)).ToList();
            if (obslete.Any())
            {
                foreach (var kioskAppDefinitionViewModel in obslete)
                {
                    this.AvailableDefinitions.Remove(kioskAppDefinitionViewModel);
                }
            }

            foreach (var model in this.kioskAppDefinitionsService.AvailableDefinitions)
            {
                // The models are placed in service order. Each wrapper is still at or after its
                // target index, so moving it leaves the wrappers already placed before it
                // untouched.
                this.AvailableDefinitions.Move(this.AvailableDefinitions.IndexOf(this.AvailableDefinitions.First(e => e.Model == model)), this.kioskAppDefinitionsService.AvailableDefinitions.IndexOf(model));
            }
        }

        private void KioskAppDefinitionsService_AvailableDefinitionsChanged(object sender, EventArgs e)
        {
            // The rebuild is run on the UI dispatcher because the bound collection must be changed
            // on the thread that owns it; Invoke waits until it finishes.
            System.Windows.Application.Current.Dispatcher.Invoke(this.FillDefinitions);
        }

        private void KioskAppDefinitionsService_CurrentDefinitionsChanged(object sender, EventArgs e)
        {
            this.SelectCurrentDefinition();
        }

        private void MoveDefinition(KioskAppDefinitionViewModel definitionListItem, bool moveUp)
        {
            try
            {
                // A null or unlisted item gives -1, so Move throws and the empty catch skips
                // SetOrder. The first item moving up, or the last moving down, stays where it is,
                // but SetOrder still runs.
                var selectedIndex = this.AvailableDefinitions.IndexOf(definitionListItem);
                if (moveUp && selectedIndex != 0)
                {
                    this.AvailableDefinitions.Move(selectedIndex, selectedIndex - 1);
                }
                else if (!moveUp && selectedIndex != this.AvailableDefinitions.Count - 1)
                {
                    this.AvailableDefinitions.Move(selectedIndex, selectedIndex + 1);
                }

                this.kioskAppDefinitionsService.SetOrder(this.AvailableDefinitions.Select(e => e.Model));
            }
            catch (Exception)
            {
            }
        }
 
        private void OnOrderChanged()
        {
            this.kioskAppDefinitionsService.SetOrder(this.AvailableDefinitions.Select(e => e.Model));
        }

        private void RemoveDefinitionObject(KioskAppDefinitionViewModel obj)
        {
            if (obj != null)
            {
                // Removing an item that is not in the list changes nothing, but the order is still
                // sent again.
                var temp = obj;
                this.AvailableDefinitions.Remove(temp);
                this.kioskAppDefinitionsService.SetOrder(this.AvailableDefinitions.Select(e => e.Model));
            }
        }

        private void SaveSettings()
        {
            this.kioskAppDefinitionsService.SetOrder(this.AvailableDefinitions.Select(e => e.Model));
        }

        private void SelectCurrentDefinition()
        {
            // Yields null when no wrapper matches the service's current definition, which clears
            // the selection.
            this.SelectedItem = this.AvailableDefinitions.FirstOrDefault(f => f.Model == this.kioskAppDefinitionsService.CurrentDefinition);
        }

        private void SetupCommands()
        {
            this.RemoveDefinition = new DelegateCommand<KioskAppDefinitionViewModel>(new Action<KioskAppDefinitionViewModel>(s =>
            {
                this.RemoveDefinitionObject(s);
            }));

            this.MoveUpDefinition = new DelegateCommand<KioskAppDefinitionViewModel>(new Action<KioskAppDefinitionViewModel>(s =>
            {
                this.MoveDefinition(s, true);
            }));

            this.MoveDownDefinition = new DelegateCommand<KioskAppDefinitionViewModel>(new Action<KioskAppDefinitionViewModel>(s =>
            {
                this.MoveDefinition(s, false);
            }));

            this.OrderChanged = new DelegateCommand(this.OnOrderChanged);
        }

        private void SubscribeToEvents()
        {
            if (this.kioskAppDefinitionsService != null)
            {
                this.kioskAppDefinitionsService.AvailableDefinitionsChanged += this.KioskAppDefinitionsService_AvailableDefinitionsChanged;
                this.kioskAppDefinitionsService.CurrentDefinitionsChanged += this.KioskAppDefinitionsService_CurrentDefinitionsChanged;
            }

            this.eventAggregator?.GetEvent<SettingsSaveEvent>().Subscribe(this.SaveSettings);
            // The service handlers are removed only by this closing event, so the view model keeps
            // following the service until then.
            this.eventAggregator?.GetEvent<SettingsClosingEvent>().Subscribe(this.UnsubscribeFromEvents);
        }

        private void UnsubscribeFromEvents()
        {
            if (this.kioskAppDefinitionsService != null)
            {
                this.kioskAppDefinitionsService.AvailableDefinitionsChanged -= this.KioskAppDefinitionsService_AvailableDefinitionsChanged;
                this.kioskAppDefinitionsService.CurrentDefinitionsChanged -= this.KioskAppDefinitionsService_CurrentDefinitionsChanged;
            }

            this.eventAggregator?.GetEvent<SettingsSaveEvent>().Unsubscribe(this.SaveSettings);
            this.eventAggregator?.GetEvent<SettingsClosingEvent>().Unsubscribe(this.UnsubscribeFromEvents);
        }
    }
}

/*
 * Lets the kiosk user choose among the available app definitions. It mirrors the definitions
 * service's list as KioskAppDefinitionViewModel wrappers and writes a chosen item back as the
 * service's current definition. When the definitions or the application descriptor change, it
 * re-selects the wrapper whose model is the current definition. Separately, it watches the view at
 * index 0 of the views queue and makes the selector available only while that view is active,
 * re-attaching whenever the queue changes.
 */
using ObdeVex.Kiosk.Model.Services;
using ObdeVex.Modules.Kiosk.Model;
using ObdeVex.Modules.Kiosk.Services;
using Prism.Mvvm;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace ObdeVex.Modules.Kiosk.ViewModels
{
    public class DefinitionSelectorViewModel : BindableBase
    {
        private readonly IAppDescryptorService appDescryptorService;
        private readonly KioskAppDefinitionsService kioskAppDefinitionsService;
        private readonly IViewsProcessingService viewsProcessingService;
        private KioskAppDefinitionViewModel selectedItem;
        private bool selectorAvailable;
        private BaseViewModel startVM;
        /// <summary>
        /// Get-only: refills clear and add to this same instance, so bindings to it keep working.
        /// </summary>
        public ObservableCollection<KioskAppDefinitionViewModel> AvailableDefinitions { get; } = new ObservableCollection<KioskAppDefinitionViewModel>();

        /// <summary>
        /// kioskAppDefinitionsService and appDescryptorService are dereferenced without a check.
        /// viewsProcessingService may be null, in which case no start view is tracked and
        /// SelectorAvailable stays false. Handlers are attached before the first fill.
        /// </summary>
        public DefinitionSelectorViewModel(KioskAppDefinitionsService kioskAppDefinitionsService, IViewsProcessingService viewsProcessingService, IAppDescryptorService appDescryptorService)
        {
            this.kioskAppDefinitionsService = kioskAppDefinitionsService;
            this.viewsProcessingService = viewsProcessingService;
            this.appDescryptorService = appDescryptorService;
            appDescryptorService.ApplicationDescryptorChanged += AppDescryptorService_ApplicationDescryptorChanged;
            if (viewsProcessingService != null)
            {
                viewsProcessingService.ViewsQueueChanged += ViewsProcessingService_ViewsQueueChanged;
                SubscribeToStartVM();
            }
            kioskAppDefinitionsService.AvailableDefinitionsChanged += KioskAppDefinitionsService_AvailableDefinitionsChanged;
            FillDefinitions();
        }

        public KioskAppDefinitionViewModel SelectedItem
        {
            get => selectedItem;
            set
            {
                // Only a real change to a non-null item is pushed to the service; a null selection
                // (no wrapper matches) leaves the service's current definition unchanged.
                if (SetProperty(ref selectedItem, value) && value != null)
                {
                    kioskAppDefinitionsService.CurrentDefinition = value.Model;
                }
            }
        }

        public bool SelectorAvailable
        {
            get => selectorAvailable;
            set => SetProperty(ref selectorAvailable, value);
        }

        private void AppDescryptorService_ApplicationDescryptorChanged(object sender, System.EventArgs e)
        {
            // Matching is by model, because each fill creates new wrappers; with no match
            // SelectedItem becomes null.
            SelectedItem = AvailableDefinitions.FirstOrDefault(i => i.Model == kioskAppDefinitionsService.CurrentDefinition);
        }

        private void FillDefinitions()
        {
            // Clearing drops the wrapper that was selected, so the selection is rebuilt right
            // after from the service's current definition.
            AvailableDefinitions.Clear();
            AvailableDefinitions.AddRange(kioskAppDefinitionsService.AvailableDefinitions.Select(e => new KioskAppDefinitionViewModel(e)));
            SelectedItem = AvailableDefinitions.FirstOrDefault(i => i.Model == kioskAppDefinitionsService.CurrentDefinition);
        }

        private void KioskAppDefinitionsService_AvailableDefinitionsChanged(object sender, System.EventArgs e)
        {
            // The event may be raised off the UI thread; the bound collection is refilled on the
            // dispatcher.
            Application.Current.Dispatcher.Invoke(FillDefinitions);
        }

        private void StartVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(BaseViewModel.IsActive))
            {
                SelectorAvailable = startVM.IsActive;
            }
        }

        private void SubscribeToStartVM()
        {
            // With no queue, nothing changes and any earlier subscription stays.
            if (viewsProcessingService.ViewsQueue != null)
            {
                BaseViewModel viewModel = viewsProcessingService.GetView(0);
                if (viewModel != null)
                {
                    // The old start view is detached first; otherwise its IsActive changes would
                    // keep driving SelectorAvailable after the queue changed.
                    if (startVM != null)
                    {
                        startVM.PropertyChanged -= StartVM_PropertyChanged;
                    }
                    // The handler reacts only to later changes, so availability is taken from the
                    // view's current state here.
                    SelectorAvailable = viewModel.IsActive;
                    startVM = viewModel;
                    startVM.PropertyChanged += StartVM_PropertyChanged;
                }
            }
        }

        private void ViewsProcessingService_ViewsQueueChanged(object sender, System.EventArgs e)
        {
            SubscribeToStartVM();
        }
    }
}

using System.Windows.Input;
using ObdeVex.Common.Services;
using ObdeVex.Modules.Common.Events;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;

namespace ObdeVex.Modules.Common.ViewModels.Modules
{
    /// <summary>
    /// A module's selector in the modules selection region. Selecting it asks the shell to show
    /// its module (<see cref="ChangeModule"/>, which the navigation side bar turns into a navigation);
    /// it shows as selected while its module is the one the shown module reports (<see cref="SelectModule"/>).
    /// </summary>
    public abstract class ModuleSelectorAbstractViewModel : BindableBase
    {
        private readonly IEventAggregator eventAggregator;
        private bool isSelected;

        /// <param name="moduleType">The module the selector shows.</param>
        /// <param name="eventAggregator">The event aggregator</param>
        /// <param name="presentedTestService">The presented test service; the selection does not depend on the shown test.</param>
        /// <param name="isSelected">Whether the selector shows as selected before any module reports itself.</param>
        protected ModuleSelectorAbstractViewModel(ModuleType moduleType, IEventAggregator eventAggregator,
                                                  PresentedTestService presentedTestService, bool isSelected)
        {
            ModuleType = moduleType;
            this.eventAggregator = eventAggregator;
            this.isSelected = isSelected;
            SelectCommand = new DelegateCommand(Select);
            eventAggregator.GetEvent<SelectModule>().Subscribe(SelectModuleHandler);
        }

        public bool IsSelected
        {
            get => isSelected;
            set => SetProperty(ref isSelected, value);
        }

        public ModuleType ModuleType { get; }

        public ICommand SelectCommand { get; }

        private void Select()
        {
            eventAggregator.GetEvent<ChangeModule>().Publish(ModuleType);
        }

        private void SelectModuleHandler(ModuleType selectedModule)
        {
            IsSelected = selectedModule == ModuleType;
        }
    }
}

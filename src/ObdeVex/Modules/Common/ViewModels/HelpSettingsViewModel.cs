/*
 * Backs the help settings page: a localized title and a command that hands off to
 * Utils.OpenManual.
 */
using System.Windows.Input;
using ObdeVex.I18nResources.Properties;
using ObdeVex.Modules.Common.Tools;
using Prism.Commands;
using Prism.Mvvm;

namespace ObdeVex.Modules.Common.ViewModels
{
    public class HelpSettingsViewModel : BindableBase
    {
        private ICommand openManual;
        private string title;

        public HelpSettingsViewModel()
        {
            this.Title = ObdeVex.I18nResources.Properties.Resources.Help;
            // No can-execute condition is given, so the manual command is always enabled.
            this.OpenManual = new DelegateCommand(() =>
            {
                Utils.OpenManual();
            });
        }

        public ICommand OpenManual
        {
            get => this.openManual;
            set => this.SetProperty(ref this.openManual, value);
        }

        public string Title
        {
            get => this.title;
            set => this.SetProperty(ref this.title, value);
        }
    }
}

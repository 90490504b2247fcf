/*
 * Wraps one app definition for the selector. It copies the definition's icon and friendly name
 * into bindable properties once, at construction, and keeps the model itself so the selector can
 * match wrappers by model. The model must be non-null, and later changes to its icon or name are
 * not reflected.
 */
using ObdeVex.Modules.Kiosk.Model;
using Prism.Mvvm;

namespace ObdeVex.Modules.Kiosk.ViewModels
{
    public class KioskAppDefinitionViewModel : BindableBase
    {
        private System.Windows.Media.ImageSource imageSource;
        private string name;

        public KioskAppDefinitionViewModel(KioskAppDefinitionProperties model)
        {
            ImageSource = model.Icon;
            Name = model.FriendlyName;
            Model = model;
        }

        public System.Windows.Media.ImageSource ImageSource
        {
            get => imageSource;
            set => SetProperty(ref imageSource, value);
        }

        public string Name
        {
            get => name;
            set => SetProperty(ref name, value);
        }

        public KioskAppDefinitionProperties Model { get; }
    }
}

/*
 * Popup for editing the slide preview's resolution and scale. The constructor copies the current
 * values from the settings service into local properties, so edits stay local until Save. Save
 * writes all three back, persists them through the service and closes. Cancel and a close request
 * from the popup host close without writing anything.
 */
using System.Windows.Input;

using ObdeVex.Modules.KioskEditor.Services;

using Obdevex.Common.Popup;

using Prism.Commands;

namespace ObdeVex.Modules.KioskEditor.ViewModels
{
    public class SlidePreviewSettingsViewModel : PopupBindableBase
    {
        private readonly SlidePreviewSettingsService slidePreviewSettingsService;
        /// <summary>
        /// Unsigned fields, so the bound values cannot go negative.
        /// </summary>
        private uint resolutionX;

        private uint resolutionY;

        private uint scale;

        /// <summary>
        /// Leaves both commands and the service unset; only the public constructor wires them.
        /// </summary>
        protected SlidePreviewSettingsViewModel()
        {
        }

        public SlidePreviewSettingsViewModel(SlidePreviewSettingsService slidePreviewSettingsService)
        {
            CancelCommand = new DelegateCommand(() => this.ClosePopup());
            SaveCommand = new DelegateCommand(SaveAndClose);
            ResolutionX = slidePreviewSettingsService.ResolutionX;
            ResolutionY = slidePreviewSettingsService.ResolutionY;
            // Scale holds the service's percentage value as is, with no conversion either way.
            Scale = slidePreviewSettingsService.ScalePercentage;
            this.slidePreviewSettingsService = slidePreviewSettingsService;
        }

        private void SaveAndClose()
        {
            slidePreviewSettingsService.ResolutionX = ResolutionX;
            slidePreviewSettingsService.ResolutionY = ResolutionY;
            slidePreviewSettingsService.ScalePercentage = Scale;
            // Save runs after all three values are assigned, so the persisted settings are
            // consistent with one another.
            slidePreviewSettingsService.Save();
            this.ClosePopup();
        }

        public uint ResolutionX
        {
            get
            {
                return resolutionX;
            }

            set
            {
                SetProperty(ref resolutionX, value);
            }
        }

        public uint ResolutionY
        {
            get
            {
                return resolutionY;
            }

            set
            {
                SetProperty(ref resolutionY, value);
            }
        }

        public uint Scale
        {
            get
            {
                return scale;
            }

            set
            {
                SetProperty(ref scale, value);
            }
        }

        public ICommand CancelCommand { get; private set; }

        public ICommand SaveCommand { get; private set; }

        /// <summary>
        /// A close from the popup host behaves like Cancel and discards unsaved edits.
        /// </summary>
        public override void PopupCloseRequested()
        {
            ClosePopup();
        }
    }
}

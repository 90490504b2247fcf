/*
 * Keeps the preview pane's view model in step with two shared services. It shows the view model of
 * whichever slide the selection service reports. It also exposes the preview resolution divided by
 * the scale factor. Both values are refreshed from events that the constructor subscribes to, and
 * the resolution is also computed once during construction so bindings have values before any
 * settings change.
 */
using ObdeVex.Kiosk.Model;
using ObdeVex.Modules.Kiosk.Services;
using ObdeVex.Modules.KioskEditor.Services;
using Prism.Mvvm;
using System;

namespace ObdeVex.Modules.KioskEditor.ViewModels
{
    // Preview window ViewModel
    public class SlidePreviewViewModel : BindableBase
    {
        private readonly SelectedSlideService selectedSlideService;
        private readonly SlidePreviewSettingsService slidePreviewSettingsService;
        private readonly SlideViewModelRepository slideViewModelRepository;
        private uint scaledResolutionX;
        private uint scaledResolutionY;
        private BindableBase selectedSlide;

        /// <summary>
        /// This subscribes to selection changes but does not read the current selection, so
        /// SelectedSlide stays null until the selection service raises SelectedChanged.
        /// </summary>
        public SlidePreviewViewModel(
            SelectedSlideService selectedSlideService,
            SlideViewModelRepository slideViewModelRepository,
            SlidePreviewSettingsService slidePreviewSettingsService)
        {
            selectedSlideService.SelectedChanged += SelectedSlideChanged;
            this.selectedSlideService = selectedSlideService;
            this.slideViewModelRepository = slideViewModelRepository;
            this.slidePreviewSettingsService = slidePreviewSettingsService;

            slidePreviewSettingsService.SettingsChanged += (source, args) =>
            {
                CalculateScaledResolution();
            };
            CalculateScaledResolution();
        }

        public uint ScaledResolutionX
        {
            get => scaledResolutionX;
            set => SetProperty(ref scaledResolutionX, value);
        }

        public uint ScaledResolutionY
        {
            get => scaledResolutionY;
            set => SetProperty(ref scaledResolutionY, value);
        }

        public BindableBase SelectedSlide
        {
            get => selectedSlide;
            set => SetProperty(ref selectedSlide, value);
        }

        protected SlidePreviewViewModel()
        {
        }

        private void CalculateScaledResolution()
        {
            // Dividing by the scale fraction enlarges the size: a 1080-pixel height at 50 percent
            // gives 1080 / 0.5 = 2160. The cast to uint drops any fraction, so 1080 at 70 percent
            // gives 1542.
            ScaledResolutionY = (uint)(slidePreviewSettingsService.ResolutionY / (slidePreviewSettingsService.ScalePercentage / 100.0));
            ScaledResolutionX = (uint)(slidePreviewSettingsService.ResolutionX / (slidePreviewSettingsService.ScalePercentage / 100.0));
        }

        private void SelectedSlideChanged(object sender, EventArgs e)
        {
            if (selectedSlideService.SelectedSlide != null)
            {
                // The repository maps the slide model to its view model, and a null selection
                // clears the preview instead.
                SelectedSlide = slideViewModelRepository.GetOrCreateViewModel(selectedSlideService.SelectedSlide);
            }
            else
            {
                SelectedSlide = null;
            }
        }
    }
}

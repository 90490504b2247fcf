/*
 * Keeps the live preview of a slide in step with its edited description. On a property change it
 * asks the repository for that slide's view model, creating one if needed, and refills it from the
 * SlideElement. Patient-form view models go to an initializer that also receives the container
 * provider. Every other view model goes to the basic initializer, and both initializers share the
 * same image gallery.
 */
using ObdeVex.Kiosk.Model;
using ObdeVex.Kiosk.Model.Services;
using ObdeVex.Modules.Kiosk.Services;
using ObdeVex.Modules.Kiosk.ViewModels;
using Prism.Ioc;
using Prism.Mvvm;

namespace ObdeVex.Modules.KioskEditor.Services
{
    public class PreviewViewModelUpdater
    {
        private readonly BasicViewModelInitializer basicViewModelInitializer;
        private readonly ImageSourceGallery imageSourceGellery;
        private readonly PatientFormViewModelInitializer patientFormViewModelInitializer;
        private readonly SlideViewModelRepository slideViewModelRepository;

        public PreviewViewModelUpdater(SlideViewModelRepository slideViewModelRepository,
                                       ImageSourceGallery imageSourceGellery,
                                       IContainerProvider containerProvider)
        {
            this.slideViewModelRepository = slideViewModelRepository;
            this.imageSourceGellery = imageSourceGellery;
            // Both initializers are built here from the injected gallery rather than resolved from
            // the container, so they are private to this updater.
            patientFormViewModelInitializer = new(imageSourceGellery, containerProvider);
            basicViewModelInitializer = new(imageSourceGellery);
        }

        public void OnSlidePropertyChanged(SlideElement target)
        {
            UpdateSlide(target);
        }

        private void UpdateSlide(SlideElement slideDescryptor)
        {
            var slideViewModel = slideViewModelRepository.GetOrCreateViewModel(slideDescryptor);

            // This compares exact runtime types, so only an instance whose type is exactly
            // PatientFormViewModel takes the patient-form path. A derived type would be filled by
            // the basic initializer.
            if (slideViewModel.GetType() == typeof(PatientFormViewModel))
            {
                patientFormViewModelInitializer.FillData(slideDescryptor, slideViewModel);
            }
            else
            {
                basicViewModelInitializer.FillData(slideDescryptor, slideViewModel);
            }
        }
    }
}

/*
 * Fills a target view model with data from a slide element descriptor.
 */
using ObdeVex.Kiosk.Model;
using ObdeVex.Modules.Common.Enums;
using Prism.Mvvm;

namespace ObdeVex.Modules.Kiosk.Services
{
    internal interface IViewModelFactoryWorker
    {
        void FillData(SlideElement elementDescryptor, BindableBase target);
    }
}

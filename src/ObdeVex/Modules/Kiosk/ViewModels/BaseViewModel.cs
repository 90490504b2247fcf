/*
 * Base for kiosk screens: it holds a name, an id, footer visibility and a header whose logo and
 * two text lines are forwarded to a HeaderViewModel. The hosting code sets IsActive through its
 * internal setter; a real change calls the overridable IsActiveChanged, where subclasses load data
 * or redirect. OnChangeViewRequest raises ChangeViewRequest so that listeners can switch screens.
 */
using ObdeVex.Modules.Kiosk.Services;
using Prism.Mvvm;
using System;
using System.Windows.Media;

namespace ObdeVex.Modules.Kiosk.ViewModels
{
    public class BaseViewModel : BindableBase
    {
        internal static int[] frequencies = new int[] { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };
        private string name;
        private int id;
        private HeaderViewModel headerViewModel = new HeaderViewModel();
        private bool footerVisible;
        private bool isActive;

        public BaseViewModel()
        {
        }

        public string Name
        {
            get => name;
            set => SetProperty(ref name, value);
        }

        /// <summary>
        /// These three header properties read and write the HeaderViewModel directly and raise no
        /// change notification on this object themselves.
        /// </summary>
        public ImageSource HeaderLogo { get => HeaderViewModel.HeaderLogo; set => HeaderViewModel.HeaderLogo = value; }

        public string HeaderLeftText { get => HeaderViewModel.HeaderText1; set => HeaderViewModel.HeaderText1 = value; }

        public string HeaderMiddleText { get => HeaderViewModel.HeaderText2; set => HeaderViewModel.HeaderText2 = value; }

        public int Id
        {
            get => id;
            set => SetProperty(ref id, value);
        }

        public HeaderViewModel HeaderViewModel
        {
            get => headerViewModel;
            set => SetProperty(ref headerViewModel, value);
        }

        public bool FooterVisible
        {
            get => footerVisible;
            set => SetProperty(ref footerVisible, value);
        }

        public bool IsActive
        {
            get => isActive;
            internal set
            {
                // SetProperty returns true only when the value actually differs, so assigning the
                // same IsActive twice calls IsActiveChanged once.
                if (SetProperty(ref isActive, value))
                {
                    IsActiveChanged();
                }
            }
        }

        public event EventHandler<ChangeViewRequestEventsArgs> ChangeViewRequest;

        protected virtual void IsActiveChanged()
        {
        }

        protected virtual void OnChangeViewRequest(ChangeViewRequestEventsArgs e)
        {
            // With no subscriber the request is silently dropped.
            ChangeViewRequest?.Invoke(this, e);
        }
    }
}

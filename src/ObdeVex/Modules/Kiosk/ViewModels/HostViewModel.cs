/*
 * Chooses which kiosk screen is shown by holding one current BaseViewModel taken from the views
 * processing service. It starts at view 0 and returns there whenever the service's queue changes
 * or the user becomes inactive. Otherwise the current view model moves on by raising
 * ChangeViewRequest with a target id.
 */
using ObdeVex.Modules.Kiosk.Services;
using ObdeVex.Modules.Kiosk.Tools;
using Prism.Mvvm;
using System;
using System.Windows.Input;

namespace ObdeVex.Modules.Kiosk.ViewModels
{
    public class HostViewModel : BindableBase
    {
        private readonly IViewsProcessingService viewsProcessingService;
        private BaseViewModel currentViewModel;
        private ICommand showPreviewTextView;

        public HostViewModel(IViewsProcessingService viewsProcessingService, IInactiveUserWatcher inactiveUserWatcher)
        {
            this.viewsProcessingService = viewsProcessingService;
            inactiveUserWatcher.UserInactive += InactiveUserWatcher_UserInactive;
            viewsProcessingService.ViewsQueueChanged += ViewsProcessingService_ViewsQueueChanged;
            FillViews();
        }

        public BaseViewModel CurrentViewModel
        {
            get { return currentViewModel; }
            set
            {
                // Assigning the same instance again does nothing, which keeps the handler from
                // being attached twice.
                if (currentViewModel != value)
                {
                    if (currentViewModel != null)
                    {
                        // The outgoing view is detached and deactivated before the swap, so only
                        // the current view's requests reach this host.
                        currentViewModel.ChangeViewRequest -= CurrentViewModel_ChangeViewRequest;
                        currentViewModel.IsActive = false;
                    }

                    SetProperty(ref currentViewModel, value);

                    // A null value leaves no view active and no handler attached.
                    if (value != null)
                    {
                        value.ChangeViewRequest += CurrentViewModel_ChangeViewRequest;
                        value.IsActive = true;
                    }
                }
            }
        }

        public ICommand ShowPreviewTextView
        {
            get { return showPreviewTextView; }
            set { SetProperty(ref showPreviewTextView, value); }
        }

        public void ChangeCurrentViewModel(int id)
        {
            BaseViewModel viewModel = viewsProcessingService.GetView(id);
            // An id the service has no view for returns null and keeps the current view unchanged.
            if (viewModel != null)
            {
                CurrentViewModel = viewModel;
            }
        }

        private void CurrentViewModel_ChangeViewRequest(object sender, ChangeViewRequestEventsArgs e)
        {
            ChangeCurrentViewModel(e.Id);
        }

        private void FillViews()
        {
            // A null service or queue makes the comparison false, so the host falls back to
            // showing no view, the same as for an empty queue.
            if (viewsProcessingService?.ViewsQueue?.Length > 0)
            {
                CurrentViewModel = viewsProcessingService.GetView(0);
            }
            else
            {
                CurrentViewModel = null;
            }
        }

        private void InactiveUserWatcher_UserInactive(object sender, EventArgs e)
        {
            ChangeCurrentViewModel(0);
        }

        private void ViewsProcessingService_ViewsQueueChanged(object sender, EventArgs e)
        {
            FillViews();
        }
    }
}

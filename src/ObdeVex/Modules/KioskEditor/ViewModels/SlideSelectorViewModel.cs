/*
 * Keeps the editor's slide strip. PresentedViews mirrors the order manipulator's ordered slide
 * list, SelectedView mirrors the selection service, and four commands add, delete or move slides
 * through the manipulator. The commands never edit the strip directly; it follows the
 * manipulator's CollectionChanged events, which are replayed on the UI dispatcher, and a
 * SlideCollectionChanged event switches which list is observed. After every command, selection
 * change or strip change, ReevaluateCanExecuteCommandsRules asks the injected rule objects which
 * arrows, delete button and add options to show, and those flags drive the commands' CanExecute.
 */
using ObdeVex.Kiosk.Model;
using ObdeVex.Modules.Kiosk.Services;
using ObdeVex.Modules.KioskEditor.Services;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Input;

namespace ObdeVex.Modules.KioskEditor.ViewModels
{
    // View model associated with steps selector.
    //
    // PresentedViews holds the view models of the slides in their presentation order.
    //
    public class SlideSelectorViewModel : BindableBase
    {
        /// <summary>
        /// Scanned on each re-evaluation, but only entries of type SlideAfterTestRule affect
        /// SlideAfterTest.
        /// </summary>
        private readonly IAddNewSlideRule[] addNewSlideRules;

        private readonly SlidesOrderManipulator slidesOrderManipulator;
        private readonly SlideViewModelRepository slideViewModelRepository;
        private bool canAddSlides;
        private IDeleteSelectedSlideRules deleteSelectedSlideRules;
        private IMoveSelectedSlideRules moveSelectedSlideRules;
        private double scaledResolutionX;
        private double scaledResolutionY;
        private SelectedSlideService selectedSlideService;
        private BindableBase selectedView;
        private bool showDeleteButtonForSelectedView;
        private bool showLeftArrowForSelectedView;
        private bool showRightArrowForSelectedView;
        private bool slideAfterTest;
        private SlidePreviewSettingsService slidePreviewSettingsService;

        public ObservableCollection<BindableBase> PresentedViews { get; } = new ObservableCollection<BindableBase>();

        public SlideSelectorViewModel(
            SlidesOrderManipulator slidesOrderManipulator,
            SlideViewModelRepository slideViewModelRepository,
            SelectedSlideService selectedSlideService,
            IMoveSelectedSlideRules moveSelectedSlideRules,
            IDeleteSelectedSlideRules deleteSelectedSlideRules,
            SlidePreviewSettingsService slidePreviewSettingsService,
            IAddNewSlideRule[] addNewSlideRules)
        {
            this.addNewSlideRules = addNewSlideRules;
            this.slidesOrderManipulator = slidesOrderManipulator;
            // Raised when the manipulator's whole ordered list is replaced; the handler moves the
            // CollectionChanged subscription to the new list.
            slidesOrderManipulator.SlideCollectionChanged += SlidesOrderManipulator_SlideCollectionChanged1;
            // A null list leaves the strip empty and CanAddSlides false until a
            // SlideCollectionChanged event supplies one.
            if (slidesOrderManipulator.SlidesOrdered != null)
            {
                foreach (SlideElement slide in slidesOrderManipulator.SlidesOrdered)
                {
                    // Uses the constructor parameter, because the slideViewModelRepository field
                    // is only assigned further down.
                    PresentedViews.Add(slideViewModelRepository.GetOrCreateViewModel(slide));
                }

                slidesOrderManipulator.SlidesOrdered.CollectionChanged += SlidesOrdered_CollectionChanged;
                CanAddSlides = true;
            }

            this.slideViewModelRepository = slideViewModelRepository;
            this.selectedSlideService = selectedSlideService;
            selectedSlideService.SelectedChanged += SelectedSlideService_SelectedChanged;
            this.moveSelectedSlideRules = moveSelectedSlideRules;
            this.deleteSelectedSlideRules = deleteSelectedSlideRules;
            this.slidePreviewSettingsService = slidePreviewSettingsService;

            slidePreviewSettingsService.SettingsChanged += (source, args) =>
            {
                CalculateScaledResolution();
            };
            CalculateScaledResolution();

            // initialize commands
            AddSlideCommand = new DelegateCommand<Type>(
                (type) =>
                {
                    // The manipulator inserts the new slide relative to the current selection. If
                    // that insertion raises an Add event on SlidesOrdered, the strip gains its
                    // entry there, and selecting the repository's view model for the slide keeps
                    // the selection and the strip on one object.
                    var addedSlide = slidesOrderManipulator.GetInsertedSlide(type, selectedSlideService.SelectedSlide);
                    SelectedView = slideViewModelRepository.GetOrCreateViewModel(addedSlide);
                    ReevaluateCanExecuteCommandsRules();
                });

            // Delete and both moves act on the selection held by the service and can execute only
            // while the matching Show flag is true. The flags are refreshed right after each
            // action.
            DeleteSelectedSlideCommand = new DelegateCommand(
                () =>
                {
                    slidesOrderManipulator.DeleteSlide(selectedSlideService.SelectedSlide);
                    ReevaluateCanExecuteCommandsRules();
                },
                () => ShowDeleteButtonForSelectedView);

            MoveRightSelectedSlideCommand = new DelegateCommand(
                () =>
                {
                    slidesOrderManipulator.MoveSlideRight(selectedSlideService.SelectedSlide);
                    ReevaluateCanExecuteCommandsRules();
                },
                () => ShowRightArrowForSelectedView);

            MoveLeftSelectedSlideCommand = new DelegateCommand(
                () =>
                {
                    slidesOrderManipulator.MoveSlideLeft(selectedSlideService.SelectedSlide);
                    ReevaluateCanExecuteCommandsRules();
                },
                () => ShowLeftArrowForSelectedView);

            // Subscribed only after the initial fill and after the rule fields are set, so seeding
            // PresentedViews above never runs the rule evaluation with null rules.
            PresentedViews.CollectionChanged += PresentedViews_CollectionChanged;

            // Runs last because setting SelectedView re-evaluates the rules, and the flag setters
            // then cast and raise the commands created above.
            SelectCurrentView();
        }

        public ICommand AddSlideCommand { get; }

        public bool CanAddSlides
        {
            get { return canAddSlides; }
            set
            {
                SetProperty(ref canAddSlides, value);
            }
        }

        public ICommand DeleteSelectedSlideCommand { get; }

        public ICommand MoveLeftSelectedSlideCommand { get; }

        public ICommand MoveRightSelectedSlideCommand { get; }

        /// <summary>
        /// Kept as a double, unlike in the preview view model, so no fraction is dropped: 1920 at
        /// 80 percent gives 2400.
        /// </summary>
        public double ScaledResolutionX
        {
            get => scaledResolutionX;
            private set => SetProperty(ref scaledResolutionX, value);
        }

        public double ScaledResolutionY
        {
            get => scaledResolutionY;
            private set => SetProperty(ref scaledResolutionY, value);
        }

        public BindableBase SelectedView
        {
            get { return selectedView; }
            set
            {
                // SelectedView must be nonnull, because is has declarative-breadcrumb behavior,
                // where is no possibility to leave it in "NOT SELECTED" state. There is no need
                // to get back to NOT SELECTED state ever, because while application is running,
                // we always have live document with first slide, so at least one slide able to be
                // set as selected.
                if (value == null)
                {
                    ReevaluateCanExecuteCommandsRules();
                    return;
                }

                // On a real change, the slide model behind the view model is pushed to the
                // selection service. If the service answers with SelectedChanged,
                // SelectCurrentView sets the view model back. When the repository returns the same
                // instance, SetProperty reports no change and the round trip stops.
                var reallyChanged = SetProperty(ref selectedView, value);
                if (reallyChanged)
                {
                    selectedSlideService.SelectedSlide = slideViewModelRepository.GetDescryptor(value);
                    ReevaluateCanExecuteCommandsRules();
                }
            }
        }

        public bool ShowDeleteButtonForSelectedView
        {
            get { return showDeleteButtonForSelectedView; }
            set
            {
                // CanExecuteChanged is raised only when the flag flips, so the bound button
                // re-queries its command just when its state differs; the two arrow flags below
                // follow the same pattern.
                if (SetProperty(ref showDeleteButtonForSelectedView, value))
                {
                    ((DelegateCommand)DeleteSelectedSlideCommand).RaiseCanExecuteChanged();
                }
            }
        }

        public bool ShowLeftArrowForSelectedView
        {
            get { return showLeftArrowForSelectedView; }
            set
            {
                if (SetProperty(ref showLeftArrowForSelectedView, value))
                {
                    ((DelegateCommand)MoveLeftSelectedSlideCommand).RaiseCanExecuteChanged();
                }
            }
        }

        public bool ShowRightArrowForSelectedView
        {
            get { return showRightArrowForSelectedView; }
            set
            {
                if (SetProperty(ref showRightArrowForSelectedView, value))
                {
                    ((DelegateCommand)MoveRightSelectedSlideCommand).RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Written only by ReevaluateCanExecuteCommandsRules from the SlideAfterTestRule verdict.
        /// </summary>
        public bool SlideAfterTest
        {
            get { return slideAfterTest; }
            set
            {
                SetProperty(ref slideAfterTest, value);
            }
        }

        protected SlideSelectorViewModel()
        {
        }

        private void CalculateScaledResolution()
        {
            ScaledResolutionX = slidePreviewSettingsService.ResolutionX / (slidePreviewSettingsService.ScalePercentage / 100.0);
            ScaledResolutionY = slidePreviewSettingsService.ResolutionY / (slidePreviewSettingsService.ScalePercentage / 100.0);
        }

        /// <summary>
        /// Any insert, removal, replacement or clear of the strip re-evaluates the flags, because
        /// the rules receive the whole strip.
        /// </summary>
        private void PresentedViews_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ReevaluateCanExecuteCommandsRules();
        }

        private void ReevaluateCanExecuteCommandsRules()
        {
            // Each rule sees the current strip and selection, and the three flags feed the
            // CanExecute delegates of the delete and move commands.
            ShowRightArrowForSelectedView = moveSelectedSlideRules.CanMoveRight(PresentedViews, SelectedView);
            ShowLeftArrowForSelectedView = moveSelectedSlideRules.CanMoveLeft(PresentedViews, SelectedView);
            ShowDeleteButtonForSelectedView = deleteSelectedSlideRules.CanBeSelectedSlideDeleted(PresentedViews, SelectedView);
            // With several SlideAfterTestRule entries the last one's answer wins. With none,
            // SlideAfterTest keeps its old value, and with no selection it becomes false.
            foreach (var rule in addNewSlideRules)
            {
                if (rule is SlideAfterTestRule)
                {
                    SlideAfterTest = (SlideAfterTestRule)rule is SlideAfterTestRule sat &&
                        selectedView != null &&
                        sat.CanAddSlide(PresentedViews, selectedView);
                }
            }
        }

        private void SelectCurrentView()
        {
            // A null selection is ignored here, leaving the last selected view in place.
            if (selectedSlideService.SelectedSlide != null)
            {
                SelectedView = slideViewModelRepository.GetOrCreateViewModel(selectedSlideService.SelectedSlide);
            }
        }

        private void SelectedSlideService_SelectedChanged(object sender, EventArgs e)
        {
            SelectCurrentView();
        }

        private void SlidesOrdered_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Invoke runs the update synchronously on the UI thread, so PresentedViews, which the
            // view binds to, is only changed there even when the event is raised elsewhere.
            Application.Current.Dispatcher.Invoke(() =>
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        foreach (SlideElement slide in e.NewItems)
                        {
                            // The position is read from the current ordered list, not from the
                            // event, and Insert needs that index to be at most
                            // PresentedViews.Count. Adding D between A and B gives index 1, so the
                            // strip becomes A, D, B.
                            var slideIndex = slidesOrderManipulator.SlidesOrdered.IndexOf(slide);
                            var vm = slideViewModelRepository.GetOrCreateViewModel(slide);
                            PresentedViews.Insert(slideIndex, vm);
                        }

                        break;
                    case NotifyCollectionChangedAction.Remove:
                        foreach (SlideElement removedSlide in e.OldItems)
                        {
                            // Remove finds the entry only if the repository yields a view model
                            // equal to the one inserted earlier for that slide.
                            var removedVm = slideViewModelRepository.GetOrCreateViewModel(removedSlide);
                            PresentedViews.Remove(removedVm);
                        }

                        break;
                    case NotifyCollectionChangedAction.Reset:
                        // Reset empties the strip without reading SlidesOrdered back in.
                        PresentedViews.Clear();
                        break;
                    case NotifyCollectionChangedAction.Move:
                    case NotifyCollectionChangedAction.Replace:
                        // checking if there is difference between not yet published changes and just changed
                        for (int i = 0; i < slidesOrderManipulator.SlidesOrdered.Count; i++)
                        {
                            SlideElement orderedSlide = slidesOrderManipulator.SlidesOrdered[i];
                            BindableBase presentedVm = slideViewModelRepository.GetOrCreateViewModel(orderedSlide);

                            // Overwrites every position whose view model differs. Moving C to the
                            // front of A, B, C takes the strip through C, B, C and then C, A, C to
                            // reach C, A, B. PresentedViews is indexed up to SlidesOrdered.Count,
                            // so both lists must have the same length, which Move and Replace
                            // keep.
                            if (PresentedViews[i] != presentedVm)
                            {
                                PresentedViews[i] = presentedVm;
                            }
                        }

                        break;
                    default:
                        break;
                }
            });
        }

        private void SlidesOrderManipulator_SlideCollectionChanged1(object sender, CollectionChangedEventArgs e)
        {
            // OldItem is null on the first assignment; otherwise the handler is detached so edits
            // to the replaced list no longer reach the strip.
            if (e.OldItem != null)
            {
                e.OldItem.CollectionChanged -= SlidesOrdered_CollectionChanged;
            }

            Application.Current.Dispatcher.Invoke(() =>
            {
                // Cleared on the UI thread before the new list's handler is attached; the new
                // list's existing slides are not copied in here.
                PresentedViews.Clear();
            });
            if (slidesOrderManipulator.SlidesOrdered != null)
            {
                slidesOrderManipulator.SlidesOrdered.CollectionChanged += SlidesOrdered_CollectionChanged;
                CanAddSlides = true;
            }
            else
            {
                CanAddSlides = false;
            }
        }
    }
}

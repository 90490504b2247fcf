/*
 * A WPF control with two data grids that show reading-set view models filtered by the Ear,
 * ConductionType and AidedType dependency properties. Two CollectionViewSource resources use the
 * filter handlers at the bottom, which call CanControlDisplay or CanControlDisplayMaskable.
 * Changing any of those three properties cancels open edits in both grids and refreshes both
 * views, so rows are filtered again against the new values. Selecting a cell starts editing it
 * straight away.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ObdeVex.Common.AudiometryChart.ViewModels;
using ObdeVex.Domain;
using ObdeVex.Model.Audiometry;

namespace ObdeVex.Modules.Audiometer.Controls
{
    public partial class EntryGrid
    {
        /// <summary>
        /// AidedType, ConductionType and Ear share the same change callback. A new value changes
        /// which rows belong in the grids, so any edit still in progress is dropped before the
        /// views are filtered again.
        /// </summary>
        public static readonly DependencyProperty AidedTypeProperty = DependencyProperty.Register(
            "AidedType", typeof (AidedType), typeof (EntryGrid),
            new PropertyMetadata((obj, args) =>
            {
                var control = obj as EntryGrid;
                if (control != null)
                {
                    CancelEdit(control);
                }
            }));

        public static readonly DependencyProperty ConductionTypeProperty = DependencyProperty.Register(
            "ConductionType", typeof (ConductionType), typeof (EntryGrid),
            new PropertyMetadata((obj, args) =>
            {
                var control = obj as EntryGrid;
                if (control != null)
                {
                    CancelEdit(control);
                }
            }));

        public static readonly DependencyProperty EarProperty = DependencyProperty.Register(
            "Ear", typeof (Ear), typeof (EntryGrid),
            new PropertyMetadata((obj, args) =>
            {
                var control = obj as EntryGrid;
                if (control != null)
                {
                    CancelEdit(control);
                }
            }));

        /// <summary>
        /// No metadata is given, so the default is false, the default for bool.
        /// </summary>
        public static readonly DependencyProperty HeaderVisibleProperty = DependencyProperty.Register(
            "HeaderVisible", typeof (bool), typeof (EntryGrid));

        public static readonly DependencyProperty MaskableFilteredTestsProperty =
            DependencyProperty.Register("MaskableFilteredTests",
                typeof (ICollectionView), typeof (EntryGrid));

        public static readonly DependencyProperty MaskingOnlyProperty = DependencyProperty.Register(
            "MaskingOnly", typeof (bool), typeof (EntryGrid), new PropertyMetadata(false));

        public static readonly DependencyProperty ReadonlyProperty = DependencyProperty.Register(
            "Readonly", typeof (bool), typeof (EntryGrid), new PropertyMetadata(false));

        public static readonly DependencyProperty VisibleReadingSetOnlyProperty =
            DependencyProperty.Register("VisibleReadingSetOnly",
                typeof (bool), typeof (EntryGrid), new PropertyMetadata(false));

        public EntryGrid()
        {
            InitializeComponent();
        }

        public AidedType AidedType
        {
            get { return (AidedType) GetValue(AidedTypeProperty); }
            set { SetValue(AidedTypeProperty, value); }
        }

        public ConductionType ConductionType
        {
            get { return (ConductionType) GetValue(ConductionTypeProperty); }
            set { SetValue(ConductionTypeProperty, value); }
        }

        public Ear Ear
        {
            get { return (Ear) GetValue(EarProperty); }
            set { SetValue(EarProperty, value); }
        }

        public bool HeaderVisible
        {
            get { return (bool) GetValue(HeaderVisibleProperty); }
            set { SetValue(HeaderVisibleProperty, value); }
        }

        public bool MaskingOnly
        {
            get { return (bool) GetValue(MaskingOnlyProperty); }
            set { SetValue(MaskingOnlyProperty, value); }
        }

        public bool Readonly
        {
            get { return (bool) GetValue(ReadonlyProperty); }
            set { SetValue(ReadonlyProperty, value); }
        }

        public bool VisibleReadingSetOnly
        {
            get { return (bool) GetValue(VisibleReadingSetOnlyProperty); }
            set { SetValue(VisibleReadingSetOnlyProperty, value); }
        }

        /// <summary>
        /// DataGrid.CancelEdit is called twice on each grid: the first call ends a cell edit and
        /// the second ends the row edit still open around it. Refreshing each view runs its filter
        /// handler again for every item.
        /// </summary>
        private static void CancelEdit(EntryGrid eg)
        {
            eg.ConductionDataGrid.CancelEdit();
            eg.ConductionDataGrid.CancelEdit();

            eg.MaskingDataGrid.CancelEdit();
            eg.MaskingDataGrid.CancelEdit();

            ((CollectionViewSource) eg.Resources["VisibleReadingSetsViewSource"]).View?.Refresh();
            ((CollectionViewSource) eg.Resources["MaskableVisibleReadingSetsViewSource"])?.View?.Refresh();
        }

        /// <summary>
        /// Accepts an item only if it is a BaseReadingSetViewModel that is selected and matches Ear
        /// and ConductionType. AidedType must also match, except for bone conduction, where it is
        /// ignored. For example, a selected bone reading set for the same ear passes even when its
        /// AidedType differs from the control's.
        /// </summary>
        private bool CanControlDisplay(object x)
        {
            var viewModel = x as BaseReadingSetViewModel;
            return viewModel != null && viewModel.IsSelected &&
                   viewModel.Ear == Ear &&
                   viewModel.ConductionType == ConductionType &&
                   (viewModel.AidedType == AidedType || viewModel.ConductionType == ConductionType.Bone);
        }

        /// <summary>
        /// Narrower than CanControlDisplay: the item must also be a
        /// MaskableToneReadingSetViewModel, so other reading sets never appear in the masking view.
        /// </summary>
        private bool CanControlDisplayMaskable(object obj)
        {
            return CanControlDisplay(obj) &&
                   obj is MaskableToneReadingSetViewModel;
        }

        /// <summary>
        /// The exact type comparison starts an edit only when the event comes from a DataGridCell
        /// itself, not a row or a subclass. Passing the event to BeginEdit lets one selection open
        /// the editor without a second click.
        /// </summary>
        private void DataGrid_OnSelected(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource.GetType() == typeof (DataGridCell))
            {
                ((DataGrid) sender).BeginEdit(e);
            }
        }

        /// <summary>
        /// Filter handler for the maskable view source; it sets Accepted from the maskable rule.
        /// </summary>
        private void MaskableVisibleReadingSetsViewSourceFilter(object sender, FilterEventArgs e)
        {
            e.Accepted = CanControlDisplayMaskable(e.Item);
        }

        /// <summary>
        /// Filter handler for the general view source; it sets Accepted from CanControlDisplay.
        /// </summary>
        private void VisibleReadingSetsViewSourceFilter(object sender, FilterEventArgs e)
        {
            e.Accepted = CanControlDisplay(e.Item);
        }
    }
}

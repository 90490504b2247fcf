/*
 * Keeps a RichTextBox in step with a CommentSectionViewModel. It follows DataContext changes,
 * moving its PropertyChanged subscription from the old view model to the new one, and puts the
 * view model's FlowDoc into the box whenever that property changes. When the box loses focus, it
 * runs the view model's UpdateDescription command, but only if the command can run and a last test
 * exists.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using ObdeVex.Modules.Common.ViewModels;

namespace ObdeVex.Modules.Common.Views
{
    /// <summary>
    /// Edits the comment of the shown test's session. A rich text box's document cannot be bound,
    /// so the view shows the view model's document and saves it when the box loses focus.
    /// </summary>
    public partial class CommentSectionView : UserControl
    {
        private CommentSectionViewModel viewModel;

        public CommentSectionView()
        {
            InitializeComponent();
            DataContextChanged += CommentSectionView_DataContextChanged;
        }

        private void CommentBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (viewModel?.UpdateDescription?.CanExecute(null) == true && viewModel.LastTest != null)
            {
                viewModel.UpdateDescription.Execute(null);
            }
        }

        private void CommentSectionView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unsubscribing first keeps a replaced view model from still pushing documents into
            // this box.
            if (viewModel != null)
            {
                viewModel.PropertyChanged -= ViewModel_PropertyChanged;
            }

            viewModel = DataContext as CommentSectionViewModel;
            if (viewModel != null)
            {
                viewModel.PropertyChanged += ViewModel_PropertyChanged;
                ShowDocument();
            }
        }

        private void ShowDocument()
        {
            // The reference check skips reassigning the document already shown, and a null FlowDoc
            // leaves the current document in place.
            if (viewModel.FlowDoc != null && !ReferenceEquals(CommentBox.Document, viewModel.FlowDoc))
            {
                CommentBox.Document = viewModel.FlowDoc;
            }
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CommentSectionViewModel.FlowDoc))
            {
                ShowDocument();
            }
        }
    }
}

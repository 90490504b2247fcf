/*
 * Code-behind for a text box paired with a suggestion list. The arrow keys move the list
 * selection. Return, or a click on an item, copies that item's text into the text box. Selection
 * changes scroll the chosen item into view. The list is sorted by its items' Length property, so
 * shorter suggestions appear first.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Bralera.Common.Controls.SuggestionTextBox
{
    /// <summary>
    /// Interaction logic for SuggestionTextBoxView.xaml
    /// </summary>
    public partial class SuggestionTextBoxView
    {
        public SuggestionTextBoxView()
        {
            InitializeComponent();
            // Sorting by the "Length" property path orders string items by character count, so a
            // suggestion of three characters appears before one of five.
            SuggestionsListView.Items.SortDescriptions.Add(new SortDescription("Length", ListSortDirection.Ascending));
            SuggestionsListView.SelectionChanged += OnListViewSelectionChanged;
        }

        private void ItemTextBlock_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBlock textBlock)
            {
                MainTextBox.Text = textBlock.Text;
                // The caret moves to the end so further typing appends to the chosen suggestion.
                MainTextBox.CaretIndex = MainTextBox.Text.Length;
            }
        }

        private void MainTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Down)
            {
                // From no selection (-1), the first Down press selects index 0.
                SuggestionsListView.SelectedIndex++;
                return;
            }

            if (e.Key == Key.Up)
            {
                int newIndex = SuggestionsListView.SelectedIndex - 1;
                // At index 0, Up keeps the current selection instead of clearing it. With no
                // selection, -2 is rejected and the index stays -1.
                SuggestionsListView.SelectedIndex = newIndex < 0 ? SuggestionsListView.SelectedIndex : newIndex;
                return;
            }

            if (e.Key == Key.Return && SuggestionsListView.SelectedItem != null)
            {
                MainTextBox.Text = SuggestionsListView.SelectedItem.ToString();
                MainTextBox.CaretIndex = MainTextBox.Text.Length;
            }
        }

        private void OnListViewSelectionChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs)
        {
            if (SuggestionsListView.SelectedItem != null)
            {
                // This keeps an item selected by keyboard visible when it lies outside the list's
                // scrolled area.
                SuggestionsListView.ScrollIntoView(SuggestionsListView.SelectedItem);
            }
        }
    }
}

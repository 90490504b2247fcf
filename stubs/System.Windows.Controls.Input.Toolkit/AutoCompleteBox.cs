// Stand-in for the WPF Toolkit's AutoCompleteBox (not served here), written from its caller (part 009's
// SelectionChangedBehaviour): a text box that completes from its items and reports the chosen one.

namespace System.Windows.Controls
{
	/// <summary>
	/// An editable combo box: typing completes from the items, and choosing one raises
	/// <see cref="Selector.SelectionChanged"/> with it as <see cref="Selector.SelectedItem"/>.
	/// </summary>
	public class AutoCompleteBox : ComboBox
	{
		public AutoCompleteBox()
		{
			IsEditable = true;
			IsTextSearchEnabled = true;
		}
	}
}

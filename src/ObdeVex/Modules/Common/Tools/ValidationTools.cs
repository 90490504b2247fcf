using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace ObdeVex.Modules.Common.Tools
{
    public static class ValidationTools
    {
        /// <summary>
        /// Removes from the text box's text every character the pattern matches, keeping the caret
        /// where it was in the remaining text.
        /// </summary>
        public static void RestrictTextBox(TextBox textBox, string regexOfForbiddenChars)
        {
            string text = textBox.Text ?? string.Empty;
            string allowed = Regex.Replace(text, regexOfForbiddenChars, string.Empty);
            if (allowed == text)
            {
                return;
            }

            int caret = textBox.CaretIndex;
            int removedBeforeCaret = caret - Regex.Replace(text.Substring(0, caret), regexOfForbiddenChars, string.Empty).Length;
            textBox.Text = allowed;
            textBox.CaretIndex = caret - removedBeforeCaret;
        }
    }
}

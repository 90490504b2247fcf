// Stand-in for WpfRxControls (not served here), written from its callers: a text box that lists the
// suggestions of its provider for the typed text and takes the picked one as its token.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace WpfRxControls
{
    public delegate void TokenChangedEventHandler(object sender, IAutoCompleteQueryResult token);

    /// <summary>
    /// Typing asks <see cref="QueryResultProvider"/> for suggestions, shown in a list below the
    /// box; picking one makes it the <see cref="SelectedToken"/> and raises
    /// <see cref="TokenChanged"/>.
    /// </summary>
    public class AutoCompleteTokenizingTextBox : Control
    {
        public static readonly DependencyProperty QueryResultProviderProperty =
            DependencyProperty.Register(nameof(QueryResultProvider), typeof(AutoCompleteQueryResultProvider),
                typeof(AutoCompleteTokenizingTextBox));

        public static readonly DependencyProperty SelectedTokenProperty =
            DependencyProperty.Register(nameof(SelectedToken), typeof(IAutoCompleteQueryResult),
                typeof(AutoCompleteTokenizingTextBox), new PropertyMetadata(null, OnSelectedTokenChanged));

        private readonly TextBox textBox = new TextBox();
        private readonly ListBox suggestions = new ListBox();
        private readonly Popup popup = new Popup();
        private IDisposable pendingQuery;
        private bool showingToken;

        public AutoCompleteTokenizingTextBox()
        {
            var panel = new StackPanel();
            panel.Children.Add(textBox);
            popup.Child = suggestions;
            popup.PlacementTarget = textBox;
            popup.Placement = PlacementMode.Bottom;
            panel.Children.Add(popup);
            AddVisualChild(panel);
            AddLogicalChild(panel);
            root = panel;

            textBox.TextChanged += TextBox_TextChanged;
            suggestions.SelectionChanged += Suggestions_SelectionChanged;
        }

        public event TokenChangedEventHandler TokenChanged;

        public AutoCompleteQueryResultProvider QueryResultProvider
        {
            get => (AutoCompleteQueryResultProvider)GetValue(QueryResultProviderProperty);
            set => SetValue(QueryResultProviderProperty, value);
        }

        public IAutoCompleteQueryResult SelectedToken
        {
            get => (IAutoCompleteQueryResult)GetValue(SelectedTokenProperty);
            set => SetValue(SelectedTokenProperty, value);
        }

        private readonly FrameworkElement root;

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index) => root;

        protected override Size MeasureOverride(Size constraint)
        {
            root.Measure(constraint);
            return root.DesiredSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            root.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }

        private static string TextOf(IAutoCompleteQueryResult token)
        {
            if (token == null)
            {
                return string.Empty;
            }
            return token.GetType().GetProperty("Title")?.GetValue(token) as string ?? token.ToString();
        }

        private static void OnSelectedTokenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (AutoCompleteTokenizingTextBox)d;
            box.showingToken = true;
            box.textBox.Text = TextOf((IAutoCompleteQueryResult)e.NewValue);
            box.showingToken = false;
            box.TokenChanged?.Invoke(box, (IAutoCompleteQueryResult)e.NewValue);
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (showingToken)
            {
                return;
            }

            pendingQuery?.Dispose();
            AutoCompleteQueryResultProvider provider = QueryResultProvider;
            if (provider == null || string.IsNullOrEmpty(textBox.Text))
            {
                popup.IsOpen = false;
                return;
            }

            pendingQuery = provider.GetResults(new AutoCompleteQuery(textBox.Text))
                .Subscribe(new ResultObserver(this));
        }

        private void ShowResults(IEnumerable<IAutoCompleteQueryResult> results)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                List<IAutoCompleteQueryResult> list = results?.ToList() ?? new List<IAutoCompleteQueryResult>();
                suggestions.ItemsSource = list.Select(r => new KeyValuePair<string, IAutoCompleteQueryResult>(TextOf(r), r)).ToList();
                suggestions.DisplayMemberPath = "Key";
                popup.IsOpen = list.Count > 0;
            }));
        }

        private void Suggestions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suggestions.SelectedItem is KeyValuePair<string, IAutoCompleteQueryResult> picked)
            {
                popup.IsOpen = false;
                SelectedToken = picked.Value;
            }
        }

        private sealed class ResultObserver : IObserver<IEnumerable<IAutoCompleteQueryResult>>
        {
            private readonly AutoCompleteTokenizingTextBox box;

            public ResultObserver(AutoCompleteTokenizingTextBox box)
            {
                this.box = box;
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }

            public void OnNext(IEnumerable<IAutoCompleteQueryResult> value)
            {
                box.ShowResults(value);
            }
        }
    }
}

using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace ObdeVex.Modules.Common.Views
{
    /// <summary>
    /// A popup that blocks the window while its view model works: once shown it runs the view
    /// model's <c>DoWork</c> command (which closes the popup when done), and a click on it runs the
    /// view model's <c>MouseDown</c> command.
    /// </summary>
    public partial class BlockingWorkView : UserControl
    {
        private static readonly DependencyProperty DoWorkProperty =
            DependencyProperty.Register("DoWork", typeof(ICommand), typeof(BlockingWorkView));

        public BlockingWorkView()
        {
            InitializeComponent();
            SetBinding(DoWorkProperty, new Binding("DoWork"));
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The work runs once, when the popup is first shown.
            Loaded -= OnLoaded;
            var doWork = (ICommand)GetValue(DoWorkProperty);
            if (doWork != null && doWork.CanExecute(null))
            {
                doWork.Execute(null);
            }
        }
    }
}

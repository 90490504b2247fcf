using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ObdeVex.Modules.Common.Controls
{
    /// <summary>
    /// Shows the path from the root to the selected node, one button a node; a click on a node
    /// raises <see cref="CrumbClicked"/> with it.
    /// </summary>
    public partial class BreadcrumbBar : UserControl
    {
        private IParent selectedItem;

        public BreadcrumbBar()
        {
            InitializeComponent();
        }

        public event BreadcrumbDelegate CrumbClicked;

        public IParent SelectedItem
        {
            get => selectedItem;
            set
            {
                selectedItem = value;
                var path = new List<IParent>();
                for (IParent node = value; node != null; node = node.Parent)
                {
                    path.Insert(0, node);
                }
                Crumbs.ItemsSource = path;
            }
        }

        private void Crumb_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as FrameworkElement)?.DataContext is IParent node)
            {
                CrumbClicked?.Invoke(this, node);
            }
        }
    }
}

/*
 * Code-behind for the comments settings view; it only loads its XAML and sets no sort hint.
 */
using Prism.Regions;
using System.Windows;
using System.Windows.Controls;

namespace ObdeVex.Modules.Common.Views
{
    /// <summary>
    /// Interaction logic for CommentsSettingsView.xaml
    /// </summary>
    public partial class CommentsSettingsView : UserControl
    {
        public CommentsSettingsView()
        {
            InitializeComponent();
        }    
    }
}

/*
 * A view whose content and behaviour all come from its XAML; the code only loads it.
 */
using System.Windows;
using System.Windows.Controls;
using Prism.Ioc;
using Prism.Regions;

namespace ObdeVex.Modules.Common.Views
{
    public partial class ExitButtonDialogHostView : UserControl
    {
        public ExitButtonDialogHostView()
        {
            InitializeComponent();
        }
    }
}

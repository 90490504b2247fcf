/*
 * Code-behind whose constructor loads the control's XAML-defined content.
 */
using System.Windows.Controls;

namespace ObdeVex.Modules.Common.Resources
{
  public partial class DomainIconsSheet : UserControl
  {
    public DomainIconsSheet()
    {
      InitializeComponent();
    }
  }
}

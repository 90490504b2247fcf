// Stand-in for MahApps.Metro's BaseMetroTabControl (the library is not served here), written from its callers:
// a plain TabControl that derived tab controls build on.
using System.Windows.Controls;

namespace MahApps.Metro.Controls
{
    public abstract class BaseMetroTabControl : TabControl
    {
    }
}

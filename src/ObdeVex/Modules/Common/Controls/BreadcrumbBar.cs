/*
 * Callback signature that receives a BreadcrumbBar and the IParent node it concerns.
 */
using System.Windows;
using System.Windows.Controls;

namespace ObdeVex.Modules.Common.Controls
{
    public delegate void BreadcrumbDelegate(BreadcrumbBar bar, IParent Node);
}

// Part of the MahApps.Metro stand-in (the MahApps.Metro library is not served here): the XAML namespace its callers' XAML uses.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]
[assembly: XmlnsPrefix("http://metro.mahapps.com/winfx/xaml/controls", "mah")]

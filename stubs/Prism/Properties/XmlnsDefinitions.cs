// Part of the Prism stand-in (the Prism library is not served here): the XAML namespace its callers' XAML uses.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Unity")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Regions")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Mvvm")]
[assembly: XmlnsPrefix("http://prismlibrary.com/", "prism")]

/*
 * Extends the MahApps.Metro tab control with two dependency properties: TopBackground, which
 * defaults to a transparent brush, and TopContent, which defaults to null. The class declares the
 * template parts PART_TopContentPresenter and PART_SelectedContentHost. The static constructor
 * registers both properties and overrides the default style key, so WPF looks up a style keyed to
 * this type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MahApps.Metro.Controls;

namespace Bralera.Common.Controls
{
    [TemplatePart(Name = "PART_TopContentPresenter", Type = typeof(ContentPresenter))]
    [TemplatePart(Name = "PART_SelectedContentHost", Type = typeof(ContentPresenter))]
    public class TabControlWithTopContent : BaseMetroTabControl
    {
        public static readonly DependencyProperty TopBackgroundProperty;
        public static readonly DependencyProperty TopContentProperty;

        static TabControlWithTopContent()
        {
            TopBackgroundProperty = DependencyProperty.Register("TopBackground", typeof(Brush), typeof(TabControlWithTopContent), new PropertyMetadata(Brushes.Transparent));
            TopContentProperty = DependencyProperty.Register("TopContent", typeof(object), typeof(TabControlWithTopContent), new PropertyMetadata(null));
            // Without this override the control keeps the base class's default style, and a
            // template presenting TopContent would not be applied.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TabControlWithTopContent), new FrameworkPropertyMetadata(typeof(TabControlWithTopContent)));

        }

        public Brush TopBackground
        {
            // Bindings and styles set the dependency property directly rather than through this
            // wrapper, so logic added here would be skipped.
            get { return (Brush)GetValue(TopBackgroundProperty); }
            set { SetValue(TopBackgroundProperty, value); }
        }

        public object TopContent
        {
            get => GetValue(TopContentProperty);
            set => SetValue(TopContentProperty, value);
        }
    }
}

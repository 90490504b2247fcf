// Stand-in for MahApps.Metro's DropDownButton (the MahApps.Metro library is not served here), written from its callers.
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// A button that, when clicked, drops down a menu of its <see cref="ItemsSource"/>; each item gets a
    /// MenuItem styled with <see cref="ItemContainerStyle"/> and whose DataContext is the item.
    /// </summary>
    public class DropDownButton : Button
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(DropDownButton), new PropertyMetadata(null));

        public static readonly DependencyProperty ItemContainerStyleProperty =
            DependencyProperty.Register(nameof(ItemContainerStyle), typeof(Style), typeof(DropDownButton), new PropertyMetadata(null));

        private readonly ContextMenu menu = new ContextMenu { Placement = PlacementMode.Bottom };

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public Style ItemContainerStyle
        {
            get => (Style)GetValue(ItemContainerStyleProperty);
            set => SetValue(ItemContainerStyleProperty, value);
        }

        protected override void OnClick()
        {
            base.OnClick();
            menu.ItemContainerStyle = ItemContainerStyle;
            menu.ItemsSource = ItemsSource;
            menu.PlacementTarget = this;
            menu.IsOpen = true;
        }
    }
}

/*
 * Attached properties that show or collapse a UI element depending on which ear it stands for and
 * which ear is being presented. Both properties share the same change logic: it reads both values
 * back from the element and sets Visibility to Visible when the presented ear is Both or matches
 * the element's current ear, otherwise Collapsed. Because either change reruns the whole check,
 * the two properties can be set in any order.
 */
namespace ObdeVex.Modules.Audiometer.Controls.Helpers;

using System.Windows;

using ObdeVex.Domain;

internal static class AttachedEarsToVisibility
{
    #region Dependency Properties

    #region Ear Current Dependency Property

    /// <summary>
    /// Example: CurrentEar Left with PresentedEar Right collapses the element, and switching
    /// PresentedEar to Both shows it again.
    /// </summary>
    public static readonly DependencyProperty CurrentEarProperty =
        DependencyProperty.RegisterAttached(
            "CurrentEar",
            typeof(Ear),
            typeof(AttachedEarsToVisibility),
            new PropertyMetadata((target, args) =>
            {
                var presentedEar = (Ear)target.GetValue(PresentedEarProperty);
                var currentEar = (Ear)target.GetValue(CurrentEarProperty);

                // Both shows every element whatever its CurrentEar, so no per-ear match is needed
                // in that case.
                if (presentedEar == Ear.Both || presentedEar == currentEar)
                {
                    target.SetValue(UIElement.VisibilityProperty, Visibility.Visible);
                }
                else
                {
                    target.SetValue(UIElement.VisibilityProperty, Visibility.Collapsed);
                }
            }));

    public static Ear GetCurrentEar(UIElement element)
    {
        return (Ear)element.GetValue(CurrentEarProperty);
    }

    public static void SetCurrentEar(UIElement element, Ear value)
    {
        // SetCurrentValue changes the value without removing a binding or style setter on the
        // property.
        element.SetCurrentValue(CurrentEarProperty, value);
    }

    #endregion

    #region Presented Ear Dependency Property

    /// <summary>
    /// The callback runs only when the value actually changes, so until one of the two properties
    /// changes the element keeps whatever Visibility it already had.
    /// </summary>
    public static readonly DependencyProperty PresentedEarProperty =
        DependencyProperty.RegisterAttached(
            "PresentedEar",
            typeof(Ear),
            typeof(AttachedEarsToVisibility),
            new PropertyMetadata((target, args) =>
            {
                var presentedEar = (Ear)target.GetValue(PresentedEarProperty);
                var currentEar = (Ear)target.GetValue(CurrentEarProperty);

                if (presentedEar == Ear.Both || presentedEar == currentEar)
                {
                    target.SetValue(UIElement.VisibilityProperty, Visibility.Visible);
                }
                else
                {
                    target.SetValue(UIElement.VisibilityProperty, Visibility.Collapsed);
                }
            }));

    public static Ear GetPresentedEar(UIElement element)
    {
        return (Ear)element.GetValue(PresentedEarProperty);
    }

    public static void SetPresentedEar(UIElement element, Ear value)
    {
        element.SetCurrentValue(PresentedEarProperty, value);
    }

    #endregion

    #endregion
}

using ObdeVex.Modules.Common.Model;
using System.Windows;

namespace ObdeVex.Modules.Common.Printing
{
    /// <summary>
    /// Turns a staging test into a printable view; callers check CanProvideView before building.
    /// </summary>
    public interface IPrintoutViewProvider
    {
        /// <summary>
        /// Ask the provider is there is a implementation for a specific type of staging test
        /// </summary>
        /// <param name="test">The staging test</param>
        bool CanProvideView(StagingTest test, IPrintoutSettingsOverride printoutSettingsOverride = null);

        /// <summary>
        /// Create the view with all the data set out and then give m
        /// e the view
        /// </summary>
        /// <param name="test">The test to transform into the printing document</param>
        PrintoutData BuildPrintoutFrameworkElement(StagingTest test, Rect? printArea = null, IPrintoutSettingsOverride printoutSettingsOverride = null);
    }
}

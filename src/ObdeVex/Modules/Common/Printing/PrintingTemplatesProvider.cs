using System;
using System.Windows;
using ObdeVex.Modules.Common.Views.Printing;

namespace ObdeVex.Modules.Common.Printing
{
    /// <summary>
    /// The templates of the printout headers and footer, for <see cref="PrintoutData"/>. Each shows
    /// its view with the view model given as the header's or footer's data context.
    /// </summary>
    public static class PrintingTemplatesProvider
    {
        /// <summary>
        /// For a <see cref="ViewModels.CombinedPrintHeaderViewModel"/>.
        /// </summary>
        public static DataTemplate CombinedPrintHeaderTemplate { get; } = CreateTemplate(typeof(CombinedPrintHeaderView));

        /// <summary>
        /// For a <see cref="ViewModels.CustomDataPrintPreviewViewModel"/>.
        /// </summary>
        public static DataTemplate CustomDataPrintPreviewTemplate { get; } = CreateTemplate(typeof(CustomDataPrintPreviewView));

        /// <summary>
        /// For a <see cref="ViewModels.FooterViewModel"/>.
        /// </summary>
        public static DataTemplate FooterTemplate { get; } = CreateTemplate(typeof(FooterView));

        private static DataTemplate CreateTemplate(Type viewType)
        {
            var template = new DataTemplate { VisualTree = new FrameworkElementFactory(viewType) };
            // Sealed, the one template can be shared by every printout.
            template.Seal();
            return template;
        }
    }
}

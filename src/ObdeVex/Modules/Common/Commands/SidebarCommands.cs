using Prism.Commands;

namespace ObdeVex.Modules.Common.Commands
{
    /// <summary>
    /// The sidebar's download and print buttons. Each module view registers its own commands
    /// here; only the commands of the active view run.
    /// </summary>
    public class SidebarCommands
    {
        public CompositeCommand DownloadCommand { get; } = new CompositeCommand(true);

        public CompositeCommand PrintCommand { get; } = new CompositeCommand(true);

        public CompositeCommand PrintPdfCommand { get; } = new CompositeCommand(true);
    }
}

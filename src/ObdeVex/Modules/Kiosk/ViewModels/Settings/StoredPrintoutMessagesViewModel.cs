/*
 * Shows how many stored printout data instances the data provider returns, and offers two
 * commands: one to count them again and one to enqueue their sending. The count is first fetched
 * from the constructor without waiting. After that it changes only when RefreshCommand runs.
 */
namespace ObdeVex.Modules.Kiosk.ViewModels.Settings
{
    using ObdeVex.Modules.Kiosk.Services;
    using ObdeVex.Modules.Kiosk.Services.Printing;
    using Prism.Commands;
    using Prism.Mvvm;
    using System.Threading.Tasks;
    using System.Windows.Input;

    /// <summary>
    /// The results kept until sent (KeepPdfUntilSent): how many are stored, and a command that
    /// sends them now instead of at the next five-minute pass.
    /// </summary>
    public class StoredPrintoutMessagesViewModel : BindableBase
    {
        private readonly KioskPrintoutDataProvider kioskPrintoutDataProvider;
        private readonly KioskPrintoutMessageEnqueuer kioskPrintoutMessageEnqueuer;
        private int storedMessagesCount;

        public StoredPrintoutMessagesViewModel(KioskPrintoutDataProvider kioskPrintoutDataProvider, KioskPrintoutMessageEnqueuer kioskPrintoutMessageEnqueuer)
        {
            this.kioskPrintoutDataProvider = kioskPrintoutDataProvider;
            this.kioskPrintoutMessageEnqueuer = kioskPrintoutMessageEnqueuer;
            this.SendStoredMessagesCommand = new DelegateCommand(this.SendStoredMessages);
            this.RefreshCommand = new DelegateCommand(async () => await this.RefreshAsync());
            // The task is not awaited, so the constructor returns with StoredMessagesCount still 0
            // until the provider answers.
            _ = this.RefreshAsync();
        }

        public ICommand RefreshCommand { get; }

        public ICommand SendStoredMessagesCommand { get; }

        public int StoredMessagesCount
        {
            get => this.storedMessagesCount;
            set => this.SetProperty(ref this.storedMessagesCount, value);
        }

        private async Task RefreshAsync()
        {
            // Only the Count of the returned collection is kept; the instances themselves are
            // dropped.
            this.StoredMessagesCount = (await this.kioskPrintoutDataProvider.GetStoredPrintoutDataInstances().ConfigureAwait(false)).Count;
        }

        private void SendStoredMessages()
        {
            // Only enqueues the sending; StoredMessagesCount is not updated here and shows the old
            // number until RefreshCommand runs.
            this.kioskPrintoutMessageEnqueuer.EnqueueStoredPrintoutDataSending();
        }
    }
}

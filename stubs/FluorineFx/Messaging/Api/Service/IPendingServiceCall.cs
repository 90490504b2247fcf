// Stand-in for the FluorineFx library, written from its callers (part 007, ObdeVexModel).

namespace FluorineFx.Messaging.Api.Service
{
    /// <summary>
    /// A remote call whose answer has come back.
    /// </summary>
    public interface IPendingServiceCall
    {
        /// <summary>
        /// The value the service returned, or the fault it reported.
        /// </summary>
        object Result { get; }

        bool IsSuccess { get; }
    }

    /// <summary>
    /// Receives the answer of a remote call.
    /// </summary>
    public interface IPendingServiceCallback
    {
        void ResultReceived(IPendingServiceCall call);
    }
}

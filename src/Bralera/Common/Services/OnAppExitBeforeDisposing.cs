/*
 * A Prism pub-sub event with no payload; subscribers receive it through the event aggregator.
 */
using Prism.Events;

namespace Bralera.Common.Services
{
    public class OnAppExitBeforeDisposing : PubSubEvent {}
}

/*
 * Callback signature for audiogram change notifications, passing only the sender.
 */
namespace ObdeVex.Model.Audiometry
{
    public delegate void AudiogramChangedEventHandler(object sender);
}

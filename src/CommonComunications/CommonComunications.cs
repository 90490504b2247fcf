/*
 * Defines four connection states and an EventArgs subclass that carries one of those states to
 * event handlers.
 */
using System;
namespace CommonComunications
{
    public enum EConnectionState { Ready , Connected, Rejected, Disconnected }
    public class ConnectionStateChangedEventArgs : EventArgs {
        /// <summary>
        /// A public field rather than a property, so any handler can read or overwrite it after
        /// construction.
        /// </summary>
        public 
             EConnectionState connectionState;
        public ConnectionStateChangedEventArgs( 
              EConnectionState connectionState )
            : base() {
            this.connectionState = connectionState;
        }
    }
}

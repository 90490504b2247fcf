/*
 * Lets a control-request handler refuse the request by setting RequestDenied to true.
 */
using System;

namespace TeslaIntegration.DeviceController
{
    public class ControlRequestEventArgs : EventArgs
    {
        public bool RequestDenied { get; set; }
    }
}

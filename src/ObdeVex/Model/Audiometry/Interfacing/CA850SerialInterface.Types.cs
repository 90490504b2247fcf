/*
 * Callback signatures for the CA850 serial interface's read and error events, and the possible
 * outcomes of a device import.
 */
using System.IO.Ports;

namespace ObdeVex.Model.Audiometry.Interfacing
{
    public delegate void DataErrorDelegate( CA850SerialInterface controller, string message );
    public delegate void DataReadDelegate( CA850SerialInterface controller );

    public enum ImportResult {
        Ok,
        IncompatibleDeviceError,
        NoDeviceError
    }
}

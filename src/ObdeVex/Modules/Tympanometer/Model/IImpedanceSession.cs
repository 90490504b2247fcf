/*
 * One ear's impedance session. It holds its tympanometry test, which ear it is and a change flag.
 * It also carries settable metadata: when it was taken, a file name and a serial number.
 */
using System;
using System.Runtime.InteropServices;

namespace ObdeVex.Modules.Tympanometer.Model
{
    [Guid("C3162982-F83B-4d22-92EB-33C24695FA60")]
    public interface IImpedanceSession
    {
        ITympTest TympTest
        {
            get;
        }

        bool IsLeftEar
        {
            get;
        }

        bool HasChanged
        {
            get;
        }

        DateTime Taken
        {
            get;
            set;
        }

        string Filename
        {
            get;
            set;
        }

        string SerialNumber
        {
            get;
            set;
        }
    }
}

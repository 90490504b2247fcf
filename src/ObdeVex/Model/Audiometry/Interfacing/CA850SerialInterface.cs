using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using System.Text.RegularExpressions;

namespace ObdeVex.Model.Audiometry.Interfacing
{
    /// <summary>
    /// Represents a device (850/270) attached to the serial interface
    /// </summary>
    public class CA850SerialInterface : IDisposable
    {
        /// <summary>
        /// Set to null by Dispose.
        /// </summary>
        private SerialPort? port;
        private readonly byte[] buffer;
        private int bufferOffset;

        /// <summary>
        /// Source data ready to be processed
        /// </summary>
        public ICollection<CA850Record> Records { get; set; }

        public CA850SerialInterface(string portName)
        {
            this.Records = new List<CA850Record>();

            // The connection runs at 9600 baud with 8 data bits, no parity and one stop bit.
            this.port = new SerialPort(portName, 9600, Parity.None, 8, StopBits.One);
            this.port.Handshake = Handshake.None;
            this.port.DtrEnable = true; // Needed for Win7 and virtual Serial ports
            this.port.RtsEnable = true; // Needed for Win7 and virtual Serial ports
            // The receive buffer holds 81920 bytes, twice the driver read buffer. Unterminated
            // data beyond that is discarded.
            this.port.ReadBufferSize = 40960;
            this.port.ReadTimeout = 30000;
            // The event is raised for every byte, so lines are assembled from partial reads.
            this.port.ReceivedBytesThreshold = 1;

            this.buffer = new byte[81920];

            BytesReceived = 0;

            port.DataReceived += Port_DataReceived;
            port.ErrorReceived += Port_ErrorReceived;
            port.Open();
            // Discards anything received before opening, so that a partial line does not start the
            // first record.
            port.DiscardInBuffer();
        }

        /// <summary>
        /// Event delegate for when data has been read
        /// </summary>
        public event DataReadDelegate DataRead;

        /// <summary>
        /// Event delegate for when there's been some kind of read error
        /// </summary>
        public event DataErrorDelegate Error;

        /// <summary>
        /// Event delegate for when there's a warning about the data, like a bad CRC
        /// </summary>
        public event DataErrorDelegate Warning;

        public int BytesReceived { get; set; }

        /// <summary>
        /// Looks for an attached device node in the registry 
        /// that matches the given VID/PID strings. Returns a list
        /// of serial port names.
        /// </summary>
        /// <param name="VID">Vendor ID</param>
        /// <param name="PID">Product ID</param>
        public static List<string> ComPortNames(string VID, string PID)
        {
            // Registry device keys are named like "VID_xxxx&PID_yyyy". The dot in the pattern
            // matches any separator character.
            var reg = new Regex(string.Format("^VID_{0}.PID_{1}", VID, PID), RegexOptions.IgnoreCase);
            var res = new List<string>();

            RegistryKey rk1 = Registry.LocalMachine, rk2, rk3, rk4;
            rk2 = rk1.OpenSubKey("SYSTEM\\CurrentControlSet\\Enum");

            foreach (string s in rk2.GetSubKeyNames())
            {
                rk3 = rk2.OpenSubKey(s);

                foreach (string s2 in rk3.GetSubKeyNames())
                {
                    if (reg.Match(s2).Success)
                    {
                        rk4 = rk3.OpenSubKey(s2);

                        foreach (string s3 in rk4.GetSubKeyNames())
                        {
                            RegistryKey rk5 = rk4.OpenSubKey(s3);
                            // This value is read but not used.
                            string location = (string)rk5.GetValue("LocationInformation");
                            RegistryKey rk6 = rk5.OpenSubKey("Device Parameters");
                            res.Add((string)rk6.GetValue("PortName"));
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Returns the serial port name of the first matching USB device
        /// </summary>
        public static string Search()
        {
            // The VID and PID identify the USB-serial adapter being searched for. Indexing the
            // first entry throws when no port is found.
            var list = ComPortNames("0403", "6001");

            return list[0];
        }

        public void Dispose()
        {
            if (this.port != null)
            {
                this.port.Close();
                this.port.Dispose();
                this.port = null;
            }
        }

        #region – Processing Routines –

        /// <summary>
        /// Event handler for data read
        /// </summary>
        private void Port_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                int sz = port!.BytesToRead;

                if (sz == 0) { return; }

                // When the buffer is full with no newline found, the whole buffer is dropped so
                // reading can continue.
                if (bufferOffset >= buffer.Length)
                {
                    bufferOffset = 0;
                    Error?.Invoke(this, "Discarding unterminated serial data");
                }

                int toRead = Math.Min(sz, buffer.Length - bufferOffset);
                int sz2 = port.Read(buffer, bufferOffset, toRead);
                bufferOffset += sz2;

                BytesReceived += sz2;

                // A read that returns fewer bytes than requested is reported but kept.
                if (sz2 != toRead)
                {
                    Error?.Invoke(this, "Mismatch of read sizes " + toRead.ToString() + "," + sz2.ToString());
                }

                ProcessData();
                DataRead?.Invoke(this);
            }
            catch (Exception ex)
            {
                if (Error != null)
                {
                    Error(this, "Error receiving serial data " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Error received when reading from serial port
        /// </summary>
        private void Port_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            if (Error != null)
            {
                Error(this, e.EventType.ToString());
            }
        }

        private void ProcessData()
        {
            // Extracts each newline-terminated line, then shifts the rest of the buffer to the
            // front.
            for (int i = 0; i < bufferOffset; i++)
            {
                if (buffer[i] == '\n')
                {
                    // The line is copied with its CR; Trim in CA850Record removes it.
                    byte[] bytes = new byte[i];
                    Buffer.BlockCopy(buffer, 0, bytes, 0, i);
                    string str = Encoding.UTF8.GetString(bytes);
                    ProcessString(str);

                    // Shifts the whole tail of the buffer left rather than only the valid bytes.
                    // bufferOffset then marks the real end.
                    Buffer.BlockCopy(buffer, i + 1, buffer, 0, buffer.Length - (i + 1));
                    bufferOffset -= i + 1;
                    // The scan restarts at buffer[0] after the i++ step.
                    i = -1;
                }
            }
        }

        private void ProcessString(string str)
        {
            try
            {
                // Restores a field value that arrives as "MPORT" to "IMPORT" before parsing, which
                // changes the text the CRC is checked against.
                str = str.Replace("\"MPORT\"", "\"IMPORT\"");
                Records.Add(new CA850Record(str));
            }
            catch (CA850CRCException)
            {
                Warning?.Invoke(this, "Skipping record with bad CRC");
                return;
            }
        }
        #endregion
    }
}

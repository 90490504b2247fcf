// Stand-in for the PC850 audiometer driver of the Bralera audiometer library (a device's driver, not
// here), written from its callers in part 009: the device over a byte link (IDeviceComm). Commands go
// out as the bytes the callers give (the manual-test frames are the stand-in's own); each byte the
// device sends is one status message. With no link (USBComm finds no PC850 here) the connection
// fails, as for an audiometer that is not connected.

using System;
using System.Collections.Generic;

namespace Bralera.Hardware.Audiometer
{
	/// <summary>
	/// The PC850 models; the default one can run a Bekesy test, the Icon has no 750 Hz.
	/// </summary>
	public enum DeviceType
	{
		PC850,
		Icon
	}

	public class PC850
	{
		private readonly Queue<byte> received = new Queue<byte>();

		public PC850(IDeviceComm connection)
		{
			Connection = connection;
		}

		public DateTime CalibrationDate { get; protected set; }

		public IDeviceComm Connection { get; }

		public string SerialNumber { get; protected set; } = string.Empty;

		public DeviceType Type { get; protected set; }

		/// <summary>
		/// Opens the link; throws <see cref="LostConnectionException"/> when it cannot be opened.
		/// </summary>
		public virtual void Init()
		{
			if (!Connection.IsConnected() && !Connection.Open())
			{
				throw new LostConnectionException();
			}

			Connection.Purge();
		}

		/// <summary>
		/// The next status message the device sent, or null when none is waiting.
		/// </summary>
		public virtual EStatus GetEStatus()
		{
			if (received.Count == 0 && Connection.Queue() > 0)
			{
				foreach (byte b in Connection.Read())
				{
					received.Enqueue(b);
				}
			}

			return received.Count == 0 ? null : new EShortMessage(received.Dequeue());
		}

		/// <summary>
		/// Sets the test frequency of a manual test (frame 255, 0, 80, kHz x 10).
		/// </summary>
		public virtual void SetFrequency(uint frequency)
		{
			SendBytes(new byte[] { 255, 0, 80, (byte)(frequency / 100) });
		}

		/// <summary>
		/// Sets the hearing level of a manual test (frame 255, 0, 81, dB + 10).
		/// </summary>
		public virtual void SetLevel(double level)
		{
			SendBytes(new byte[] { 255, 0, 81, (byte)(level + 10) });
		}

		/// <summary>
		/// Switches the tone of a manual test on or off (frame 255, 0, 82, 1 or 0).
		/// </summary>
		public virtual void SetTone(bool on)
		{
			SendBytes(new byte[] { 255, 0, 82, (byte)(on ? 1 : 0) });
		}

		public virtual void SendBytes(byte[] bytes)
		{
			Connection.Write(bytes);
		}

		public virtual void SendCommand(byte command)
		{
			Connection.Write(new[] { command });
		}
	}

	/// <summary>
	/// A status message of the audiometer.
	/// </summary>
	public abstract class EStatus
	{
	}

	/// <summary>
	/// A message given by its code (test finished, no response, response...).
	/// </summary>
	public class EShortMessage : EStatus
	{
		public EShortMessage(byte message)
		{
			Message = message;
		}

		public byte Message { get; }

		public override string ToString() => "Message " + Message;
	}

	/// <summary>
	/// A tone presentation started (Present true) or ended.
	/// </summary>
	public class EPresent : EStatus
	{
		public EPresent(bool present)
		{
			Present = present;
		}

		public bool Present { get; }
	}

	/// <summary>
	/// The test moved to another frequency.
	/// </summary>
	public class EFreqMessage : EStatus
	{
	}

	public class ELevelChange : EStatus
	{
	}

	public class EResponse : EStatus
	{
	}

	/// <summary>
	/// The USB link to a PC850: with no PC850 attached here it cannot be opened.
	/// </summary>
	public class USBComm : IDeviceComm
	{
		public void CheckConnection()
		{
			throw new USBException();
		}

		public void Close()
		{
		}

		public void Dispose()
		{
		}

		public bool IsConnected() => false;

		public bool Open()
		{
			throw new USBException();
		}

		public void Purge()
		{
		}

		public uint Queue() => 0;

		public byte[] Read() => new byte[0];

		public byte[] Read(uint count) => new byte[0];

		public void SetHW(bool a, bool b)
		{
		}

		public void Write(byte[] data)
		{
			throw new USBException();
		}
	}

	public class USBException : Exception
	{
		public USBException() : base("No PC850 audiometer is connected by USB.")
		{
		}
	}

	public class ResponseTimeoutException : Exception
	{
	}

	public class FaultyInstrumentException : Exception
	{
	}

	public class BadPasswordException : Exception
	{
	}

	public class BadCalibrationDateException : Exception
	{
	}

	public class LostConnectionException : Exception
	{
	}
}

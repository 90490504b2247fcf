// Stand-in for the byte link of the Bralera audiometer library, written from its callers (part 001's
// BelvelixConnection implements it; part 009 opens, uses and disposes it).

using System;

namespace Bralera.Hardware.Audiometer
{
	/// <summary>
	/// A byte link to an audiometer (a cable or a network box).
	/// </summary>
	public interface IDeviceComm : IDisposable
	{
		void CheckConnection();

		void Close();

		bool IsConnected();

		bool Open();

		/// <summary>
		/// Drops what has arrived and was not read yet.
		/// </summary>
		void Purge();

		/// <summary>
		/// The number of bytes waiting to be read.
		/// </summary>
		uint Queue();

		/// <summary>
		/// The bytes waiting to be read.
		/// </summary>
		byte[] Read();

		byte[] Read(uint count);

		/// <summary>
		/// Sets the link's hardware lines.
		/// </summary>
		void SetHW(bool a, bool b);

		void Write(byte[] data);
	}
}

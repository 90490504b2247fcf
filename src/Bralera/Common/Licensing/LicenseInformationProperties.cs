namespace Bralera.Common.Licensing
{
	/// <summary>
	/// Contains information about the license.
	/// </summary>
	public static class LicenseInformationProperties
	{
		/// <summary>
		/// The product key.
		/// </summary>
		public static string ProductKey;

		/// <summary>
		/// Gets the hardware identifier for the current device.
		/// </summary>
		/// <value>
		/// The hardware identifier for the device.
		/// </value>
		public static string DeviceHardwareId;

		public static string HardwareId;

		public static string SaleCustomerName;

		/// <summary>
		/// The static constructor gives every field a non-null value before first use, so readers
		/// see "Debug" and "Disabled" until real license data overwrites them.
		/// </summary>
		static LicenseInformationProperties()
		{
			ProductKey = "Debug";
			DeviceHardwareId = "Disabled";
			// Both stay empty, not null, until assigned.
			HardwareId = string.Empty;
			SaleCustomerName = string.Empty;
		}
	}
}

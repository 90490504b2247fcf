namespace Bralera.Common.Licensing.Model
{
	/// <summary>
	/// The names of the licensed features. They are constants because callers use them as case
	/// labels.
	/// </summary>
	public static class FeatureNames
	{
		public const string Bekesy = "Bekesy";
		public const string NIHL = "NIHL";
		public const string PHL = "PHL";
		public const string Cority = "Cority";
	}
}

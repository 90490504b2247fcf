/*
 * Immutable description of one kiosk app definition, set once by the constructor: file name,
 * display name, icon, and whether it is basic (the isDefault argument).
 */
using System.Windows.Media.Imaging;

namespace ObdeVex.Modules.Kiosk.Model
{
	public class KioskAppDefinitionProperties
	{
		public KioskAppDefinitionProperties(string fileName, string friendlyName, BitmapImage icon, bool isDefault)
		{
			FileName = fileName;
			FriendlyName = friendlyName;
			Icon = icon;
			IsBasicDefinition = isDefault;
		}

		public string FileName { get; }
		public string FriendlyName { get; }
		public BitmapImage Icon { get; }
		public bool IsBasicDefinition { get; }
	}
}

using System.Reflection;

namespace ObdeVex.Modules.KioskEditor.Services
{
	/// <summary>
	/// Helpers shared by the descriptor-backed (preset) settings services.
	/// </summary>
	public static class PresetSettingsHelpers
	{
		/// <summary>
		/// Sets every public property of the service that has a public setter back to the default
		/// of its type (null, false, zero or the first enum value), so values of the previous
		/// descriptor are not kept when the next one is loaded.
		/// </summary>
		public static void ClearData(object settingsService)
		{
			foreach(PropertyInfo property in settingsService.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if(property.GetSetMethod() == null || property.GetIndexParameters().Length != 0)
				{
					continue;
				}

				object defaultValue = property.PropertyType.IsValueType ? System.Activator.CreateInstance(property.PropertyType) : null;
				property.SetValue(settingsService, defaultValue);
			}
		}
	}
}

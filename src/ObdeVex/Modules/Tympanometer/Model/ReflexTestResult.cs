/*
 * Static short codes for a reflex found (1) or not found (0).
 */
namespace ObdeVex.Modules.Tympanometer.Model
{	
 public struct ReflexTestResult
	{
		public static short Found = 1;
		public static short NotFound = 0;
	}
}

/*
 * Orders ReflexTest objects by ascending ImpMeasCond.Frequency for ArrayList.Sort; both arguments
 * are cast to ReflexTest, so any other type throws.
 */
using ObdeVex.Modules.Tympanometer.Model;

namespace ObdeVex.Modules.Tympanometer.Legacy
{
	public class Comp : System.Collections.IComparer
	{
		public int Compare(object x, object y)
		{
			ReflexTest	r1 = (ReflexTest)x;
			ReflexTest	r2 = (ReflexTest)y;
			return r1.ImpMeasCond.Frequency - r2.ImpMeasCond.Frequency;
		}
	}
}

/*
 * Holds a static string-to-int map that stays null until some code assigns it.
 */
using System.Collections.Generic;

internal class CodeIndex
{
	internal static Dictionary<string, int> Lookup;
}

using System.Collections.Generic;

internal class LookupTable
{
    /// <summary>
    /// Starts null; any lookup before it is assigned throws NullReferenceException.
    /// </summary>
    internal static Dictionary<string, int> index;
}

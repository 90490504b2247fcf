/*
 * Holds one shared, ordered list of eleven frequencies; per-frequency replies such as the one
 * GetMax parses are read in this order.
 */
using System.Collections.Generic;

namespace TeslaIntegration.Interfaces
{
    public static class Utilities
    {
        public static List<int> Frequencies = new List<int> { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };
    }
}

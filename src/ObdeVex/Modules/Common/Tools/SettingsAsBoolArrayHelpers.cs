/*
 * Converts between a selected index and a bool array in which one true element marks that choice.
 */
namespace ObdeVex.Modules.Common.Tools
{
    public static class SettingsAsBoolArrayHelpers
    {
        public static int GetTrueElementIndex(bool[] array)
        {
            for(int i = 0; i < array.Length; i++)
            {
                if(array[i] == true)
                {
                    return i;
                }
            }

            return -1;
        }

        public static bool[] SetBooleanArray(int trueElementIndex, int elementsCount)
        {
            var result = new bool[elementsCount];

            // An index outside 0 to elementsCount-1 throws IndexOutOfRangeException.
            result[trueElementIndex] = true;

            return result;
        }
    }
}

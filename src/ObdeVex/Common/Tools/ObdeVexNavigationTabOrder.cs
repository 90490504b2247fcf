/*
 * Navigation view order keys, held as strings numbered 1 to 5, from the database selector through
 * the immitance reflex selector.
 */
namespace ObdeVex.Common.Tools
{
     public static class ObdeVexNavigationTabOrder
     {
          public const string DatabaseSelectorViewOrder = "1";
          public const string AudiometryToneSelectorViewOrder = "2";
          public const string AudiometrySpeechSelectorViewOrder = "3";
          public const string ImmitanceTympanometrySelectorViewOrder = "4";
          public const string ImmitanceReflexSelectorViewOrder = "5";
     }
}

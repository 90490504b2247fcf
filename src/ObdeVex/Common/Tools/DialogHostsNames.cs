/*
 * Dialog host identifiers; nameof makes each constant's value equal to its own name.
 */
namespace ObdeVex.Common.Tools
{
     public static class DialogHostsNames
     {
          public const string HorizontallyStretchDialogHost = nameof(HorizontallyStretchDialogHost);
          public const string MainDialogHost = nameof(MainDialogHost);
     }
}

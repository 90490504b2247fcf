/*
 * Static accessors that return the current ContextScope from ContextRoot and the IContextHandle
 * taken from that scope, fetching the scope again on each call.
 */
# pragma warning disable CA2219, CA2254, CS8073, CS0168, CS8765
#nullable disable
namespace ContextServices
{
  using System.Runtime.CompilerServices;

  internal static class ContextProvider
  {
    /// <summary>
    /// NoInlining keeps this accessor a separate call rather than letting the JIT inline it into
    /// callers.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    public static ContextScope Context()
    {
      return ContextRoot.aSNcC0imM2();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [SpecialName]
    public static IContextHandle ContextHandle()
    {
      return ContextProvider.Context().auThTj49DK();
    }
  }
}

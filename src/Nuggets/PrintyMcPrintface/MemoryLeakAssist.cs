/*
 * Forces pending WPF layout work to run on the current thread's dispatcher, either through
 * reflection or by waiting on the dispatcher queue.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Threading;

namespace Nuggets.PrintyMcPrintface
{
  internal static class MemoryLeakAssist
  {
    public static void HotFix1()
    {
      var contextLayoutManager = Assembly.GetAssembly(typeof(UIElement)).GetType("System.Windows.ContextLayoutManager");
      // Calls the non-public static From method to get the layout manager tied to the current
      // dispatcher, then runs its non-public UpdateLayout.
      var from = contextLayoutManager.InvokeMember("From", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.InvokeMethod, null, null, new object[] { Dispatcher.CurrentDispatcher });
      contextLayoutManager.InvokeMember("UpdateLayout", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod, null, from, null);
    }

    public static void HotFix2()
    {
      // A synchronous Invoke of an empty callback at SystemIdle priority returns only after queued
      // operations of higher priority have been processed.
      Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.SystemIdle, new DispatcherOperationCallback(_ => null), null);
    }
  }
}

/*
 * Polls every 100 ms for a visible top-level window with a given class and title that belongs to
 * the browser window's process, and raises an event with its handle once one is found. Start
 * resets the pass count and enables the timer. Polling stops when a window is found, on Stop, or
 * once the pass count reaches the page timeout divided by 100. Listeners are added and removed
 * without locks through compare-exchange. The Elapsed handler of this System.Timers.Timer runs on
 * a pool thread, and listeners are called there.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Security;
using System.Security.Permissions;
using System.Security.Principal;
using System.Runtime.ExceptionServices;
using Microsoft.Win32.SafeHandles;

public sealed class WindowWaitMonitor
{
  private int m_NumPasses;
  private EventHandler<WindowHandleEventArgs2> m_TimeoutFound;
  private Timer m_Timer = new Timer();

  private MacroHost m_Runtime;

  public WindowWaitMonitor(MacroHost runtime)
  {
    this.SetEngine(runtime);

    this.m_Timer.Interval = 100;
    this.m_Timer.Elapsed += (y, x) =>
    {
      this.m_NumPasses++;
      // Reaching the limit disables the timer, but the current pass still searches. For example, a
      // page timeout of 30000 allows 300 passes.
      if (this.m_NumPasses >= this.GetMaxTicks()) { this.m_Timer.Enabled = false; }

      IntPtr handle = IntPtr.Zero;

      // With a null parent and start handle, FindWindowEx returns only the first matching
      // top-level window, and only that window is checked.
      handle = NativeMethods.FindWindowEx(IntPtr.Zero, handle, StringTable.act(-1313128006), SystemFileLocator.GetPrimaryLibraryVersion());
      if (handle == IntPtr.Zero) { return; }

      uint processIDExpected = 0;
      NativeMethods.GetWindowThreadProcessId(this.GetEngine().GetBrowserHandle(), out processIDExpected);

      uint processIDReal = 0;
      NativeMethods.GetWindowThreadProcessId(handle, out processIDReal);

      // A match needs both visibility and the same process id as the browser window.
      if (NativeMethods.IsWindowVisible(handle) && (processIDReal == processIDExpected))
      {
        // The timer is disabled before the event is raised, so polling ends with the first find.
        this.m_Timer.Enabled = false;
        RaiseTimeoutFound(handle);
        return;
      }
    };
  }

  public MacroHost GetEngine()
  {
    return this.m_Runtime;
  }

  public void SetEngine(MacroHost runtime)
  {
    this.m_Runtime = runtime;
  }

  internal int GetMaxTicks()
  {
    return this.GetEngine().GetAutomationHost().GetPageTimeout() / 100;
  }

  public void AddProgressListener(EventHandler<WindowHandleEventArgs2> value)
  {
    // The compare-exchange retries whenever another thread changed the field between the read and
    // the swap, so concurrent adds are not lost.
    EventHandler<WindowHandleEventArgs2> handler = this.m_TimeoutFound;
    EventHandler<WindowHandleEventArgs2> xchg;
    do
    {
      xchg = handler;
      EventHandler<WindowHandleEventArgs2> newEvent = (EventHandler<WindowHandleEventArgs2>)Delegate.Combine(xchg, value);
      handler = System.Threading.Interlocked.CompareExchange(ref this.m_TimeoutFound, newEvent, xchg);
    }
    while ((object)handler != (object)xchg);
  }

  public void RemoveProgressListener(EventHandler<WindowHandleEventArgs2> value)
  {
    EventHandler<WindowHandleEventArgs2> handler = this.m_TimeoutFound;
    EventHandler<WindowHandleEventArgs2> xchg;
    do
    {
      xchg = handler;
      // Delegate.Remove leaves the list unchanged when the handler is not in it.
      EventHandler<WindowHandleEventArgs2> newEvent = (EventHandler<WindowHandleEventArgs2>)Delegate.Remove(xchg, value);
      handler = System.Threading.Interlocked.CompareExchange(ref this.m_TimeoutFound, newEvent, xchg);
    }
    while ((object)handler != (object)xchg);
  }

  public void Start()
  {
    // Resetting the count gives each Start a full timeout window.
    this.m_NumPasses = 0;
    this.m_Timer.Enabled = true;
  }

  public void Stop()
  {
    this.m_Timer.Enabled = false;
  }

  private void RaiseTimeoutFound(IntPtr value)
  {
    if (this.m_TimeoutFound != null)
    {
      this.m_TimeoutFound(this, new WindowHandleEventArgs2(value));
    }
  }
}

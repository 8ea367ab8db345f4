/*
 * Event data carrying one window handle, readable by anyone but set only inside this class.
 */
using System;

public sealed class WindowHandleEventArgs : EventArgs
{
  private IntPtr windowHandle;

  public IntPtr GetWindowHandle()
  {
    return this.windowHandle;
  }

  private void SetWindowHandle(IntPtr handle)
  {
    this.windowHandle = handle;
  }
}

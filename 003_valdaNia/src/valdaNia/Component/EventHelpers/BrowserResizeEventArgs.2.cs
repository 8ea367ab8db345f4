using System;
using System.Drawing;

namespace valdaNia.Component.EventHelpers
{
  /// <summary>
  /// Carries the new browser size to resize handlers.
  /// </summary>
  public sealed class BrowserResizeEventArgs : EventArgs
  {
    private Size size;

    public Size Size
    {
      get
      {
        return size;
      }
    }

    internal void SetSize(Size value)
    {
      size = value;
    }
  }
}

namespace valdaNia.Component.EventHelpers
{
  /// <summary>
  /// Carries the requested top-most state of the browser.
  /// </summary>
  public sealed class BrowserTopMostEventArgs
  {
    private bool topMost;

    public bool TopMost
    {
      get
      {
        return topMost;
      }
    }

    internal void SetTopMost(bool value)
    {
      topMost = value;
    }
  }
}

using System;

namespace valdaNia.Component.EventHelpers
{
  /// <summary>
  /// Handlers can set the password but only internal code can read it.
  /// </summary>
  public sealed class MasterPasswordEventArgs : EventArgs
  {
    private string masterPassword;

    internal string GetPassword()
    {
      return masterPassword;
    }

    public string MasterPassword
    {
      set
      {
        masterPassword = value;
      }
    }
  }
}

/*
 * Shows the nag form modally over the given owner with the days, remote mode and blocking flag,
 * then disposes it and returns the dialog result.
 */
using System.Windows.Forms;

namespace valdaNia.WinUI.Common.Helpers
{
  public static class NaggingHelper
  {
    public enum Remote { No = 0, CommandLine, ScrInterface };
    
    public static DialogResult ShowNagScreen(int daysUp, Control owner, Remote remote = Remote.No, bool block = true)
    {
      var ret = DialogResult.None;
      using (var nf = new NagForm { Remote = remote, DaysUp = daysUp, Block = block })
        ret = nf.ShowDialog(owner);
      return ret;
    }
  }
}

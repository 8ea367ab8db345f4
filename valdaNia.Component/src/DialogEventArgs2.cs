using System;

/// <summary>
/// Dialog close result arguments.
/// </summary>
public sealed class DialogEventArgs2 : EventArgs
{
  private DialogCloseResult mCloseResult;

  public DialogCloseResult GetCloseResult()
  {
    return mCloseResult;
  }

  public void SetCloseResult(DialogCloseResult value)
  {
    mCloseResult = value;
  }
};

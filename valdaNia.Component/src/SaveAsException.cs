using System;

/// <summary>
/// Exception, which is thrown to report
/// an unexpected error of a save step
/// </summary>
internal class SaveAsException : Exception
{
  private int errorCode;
  private PageStep owner;
  private bool isFatal;

  public int GetErrorCode()
  {
    return errorCode;
  }

  private void SetErrorCode(int value)
  {
    errorCode = value;
  }

  public PageStep GetOwner()
  {
    return owner;
  }

  private void SetOwner(PageStep value)
  {
    owner = value;
  }

  public bool IsFatal()
  {
    return isFatal;
  }

  private void SetFatal(bool value)
  {
    isFatal = value;
  }
}

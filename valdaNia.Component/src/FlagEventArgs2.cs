/*
 * Event data holding two Boolean flags that callers can only read; only the private setters change
 * them.
 */
using System;

public sealed class FlagEventArgs2 : EventArgs
{
    private Boolean _MiddleButton;
    private Boolean _newWindow;

    public Boolean GetFirstFlag()
    {
        return _MiddleButton;
    }
    private void SetMiddleButton(Boolean value)
    {
        _MiddleButton = value;
    }

    public Boolean GetSecondFlag()
    {
        return _newWindow;
    }

    private void SetNewWindow(Boolean value)
    {
        _newWindow = value;
    }
}

/*
 * Event data holding an enabled flag and two integers; only private setters write the fields, so
 * outside code can read the values but never change them, and unset values read as false and zero.
 */
using System;

public sealed class ChangeEventArgs : EventArgs
{
    private bool _enabled;
    private int _firstValue;
    private int _secondValue;

    public bool GetEnabled()
    {
        return this._enabled;
    }

    private void SetEnabled(bool value)
    {
        this._enabled = value;
    }

    public int GetFirstValue()
    {
        return this._firstValue;
    }

    private void SetFirstValue(int value)
    {
        this._firstValue = value;
    }

    public int GetSecondValue()
    {
        return this._secondValue;
    }

    private void SetSecondValue(int value)
    {
        this._secondValue = value;
    }
}

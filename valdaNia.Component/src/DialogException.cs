/*
 * Exception that carries an ErrorCode, stored and read back through a setter and getter pair.
 */
using System;

sealed class DialogException : Exception
{
    private ErrorCode _errInfo;

    public ErrorCode GetDetails()
    {
        return this._errInfo;
    }

    public void SetDetails(ErrorCode errInfo)
    {
        this._errInfo = errInfo;
    }
}

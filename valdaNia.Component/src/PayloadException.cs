/*
 * Exception holding any payload object, settable only through its private setter.
 */
using System;

internal sealed class PayloadException : Exception
{
    private object m_Payload;

    public object GetPayload()
    {
        return this.m_Payload;
    }

    private void SetPayload(object value)
    {
        this.m_Payload = value;
    }
}

/*
 * Event data pairing a PositionalException with a Macro. The exception is fixed at construction,
 * while the macro can be replaced through SetSecond.
 */
using System;
using System.Diagnostics.CodeAnalysis;


internal sealed class SelectionEventArgs : EventArgs
{
    private PositionalException exception;
    private Macro macro;
    public SelectionEventArgs(PositionalException exception, Macro macro) { this.exception = exception; this.macro = macro; }
    public PositionalException GetFirst() { return exception; }
    public Macro GetSecond() { return macro; }
    public void SetSecond(Macro value) { macro = value; }
}

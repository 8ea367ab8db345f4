using System;
using System.Runtime.InteropServices;

/// <summary>
/// Sequential layout keeps the four Int32 fields in declaration order, so the class can be passed
/// where a native RECT of 16 bytes is expected.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
sealed class NativeRect
{
    ///<summary>
    ///Defines the x-coordinate of upper-left corner.
    ///</summary>
    public Int32 Left;
    ///<summary>
    ///Defines the y-coordinate of upper-left corner.
    ///</summary>
    public Int32 Top;
    ///<summary>
    ///Defines the x-coordinate of lower-right corner.
    ///</summary>
    public Int32 Right;
    ///<summary>
    ///Defines the y-coordinate of lower-right corner.
    ///</summary>
    public Int32 Bottom;

    /// <summary>
    /// No check that right is at least left or bottom at least top; width and height come out
    /// negative if callers swap them.
    /// </summary>
    public NativeRect(Int32 left, Int32 top, Int32 right, Int32 bottom)
    {
        this.Left = left;
        this.Top = top;
        this.Right = right;
        this.Bottom = bottom;
    }
}

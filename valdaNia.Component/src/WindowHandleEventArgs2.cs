/*
 * Event data holding one window handle, set once by the constructor through a private setter.
 */
using System;

public sealed class WindowHandleEventArgs2 : EventArgs
{
	private IntPtr handle;
	public WindowHandleEventArgs2(IntPtr value)
	{
		this.SetHandle(value);
	}
	public IntPtr Handle()
	{
		return this.handle;
	}
	private void SetHandle(IntPtr value)
	{
		this.handle = value;
	}
}

/*
 * Event data with one handled flag, settable only inside this class.
 */
using System;

public sealed class StateEventArgs : EventArgs
{
	private bool handled;
	public bool IsHandled()
	{
		return this.handled;
	}

	private void SetHandled(bool value)
	{
		this.handled = value;
	}
}

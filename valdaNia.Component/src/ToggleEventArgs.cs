/*
 * Event data holding one flag, which only the class itself can set.
 */
using System;

public sealed class ToggleEventArgs : EventArgs
{
	private bool flagged;
	public bool Flagged()
	{
		return this.flagged;
	}
	private void SetFlagged(bool value)
	{
		this.flagged = value;
	}
}

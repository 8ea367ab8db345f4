using System;

public sealed class IndexEventArgs : EventArgs
{
	private int index;

	public int GetIndex()
	{
		return index;
	}

	public void SetIndex(int state)
	{
		index = state;
	}
}

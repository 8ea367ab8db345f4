using System;

public sealed class PageNavigatedEventArgs : EventArgs
{
	public PageStep Page;

	private int index;

	public PageNavigatedEventArgs(PageStep page, int state)
	{
		Page = page;
		SetState(state);
	}

	public int GetIndex()
	{
		return index;
	}

	private void SetState(int state)
	{
		index = state;
	}
}

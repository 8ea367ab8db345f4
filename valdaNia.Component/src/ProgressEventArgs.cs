/*
 * Mutable event data for progress reports: a message, title and numeric code, plus cancelled and
 * handled flags that any handler can set through the setters.
 */
using System;

public sealed class ProgressEventArgs : EventArgs
{
	string message;
	string title;
	int code;
	bool cancelled;
	bool handled;

	public string Message()
	{
		return this.message;
	}

	public void SetMessage(string value)
	{
		this.message = value;
	}

	public string Title()
	{
		return this.title;
	}

	public void SetTitle(string value)
	{
		this.title = value;
	}

	public int Code()
	{
		return this.code;
	}

	public void SetCode(int value)
	{
		this.code = value;
	}

	public bool IsCancelled()
	{
		return this.cancelled;
	}

	public void SetCancelled(bool value)
	{
		this.cancelled = value;
	}

	public bool IsHandled()
	{
		return this.handled;
	}

	public void SetHandled(bool value)
	{
		this.handled = value;
	}
}

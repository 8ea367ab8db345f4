/*
 * Event data pairing a file entry with an integer status, both assigned only inside this class.
 */
using System;

public sealed class ResultEventArgs : EventArgs
{
	private FileEntry request;

	private int status;

	public FileEntry Request()
	{
		return this.request;
	}

	private void SetRequest(FileEntry value)
	{
		this.request = value;
	}

	public int Status()
	{
		return this.status;
	}

	private void SetStatus(int value)
	{
		this.status = value;
	}
}

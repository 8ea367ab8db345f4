/*
 * Cancelable event data describing a URL prompt. URL, title, message, caption, silent flag, reason
 * and timeout are public fields. Cancel starts false, so a handler must set it to cancel.
 */
using System.ComponentModel;

public sealed class UrlCancelEventArgs : CancelEventArgs
{
	public string Url;

	public string Title;

	public string Message;

	public string Caption;

	public bool IsSilent;

	public CancelReason Reason;

	public int Timeout;

	public UrlCancelEventArgs(string url, string title, string message, string caption, bool isSilent, int reason, int timeout)
	{
		this.Url = url;
		this.Title = title;
		this.Message = message;
		this.Caption = caption;
		this.Timeout = timeout;
		this.IsSilent = isSilent;
		// The integer is cast without a range check, so a value outside CancelReason is kept as
		// given.
		this.Reason = (CancelReason) reason;
		this.Cancel = false;
	}
}

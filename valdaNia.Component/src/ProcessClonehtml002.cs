/*
 * Holds two helpers. ValueMap maps names to patterns and prints itself as key:pattern pairs joined
 * by a separator. ControlInvoker runs actions on the thread that owns a Windows Forms control when
 * the caller is on another thread, and runs them directly otherwise. For one browser kind it can
 * also run a command from inside a synthetic click on a freshly created page element.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using mshtml;

internal sealed class ValueMap : Dictionary<string, PatternRegex>
{
	public override string ToString()
	{
		List<string> list = new List<string>();
		foreach (KeyValuePair<string, PatternRegex> item in this)
		{
			// Each entry prints as key, a colon, then the pattern text; for example "user" with
			// pattern "a.*" gives "user:a.*".
			list.Add(item.Key + ':' + item.Value.GetPattern());
		}
		return string.Join(StringTable.Get(-1313122751), list.ToArray());
	}
}
public sealed class ControlInvoker
{
	private Control control;

	private IntPtr handle;

	public Control GetControl()
	{
		return control;
	}

	public void SetControl(Control control)
	{
		this.control = control;
		// Reading Handle creates the control's window handle if it does not exist yet, so the
		// handle is captured at once.
		SetHandle(control.Handle);
	}

	public IntPtr GetHandle()
	{
		return handle;
	}

	private void SetHandle(IntPtr handle)
	{
		this.handle = handle;
	}

	public bool IsInvokeRequired()
	{
		// Returns false when there is no control, its handle is not created yet, or it is
		// disposed; the action then runs on the calling thread.
		if (GetControl() != null && GetControl().IsHandleCreated && !GetControl().IsDisposed)
		{
			return GetControl().InvokeRequired;
		}
		return false;
	}

	public void Invoke(Action action)
	{
		Exception ex = null;
		if (IsInvokeRequired())
		{
			// The action's exception is caught on the UI thread and thrown again on the calling
			// thread after Invoke returns.
			GetControl().Invoke((Action)delegate
			{
				try
				{
					action();
				}
				catch (Exception ex2)
				{
					ex = ex2;
				}
			});
			if (ex != null)
			{
				throw ex;
			}
		}
		else
		{
			action();
		}
	}

	public void BeginInvoke(Action action)
	{
		Exception ex = null;
		if (IsInvokeRequired())
		{
			GetControl().BeginInvoke((Action)delegate
			{
				try
				{
					action();
				}
				catch (Exception ex2)
				{
					ex = ex2;
				}
			});
			if (ex != null)
			{
				throw ex;
			}
		}
		else
		{
			action();
		}
	}

	public void InvokeOnClick(IHTMLWindow2 document, Action command)
	{
		// Every other browser kind runs the command directly. For IEPluginNew the command runs
		// from an onclick handler fired by invoking a method on a new element. Messages are pumped
		// so the handler can run before the using block detaches the sink.
		if (MacroHost.GetProductKind() != BrowserKind.IEPluginNew)
		{
			command();
			return;
		}
		IHTMLDocument2 document2 = BrowserDocuments.GetWindowDocument(document);
		IHTMLElement element = document2.createElement(StringTable.Get(-1313123713));
		using (ComEventSink.AttachToElement(HtmlEventKind.onclick, (IHTMLElement2)element, OnClick))
		{
			ElementHelper.InvokeMethod(element, StringTable.Get(-1313121512), true);
			BrowserNavigator.PumpMessages(ApartmentFlags.None);
		}
		void OnClick(object sender, IHTMLEventObj2 eventObject)
		{
			command();
		}
	}
}

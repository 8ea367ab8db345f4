/*
 * Forwards events to handlers: each public method checks its own delegate field and, when one is
 * assigned, calls it with no arguments. Methods declared void simply skip the call when no handler
 * is set. Methods declared bool pass the handler's result back to their caller, or return false
 * when nothing is assigned. The internal constructor clears the cookie field to 0 and every
 * delegate field to null. Because of that, a new instance does nothing until code in the same
 * assembly assigns handlers, and each event can be enabled on its own.
 */
namespace mshtml
{
	using System.Runtime.InteropServices;
	using System.Runtime.InteropServices.ComTypes;
	using System.Runtime.CompilerServices;
	using Microsoft.Win32;

	#region HTMLInputTextElementEvents_SinkHelper.

	[ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed partial class HTMLInputTextElementEvents_SinkHelper 
	{
		/// <summary>
		/// Handlers receive no arguments, so anything about the event that a handler needs must be
		/// looked up elsewhere rather than taken from this call.
		/// </summary>
		public void onselect()
		{
			// The null check makes a missing handler a silent no-op instead of a
			// NullReferenceException; every void event method in this class follows the same
			// check-then-invoke shape.
			if (m_onselectDelegate != null) 
				m_onselectDelegate();
		}
		public void onload()
		{
			if (m_onloadDelegate != null) 
				m_onloadDelegate();
		}
		public void onerror()
		{
			if (m_onerrorDelegate != null) 
				m_onerrorDelegate();
		}
		public void onabort()
		{
			if (m_onabortDelegate != null) 
				m_onabortDelegate();
		}
		public void ondragleave()
		{
			if (m_ondragleaveDelegate != null) 
				m_ondragleaveDelegate();
		}
		/// <summary>
		/// First of the bool-returning events: the caller gets back exactly what the handler
		/// returns, and false when the field is null, so "no handler" and "handler returned false"
		/// look the same to the caller.
		/// </summary>
		public bool ondrop()
		{
			if (m_ondropDelegate != null) 
				return m_ondropDelegate();
			else 
				return false;
		}
		public bool onbeforecut()
		{
			if (m_onbeforecutDelegate != null) 
				return m_onbeforecutDelegate();
			else 
				return false;
		}
		public bool oncut()
		{
			if (m_oncutDelegate != null) 
				return m_oncutDelegate();
			else 
				return false;
		}
		public bool onbeforecopy()
		{
			if (m_onbeforecopyDelegate != null) 
				return m_onbeforecopyDelegate();
			else 
				return false;
		}
		public bool oncopy()
		{
			if (m_oncopyDelegate != null) 
				return m_oncopyDelegate();
			else 
				return false;
		}
		public bool onbeforepaste()
		{
			if (m_onbeforepasteDelegate != null) 
				return m_onbeforepasteDelegate();
			else 
				return false;
		}
		public bool onpaste()
		{
			if (m_onpasteDelegate != null) 
				return m_onpasteDelegate();
			else 
				return false;
		}
		/// <summary>
		/// Same pattern as ondrop; for example, with no handler this returns false, and with a
		/// handler that returns true it returns true.
		/// </summary>
		public bool oncontextmenu()
		{
			if (m_oncontextmenuDelegate != null) 
				return m_oncontextmenuDelegate();
			else 
				return false;
		}
		public void onrowsdelete()
		{
			if (m_onrowsdeleteDelegate != null) 
				m_onrowsdeleteDelegate();
		}
		public void onrowsinserted()
		{
			if (m_onrowsinsertedDelegate != null) 
				m_onrowsinsertedDelegate();
		}
		public void oncellchange()
		{
			if (m_oncellchangeDelegate != null) 
				m_oncellchangeDelegate();
		}
		public void onreadystatechange()
		{
			if (m_onreadystatechangeDelegate != null) 
				m_onreadystatechangeDelegate();
		}
		public void onbeforeeditfocus()
		{
			if (m_onbeforeeditfocusDelegate != null) 
				m_onbeforeeditfocusDelegate();
		}
		public void onlayoutcomplete()
		{
			if (m_onlayoutcompleteDelegate != null) 
				m_onlayoutcompleteDelegate();
		}
		public void onpage()
		{
			if (m_onpageDelegate != null) 
				m_onpageDelegate();
		}
		/// <summary>
		/// The before-activation and before-deactivation pair both report a bool, while the
		/// matching onactivate and ondeactivate further down are void, so only the "before" steps
		/// hand a result back to the caller.
		/// </summary>
		public bool onbeforedeactivate()
		{
			if (m_onbeforedeactivateDelegate != null) 
				return m_onbeforedeactivateDelegate();
			else 
				return false;
		}
		public bool onbeforeactivate()
		{
			if (m_onbeforeactivateDelegate != null) 
				return m_onbeforeactivateDelegate();
			else 
				return false;
		}
		public void onmove()
		{
			if (m_onmoveDelegate != null) 
				m_onmoveDelegate();
		}
		public bool oncontrolselect()
		{
			if (m_oncontrolselectDelegate != null) 
				return m_oncontrolselectDelegate();
			else 
				return false;
		}
		public bool onmovestart()
		{
			if (m_onmovestartDelegate != null) 
				return m_onmovestartDelegate();
			else 
				return false;
		}
		public void onmoveend()
		{
			if (m_onmoveendDelegate != null) 
				m_onmoveendDelegate();
		}
		public bool onresizestart()
		{
			if (m_onresizestartDelegate != null) 
				return m_onresizestartDelegate();
			else 
				return false;
		}
		public void onresizeend()
		{
			if (m_onresizeendDelegate != null) 
				m_onresizeendDelegate();
		}
		public void onmouseenter()
		{
			if (m_onmouseenterDelegate != null) 
				m_onmouseenterDelegate();
		}
		public void onmouseleave()
		{
			if (m_onmouseleaveDelegate != null) 
				m_onmouseleaveDelegate();
		}
		/// <summary>
		/// Unlike the other mouse events here, which are void, the wheel event returns the
		/// handler's bool, or false with no handler.
		/// </summary>
		public bool onmousewheel()
		{
			if (m_onmousewheelDelegate != null) 
				return m_onmousewheelDelegate();
			else 
				return false;
		}
		public void onactivate()
		{
			if (m_onactivateDelegate != null) 
				m_onactivateDelegate();
		}
		public void ondeactivate()
		{
			if (m_ondeactivateDelegate != null) 
				m_ondeactivateDelegate();
		}
		public void onfocusin()
		{
			if (m_onfocusinDelegate != null) 
				m_onfocusinDelegate();
		}
		public void onfocusout()
		{
			if (m_onfocusoutDelegate != null) 
				m_onfocusoutDelegate();
		}
		/// <summary>
		/// onchange returns a bool, while onpropertychange is void, so only onchange reports a
		/// result back to its caller.
		/// </summary>
		public bool onchange()
		{
			if (m_onchangeDelegate != null) 
				return m_onchangeDelegate();
			else 
				return false;
		}
		public bool onhelp()
		{
			if (m_onhelpDelegate != null) 
				return m_onhelpDelegate();
			else 
				return false;
		}
		/// <summary>
		/// Trace: if m_onclickDelegate is null the method returns false; if it is assigned to a
		/// handler that returns true, the method returns true. No other state is touched in either
		/// case.
		/// </summary>
		public bool onclick()
		{
			if (m_onclickDelegate != null) 
				return m_onclickDelegate();
			else 
				return false;
		}
		public bool ondblclick()
		{
			if (m_ondblclickDelegate != null) 
				return m_ondblclickDelegate();
			else 
				return false;
		}
		/// <summary>
		/// Key events differ in shape: onkeypress returns the handler's bool, while onkeydown and
		/// onkeyup below are void and report nothing back.
		/// </summary>
		public bool onkeypress()
		{
			if (m_onkeypressDelegate != null) 
				return m_onkeypressDelegate();
			else 
				return false;
		}
		/// <summary>
		/// Void, so the handler's return type here must be void; assigning a bool-returning handler
		/// would not match this call.
		/// </summary>
		public void onkeydown()
		{
			if (m_onkeydownDelegate != null) 
				m_onkeydownDelegate();
		}
		public void onkeyup()
		{
			if (m_onkeyupDelegate != null) 
				m_onkeyupDelegate();
		}
		public void onmouseout()
		{
			if (m_onmouseoutDelegate != null) 
				m_onmouseoutDelegate();
		}
		public void onmouseover()
		{
			if (m_onmouseoverDelegate != null) 
				m_onmouseoverDelegate();
		}
		public void onmousemove()
		{
			if (m_onmousemoveDelegate != null) 
				m_onmousemoveDelegate();
		}
		public void onmousedown()
		{
			if (m_onmousedownDelegate != null) 
				m_onmousedownDelegate();
		}
		public void onmouseup()
		{
			if (m_onmouseupDelegate != null) 
				m_onmouseupDelegate();
		}
		public bool onselectstart()
		{
			if (m_onselectstartDelegate != null) 
				return m_onselectstartDelegate();
			else 
				return false;
		}
		public void onfilterchange()
		{
			if (m_onfilterchangeDelegate != null) 
				m_onfilterchangeDelegate();
		}
		/// <summary>
		/// Of the drag events, ondragstart, ondrag, ondragenter, ondragover and ondrop return a
		/// bool, while ondragend and ondragleave are void.
		/// </summary>
		public bool ondragstart()
		{
			if (m_ondragstartDelegate != null) 
				return m_ondragstartDelegate();
			else 
				return false;
		}
		/// <summary>
		/// onbeforeupdate, onerrorupdate and onrowexit return bools, while onafterupdate and
		/// onrowenter are void.
		/// </summary>
		public bool onbeforeupdate()
		{
			if (m_onbeforeupdateDelegate != null) 
				return m_onbeforeupdateDelegate();
			else 
				return false;
		}
		public void onafterupdate()
		{
			if (m_onafterupdateDelegate != null) 
				m_onafterupdateDelegate();
		}
		public bool onerrorupdate()
		{
			if (m_onerrorupdateDelegate != null) 
				return m_onerrorupdateDelegate();
			else 
				return false;
		}
		public bool onrowexit()
		{
			if (m_onrowexitDelegate != null) 
				return m_onrowexitDelegate();
			else 
				return false;
		}
		public void onrowenter()
		{
			if (m_onrowenterDelegate != null) 
				m_onrowenterDelegate();
		}
		public void ondatasetchanged()
		{
			if (m_ondatasetchangedDelegate != null) 
				m_ondatasetchangedDelegate();
		}
		public void ondataavailable()
		{
			if (m_ondataavailableDelegate != null) 
				m_ondataavailableDelegate();
		}
		public void ondatasetcomplete()
		{
			if (m_ondatasetcompleteDelegate != null) 
				m_ondatasetcompleteDelegate();
		}
		public void onlosecapture()
		{
			if (m_onlosecaptureDelegate != null) 
				m_onlosecaptureDelegate();
		}
		public void onpropertychange()
		{
			if (m_onpropertychangeDelegate != null) 
				m_onpropertychangeDelegate();
		}
		public void onscroll()
		{
			if (m_onscrollDelegate != null) 
				m_onscrollDelegate();
		}
		public void onfocus()
		{
			if (m_onfocusDelegate != null) 
				m_onfocusDelegate();
		}
		public void onblur()
		{
			if (m_onblurDelegate != null) 
				m_onblurDelegate();
		}
		public void onresize()
		{
			if (m_onresizeDelegate != null) 
				m_onresizeDelegate();
		}
		public bool ondrag()
		{
			if (m_ondragDelegate != null) 
				return m_ondragDelegate();
			else 
				return false;
		}
		public void ondragend()
		{
			if (m_ondragendDelegate != null) 
				m_ondragendDelegate();
		}
		public bool ondragenter()
		{
			if (m_ondragenterDelegate != null) 
				return m_ondragenterDelegate();
			else 
				return false;
		}
		/// <summary>
		/// ondragover is the last forwarder in the class and follows the same rule: the handler's
		/// result, or false when none is set.
		/// </summary>
		public bool ondragover()
		{
			if (m_ondragoverDelegate != null) 
				return m_ondragoverDelegate();
			else 
				return false;
		}
		/// <summary>
		/// Internal, so only code in this assembly can create an instance, and each new instance
		/// starts with every handler unassigned.
		/// </summary>
		internal HTMLInputTextElementEvents_SinkHelper()
		{
			// The cookie starts at 0; none of the event methods read or change it.
			m_dwCookie			= 0;
			// Each delegate is set to null here, so until a handler is assigned the matching event
			// method either does nothing or returns false.
			m_onselectDelegate = null;
			m_onloadDelegate = null;
			m_onerrorDelegate = null;
			m_onabortDelegate = null;
			m_ondragleaveDelegate = null;
			m_ondropDelegate = null;
			m_onbeforecutDelegate = null;
			m_oncutDelegate = null;
			m_onbeforecopyDelegate = null;
			m_oncopyDelegate = null;
			m_onbeforepasteDelegate = null;
			m_onpasteDelegate = null;
			m_oncontextmenuDelegate = null;
			m_onrowsdeleteDelegate = null;
			m_onrowsinsertedDelegate = null;
			m_oncellchangeDelegate = null;
			m_onreadystatechangeDelegate = null;
			m_onbeforeeditfocusDelegate = null;
			m_onlayoutcompleteDelegate = null;
			m_onpageDelegate = null;
			m_onbeforedeactivateDelegate = null;
			m_onbeforeactivateDelegate = null;
			m_onmoveDelegate = null;
			m_oncontrolselectDelegate = null;
			m_onmovestartDelegate = null;
			m_onmoveendDelegate = null;
			m_onresizestartDelegate = null;
			m_onresizeendDelegate = null;
			m_onmouseenterDelegate = null;
			m_onmouseleaveDelegate = null;
			m_onmousewheelDelegate = null;
			m_onactivateDelegate = null;
			m_ondeactivateDelegate = null;
			m_onfocusinDelegate = null;
			m_onfocusoutDelegate = null;
			m_onchangeDelegate = null;
			m_onhelpDelegate = null;
			m_onclickDelegate = null;
			m_ondblclickDelegate = null;
			m_onkeypressDelegate = null;
			m_onkeydownDelegate = null;
			m_onkeyupDelegate = null;
			m_onmouseoutDelegate = null;
			m_onmouseoverDelegate = null;
			m_onmousemoveDelegate = null;
			m_onmousedownDelegate = null;
			m_onmouseupDelegate = null;
			m_onselectstartDelegate = null;
			m_onfilterchangeDelegate = null;
			m_ondragstartDelegate = null;
			m_onbeforeupdateDelegate = null;
			m_onafterupdateDelegate = null;
			m_onerrorupdateDelegate = null;
			m_onrowexitDelegate = null;
			m_onrowenterDelegate = null;
			m_ondatasetchangedDelegate = null;
			m_ondataavailableDelegate = null;
			m_ondatasetcompleteDelegate = null;
			m_onlosecaptureDelegate = null;
			m_onpropertychangeDelegate = null;
			m_onscrollDelegate = null;
			m_onfocusDelegate = null;
			m_onblurDelegate = null;
			m_onresizeDelegate = null;
			m_ondragDelegate = null;
			m_ondragendDelegate = null;
			m_ondragenterDelegate = null;
			// All delegate fields used by the event methods above are cleared in this list; any
			// new event method needs its field added here too so it starts out unassigned like the
			// rest.
			m_ondragoverDelegate = null;
		}
	}
	#endregion

}

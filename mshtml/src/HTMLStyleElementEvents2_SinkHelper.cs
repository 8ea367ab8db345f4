/*
 * Routes HTML event callbacks to .NET handlers by implementing the HTMLStyleElementEvents2
 * interface with one method per event, each forwarding its IHTMLEventObj argument to a matching
 * public event field. All 64 callbacks test their field for null before invoking it, so an event
 * with no subscribers is a no-op. Of these, 38 return void and only run the handlers, while 26
 * return bool and pass back the handler result, or true when nothing is attached. The constructor
 * is internal, so only code in this assembly creates instances. The public int m_dwCookie is
 * zeroed at construction and not otherwise touched here.
 */
using System.Runtime.InteropServices;

namespace mshtml {
	#region Event Sink Helper
	/// <summary>
	/// ClassInterfaceType.None stops COM interop from generating a class interface, so COM clients
	/// see the object only through the interfaces it implements, here HTMLStyleElementEvents2. The
	/// FHidden type library flag marks the type as hidden in type library browsers. The class is
	/// sealed, so the dispatch methods below cannot be overridden.
	/// </summary>
	[TypeLibType(((short)(TypeLibTypeFlags.FHidden))), ClassInterface(ClassInterfaceType.None)]
		public sealed class HTMLStyleElementEvents2_SinkHelper : mshtml.HTMLStyleElementEvents2 {
			#region Fields
			
			/// <summary>
			/// Public and written only by the constructor, which sets it to 0; no method in this
			/// class reads it, so any other value comes from code outside this class.
			/// </summary>
			public int m_dwCookie;
			
			/// <summary>
			/// Each event is a field-like event: inside this class it reads as a delegate that can
			/// be null-tested and invoked, while outside code can only add or remove handlers with
			/// += and -=. Removing the last handler sets the field back to null, which sends the
			/// matching callback down its no-handler path again.
			/// </summary>
			public event HTMLElementEvents2_ondragleaveEventHandler m_ondragleaveDelegate;
			
			/// <summary>
			/// Bool-returning events behave like multicast delegates: with several subscribers,
			/// every handler runs in subscription order but only the last one's return value
			/// reaches the caller. For example, if handlers returning false and then true are both
			/// attached, ondrop returns true.
			/// </summary>
			public event HTMLElementEvents2_ondropEventHandler m_ondropDelegate;
			
			public event HTMLElementEvents2_onbeforecutEventHandler m_onbeforecutDelegate;
			
			public event HTMLElementEvents2_oncutEventHandler m_oncutDelegate;
			
			public event HTMLElementEvents2_onbeforecopyEventHandler m_onbeforecopyDelegate;
			
			public event HTMLElementEvents2_oncopyEventHandler m_oncopyDelegate;
			
			public event HTMLElementEvents2_onbeforepasteEventHandler m_onbeforepasteDelegate;
			
			public event HTMLElementEvents2_onpasteEventHandler m_onpasteDelegate;
			
			public event HTMLElementEvents2_oncontextmenuEventHandler m_oncontextmenuDelegate;
			
			public event HTMLElementEvents2_onrowsdeleteEventHandler m_onrowsdeleteDelegate;
			
			public event HTMLElementEvents2_onrowsinsertedEventHandler m_onrowsinsertedDelegate;
			
			public event HTMLElementEvents2_oncellchangeEventHandler m_oncellchangeDelegate;
			
			public event HTMLElementEvents2_onreadystatechangeEventHandler m_onreadystatechangeDelegate;
			
			public event HTMLElementEvents2_onlayoutcompleteEventHandler m_onlayoutcompleteDelegate;
			
			public event HTMLElementEvents2_onpageEventHandler m_onpageDelegate;
			
			public event HTMLElementEvents2_onmouseenterEventHandler m_onmouseenterDelegate;
			
			public event HTMLElementEvents2_onmouseleaveEventHandler m_onmouseleaveDelegate;
			
			public event HTMLElementEvents2_onactivateEventHandler m_onactivateDelegate;
			
			public event HTMLElementEvents2_ondeactivateEventHandler m_ondeactivateDelegate;
			
			public event HTMLElementEvents2_onbeforedeactivateEventHandler m_onbeforedeactivateDelegate;
			
			public event HTMLElementEvents2_onbeforeactivateEventHandler m_onbeforeactivateDelegate;
			
			public event HTMLElementEvents2_onfocusinEventHandler m_onfocusinDelegate;
			
			public event HTMLElementEvents2_onfocusoutEventHandler m_onfocusoutDelegate;
			
			public event HTMLElementEvents2_onmoveEventHandler m_onmoveDelegate;
			
			public event HTMLElementEvents2_oncontrolselectEventHandler m_oncontrolselectDelegate;
			
			public event HTMLElementEvents2_onmovestartEventHandler m_onmovestartDelegate;
			
			public event HTMLElementEvents2_onmoveendEventHandler m_onmoveendDelegate;
			
			public event HTMLElementEvents2_onresizestartEventHandler m_onresizestartDelegate;
			
			public event HTMLElementEvents2_onresizeendEventHandler m_onresizeendDelegate;
			
			public event HTMLElementEvents2_onmousewheelEventHandler m_onmousewheelDelegate;
			
			public event HTMLElementEvents2_onloadEventHandler m_onloadDelegate;
			
			public event HTMLElementEvents2_onerrorEventHandler m_onerrorDelegate;
			
			public event HTMLElementEvents2_onhelpEventHandler m_onhelpDelegate;
			
			public event HTMLElementEvents2_onclickEventHandler m_onclickDelegate;
			
			public event HTMLElementEvents2_ondblclickEventHandler m_ondblclickDelegate;
			
			public event HTMLElementEvents2_onkeypressEventHandler m_onkeypressDelegate;
			
			public event HTMLElementEvents2_onkeydownEventHandler m_onkeydownDelegate;
			
			public event HTMLElementEvents2_onkeyupEventHandler m_onkeyupDelegate;
			
			public event HTMLElementEvents2_onmouseoutEventHandler m_onmouseoutDelegate;
			
			public event HTMLElementEvents2_onmouseoverEventHandler m_onmouseoverDelegate;
			
			public event HTMLElementEvents2_onmousemoveEventHandler m_onmousemoveDelegate;
			
			public event HTMLElementEvents2_onmousedownEventHandler m_onmousedownDelegate;
			
			public event HTMLElementEvents2_onmouseupEventHandler m_onmouseupDelegate;
			
			public event HTMLElementEvents2_onselectstartEventHandler m_onselectstartDelegate;
			
			public event HTMLElementEvents2_onfilterchangeEventHandler m_onfilterchangeDelegate;
			
			public event HTMLElementEvents2_ondragstartEventHandler m_ondragstartDelegate;
			
			public event HTMLElementEvents2_onbeforeupdateEventHandler m_onbeforeupdateDelegate;
			
			public event HTMLElementEvents2_onafterupdateEventHandler m_onafterupdateDelegate;
			
			public event HTMLElementEvents2_onerrorupdateEventHandler m_onerrorupdateDelegate;
			
			public event HTMLElementEvents2_onrowexitEventHandler m_onrowexitDelegate;
			
			public event HTMLElementEvents2_onrowenterEventHandler m_onrowenterDelegate;
			
			public event HTMLElementEvents2_ondatasetchangedEventHandler m_ondatasetchangedDelegate;
			
			public event HTMLElementEvents2_ondataavailableEventHandler m_ondataavailableDelegate;
			
			public event HTMLElementEvents2_ondatasetcompleteEventHandler m_ondatasetcompleteDelegate;
			
			public event HTMLElementEvents2_onlosecaptureEventHandler m_onlosecaptureDelegate;
			
			public event HTMLElementEvents2_onpropertychangeEventHandler m_onpropertychangeDelegate;
			
			public event HTMLElementEvents2_onscrollEventHandler m_onscrollDelegate;
			
			public event HTMLElementEvents2_onfocusEventHandler m_onfocusDelegate;
			
			public event HTMLElementEvents2_onblurEventHandler m_onblurDelegate;
			
			public event HTMLElementEvents2_onresizeEventHandler m_onresizeDelegate;
			
			public event HTMLElementEvents2_ondragEventHandler m_ondragDelegate;
			
			public event HTMLElementEvents2_ondragendEventHandler m_ondragendDelegate;
			
			public event HTMLElementEvents2_ondragenterEventHandler m_ondragenterDelegate;
			
			public event HTMLElementEvents2_ondragoverEventHandler m_ondragoverDelegate;
			#endregion Fields
			
			#region Constructors
			
			/// <summary>
			/// Sets the cookie to 0 and every event field to null, which are also the values the
			/// CLR gives new fields. A fresh helper therefore has no subscribers, and each bool
			/// callback returns true until a handler is added.
			/// </summary>
			internal HTMLStyleElementEvents2_SinkHelper() {
				this.m_dwCookie = 0;
				this.m_ondragleaveDelegate = null;
				this.m_ondropDelegate = null;
				this.m_onbeforecutDelegate = null;
				this.m_oncutDelegate = null;
				this.m_onbeforecopyDelegate = null;
				this.m_oncopyDelegate = null;
				this.m_onbeforepasteDelegate = null;
				this.m_onpasteDelegate = null;
				this.m_oncontextmenuDelegate = null;
				this.m_onrowsdeleteDelegate = null;
				this.m_onrowsinsertedDelegate = null;
				this.m_oncellchangeDelegate = null;
				this.m_onreadystatechangeDelegate = null;
				this.m_onlayoutcompleteDelegate = null;
				this.m_onpageDelegate = null;
				this.m_onmouseenterDelegate = null;
				this.m_onmouseleaveDelegate = null;
				this.m_onactivateDelegate = null;
				this.m_ondeactivateDelegate = null;
				this.m_onbeforedeactivateDelegate = null;
				this.m_onbeforeactivateDelegate = null;
				this.m_onfocusinDelegate = null;
				this.m_onfocusoutDelegate = null;
				this.m_onmoveDelegate = null;
				this.m_oncontrolselectDelegate = null;
				this.m_onmovestartDelegate = null;
				this.m_onmoveendDelegate = null;
				this.m_onresizestartDelegate = null;
				this.m_onresizeendDelegate = null;
				this.m_onmousewheelDelegate = null;
				this.m_onloadDelegate = null;
				this.m_onerrorDelegate = null;
				this.m_onhelpDelegate = null;
				this.m_onclickDelegate = null;
				this.m_ondblclickDelegate = null;
				this.m_onkeypressDelegate = null;
				this.m_onkeydownDelegate = null;
				this.m_onkeyupDelegate = null;
				this.m_onmouseoutDelegate = null;
				this.m_onmouseoverDelegate = null;
				this.m_onmousemoveDelegate = null;
				this.m_onmousedownDelegate = null;
				this.m_onmouseupDelegate = null;
				this.m_onselectstartDelegate = null;
				this.m_onfilterchangeDelegate = null;
				this.m_ondragstartDelegate = null;
				this.m_onbeforeupdateDelegate = null;
				this.m_onafterupdateDelegate = null;
				this.m_onerrorupdateDelegate = null;
				this.m_onrowexitDelegate = null;
				this.m_onrowenterDelegate = null;
				this.m_ondatasetchangedDelegate = null;
				this.m_ondataavailableDelegate = null;
				this.m_ondatasetcompleteDelegate = null;
				this.m_onlosecaptureDelegate = null;
				this.m_onpropertychangeDelegate = null;
				this.m_onscrollDelegate = null;
				this.m_onfocusDelegate = null;
				this.m_onblurDelegate = null;
				this.m_onresizeDelegate = null;
				this.m_ondragDelegate = null;
				this.m_ondragendDelegate = null;
				this.m_ondragenterDelegate = null;
				this.m_ondragoverDelegate = null;
			}
			#endregion Constructors
			
			#region Interface Implementations
			#region HTMLStyleElementEvents2 Members
			
			/// <summary>
			/// Void callbacks such as this one only notify subscribers. Nothing flows back to the
			/// caller, so a handler can react to the event object but cannot return a result
			/// through this method.
			/// </summary>
			public void ondragleave(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_ondragleaveDelegate != null)) {
					this.m_ondragleaveDelegate(evtObj);
				}
			}
			
			/// <summary>
			/// Bool pattern shared by the 26 bool-returning callbacks: if a handler is attached its
			/// result is returned unchanged, otherwise true is returned. Any exception thrown by a
			/// handler propagates out of this method, because nothing here catches it.
			/// </summary>
			public bool ondrop(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_ondropDelegate != null)) {
					return this.m_ondropDelegate(evtObj);
				}
				else {
					// Reached only when no handler is subscribed. Returning true matches what an
					// attached handler that returns true would produce, so detaching all handlers
					// yields the same result as one that always returns true.
					return true;
				}
			}
			
			/// <summary>
			/// The clipboard callbacks onbeforecut, oncut, onbeforecopy, oncopy, onbeforepaste and
			/// onpaste all return bool, so each one's result is decided by its own handler or
			/// defaults to true independently of the others.
			/// </summary>
			public bool onbeforecut(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onbeforecutDelegate != null)) {
					return this.m_onbeforecutDelegate(evtObj);
				}
				else {
					return true;
				}
			}
			
			public bool oncut(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_oncutDelegate != null)) {
					return this.m_oncutDelegate(evtObj);
				}
				else {
					return true;
				}
			}
			
			public bool onbeforecopy(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onbeforecopyDelegate != null)) {
					return this.m_onbeforecopyDelegate(evtObj);
				}
				else {
					return true;
				}
			}
			
			public bool oncopy(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_oncopyDelegate != null)) {
					return this.m_oncopyDelegate(evtObj);
				}
				else {
					return true;
				}
			}
			
			public bool onbeforepaste(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onbeforepasteDelegate != null)) {
					return this.m_onbeforepasteDelegate(evtObj);
				}
				else {
					return true;
				}
			}
			
			public bool onpaste(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onpasteDelegate != null)) {
					return this.m_onpasteDelegate(evtObj);
				}
				else {
					return true;
				}
			}
			
			/// <summary>
			/// Follows the bool pattern. With no oncontextmenu handler, true is returned.
			/// </summary>
			public bool oncontextmenu(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_oncontextmenuDelegate != null)) {
					return this.m_oncontextmenuDelegate(evtObj);
				}
				else {
					return true;
				}
			}
			
			/// <summary>
			/// The row and cell callbacks onrowsdelete, onrowsinserted and oncellchange return
			/// void, so handlers for these can only observe the event object they receive.
			/// </summary>
			public void onrowsdelete(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onrowsdeleteDelegate != null)) {
					this.m_onrowsdeleteDelegate(evtObj);
				}
			}
			
			public void onrowsinserted(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onrowsinsertedDelegate != null)) {
					this.m_onrowsinsertedDelegate(evtObj);
				}
			}
			
			public void oncellchange(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_oncellchangeDelegate != null)) {
					this.m_oncellchangeDelegate(evtObj);
				}
			}
			
			/// <summary>
			/// Same void forwarding. The event object is passed to the handler as received, without
			/// being checked for null.
			/// </summary>
			public void onreadystatechange(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onreadystatechangeDelegate != null)) {
					this.m_onreadystatechangeDelegate(evtObj);
				}
			}
			
			public void onlayoutcomplete(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onlayoutcompleteDelegate != null)) {
					this.m_onlayoutcompleteDelegate(evtObj);
				}
			}
			
			public void onpage(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onpageDelegate != null)) {
					this.m_onpageDelegate(evtObj);
				}
			}
			
			/// <summary>
			/// onmouseenter and onmouseleave are separate fields from onmouseover and onmouseout
			/// further down. Subscribing to one pair does not raise handlers on the other, because
			/// each callback reads only its own field.
			/// </summary>
			public void onmouseenter(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onmouseenterDelegate != null)) {
					this.m_onmouseenterDelegate(evtObj);
				}
			}
			
			public void onmouseleave(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onmouseleaveDelegate != null)) {
					this.m_onmouseleaveDelegate(evtObj);
				}
			}
			
			public void onactivate(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onactivateDelegate != null)) {
					this.m_onactivateDelegate(evtObj);
				}
			}
			
			public void ondeactivate(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_ondeactivateDelegate != null)) {
					this.m_ondeactivateDelegate(evtObj);
				}
			}
			
			/// <summary>
			/// onbeforedeactivate and onbeforeactivate return bool, while onactivate and
			/// ondeactivate above return void. Only the "before" variants pass a handler's result
			/// back to the caller.
			/// </summary>
			public bool onbeforedeactivate(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onbeforedeactivateDelegate != null)) {
					return this.m_onbeforedeactivateDelegate(evtObj);
				}
				else {
					return true;
				}
			}
			
			public bool onbeforeactivate(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onbeforeactivateDelegate != null)) {
					return this.m_onbeforeactivateDelegate(evtObj);
				}
				else {
					return true;
				}
			}
			
			public void onfocusin(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onfocusinDelegate != null)) {
					this.m_onfocusinDelegate(evtObj);
				}
			}
			
			public void onfocusout(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onfocusoutDelegate != null)) {
					this.m_onfocusoutDelegate(evtObj);
				}
			}
			
			public void onmove(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onmoveDelegate != null)) {
					this.m_onmoveDelegate(evtObj);
				}
			}
			
			/// <summary>
			/// Follows the bool pattern. An unhandled oncontrolselect yields true.
			/// </summary>
			public bool oncontrolselect(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_oncontrolselectDelegate != null)) {
					return this.m_oncontrolselectDelegate(evtObj);
				}
				else {
					return true;
				}
			}
			
			/// <summary>
			/// In the move sequence only onmovestart returns bool; onmove and onmoveend are void. A
			/// handler's result is therefore passed back only at the start of a move.
			/// </summary>
			public bool onmovestart(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onmovestartDelegate != null)) {
					return this.m_onmovestartDelegate(evtObj);
				}
				else {
					return true;
				}
			}
			
			public void onmoveend(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onmoveendDelegate != null)) {
					this.m_onmoveendDelegate(evtObj);
				}
			}
			
			/// <summary>
			/// onresizestart returns bool while onresizeend returns void, mirroring the move pair.
			/// onresize further down is also void.
			/// </summary>
			public bool onresizestart(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onresizestartDelegate != null)) {
					return this.m_onresizestartDelegate(evtObj);
				}
				else {
					return true;
				}
			}
			
			public void onresizeend(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onresizeendDelegate != null)) {
					this.m_onresizeendDelegate(evtObj);
				}
			}
			
			/// <summary>
			/// Follows the bool pattern. If several mouse wheel handlers are attached, the return
			/// value comes from the one subscribed last.
			/// </summary>
			public bool onmousewheel(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onmousewheelDelegate != null)) {
					return this.m_onmousewheelDelegate(evtObj);
				}
				else {
					return true;
				}
			}
			
			/// <summary>
			/// onload and onerror are void notifications. A failing handler still throws out of
			/// this method, because there is no try block around the call.
			/// </summary>
			public void onload(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onloadDelegate != null)) {
					this.m_onloadDelegate(evtObj);
				}
			}
			
			public void onerror(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onerrorDelegate != null)) {
					this.m_onerrorDelegate(evtObj);
				}
			}
			
			/// <summary>
			/// onhelp, onclick, ondblclick and onkeypress each return their handler's bool, or true
			/// when no handler is attached.
			/// </summary>
			public bool onhelp(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onhelpDelegate != null)) {
					return this.m_onhelpDelegate(evtObj);
				}
				else {
					return true;
				}
			}
			
			public bool onclick(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onclickDelegate != null)) {
					return this.m_onclickDelegate(evtObj);
				}
				else {
					return true;
				}
			}
			
			public bool ondblclick(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_ondblclickDelegate != null)) {
					return this.m_ondblclickDelegate(evtObj);
				}
				else {
					return true;
				}
			}
			
			public bool onkeypress(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onkeypressDelegate != null)) {
					return this.m_onkeypressDelegate(evtObj);
				}
				else {
					return true;
				}
			}
			
			/// <summary>
			/// Unlike onkeypress above, onkeydown and onkeyup return void, so only keypress can
			/// pass a handler result back through this interface.
			/// </summary>
			public void onkeydown(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onkeydownDelegate != null)) {
					this.m_onkeydownDelegate(evtObj);
				}
			}
			
			public void onkeyup(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onkeyupDelegate != null)) {
					this.m_onkeyupDelegate(evtObj);
				}
			}
			
			/// <summary>
			/// The mouse movement and button callbacks onmouseout, onmouseover, onmousemove,
			/// onmousedown and onmouseup are all void forwards with the same null check.
			/// </summary>
			public void onmouseout(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onmouseoutDelegate != null)) {
					this.m_onmouseoutDelegate(evtObj);
				}
			}
			
			public void onmouseover(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onmouseoverDelegate != null)) {
					this.m_onmouseoverDelegate(evtObj);
				}
			}
			
			public void onmousemove(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onmousemoveDelegate != null)) {
					this.m_onmousemoveDelegate(evtObj);
				}
			}
			
			public void onmousedown(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onmousedownDelegate != null)) {
					this.m_onmousedownDelegate(evtObj);
				}
			}
			
			public void onmouseup(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onmouseupDelegate != null)) {
					this.m_onmouseupDelegate(evtObj);
				}
			}
			
			/// <summary>
			/// Follows the bool pattern. With no onselectstart subscriber, true is returned.
			/// </summary>
			public bool onselectstart(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onselectstartDelegate != null)) {
					return this.m_onselectstartDelegate(evtObj);
				}
				else {
					return true;
				}
			}
			
			/// <summary>
			/// Void forward. A filter change handler receives the event object but nothing is
			/// returned.
			/// </summary>
			public void onfilterchange(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onfilterchangeDelegate != null)) {
					this.m_onfilterchangeDelegate(evtObj);
				}
			}
			
			/// <summary>
			/// ondragstart returns bool. In the drag group, ondrag, ondragenter and ondragover are
			/// also bool, while ondragend and ondragleave are void.
			/// </summary>
			public bool ondragstart(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_ondragstartDelegate != null)) {
					return this.m_ondragstartDelegate(evtObj);
				}
				else {
					return true;
				}
			}
			
			/// <summary>
			/// In the update group, onbeforeupdate and onerrorupdate return bool and onafterupdate
			/// returns void, so a result is passed back only before an update or when it fails.
			/// </summary>
			public bool onbeforeupdate(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onbeforeupdateDelegate != null)) {
					return this.m_onbeforeupdateDelegate(evtObj);
				}
				else {
					return true;
				}
			}
			
			public void onafterupdate(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onafterupdateDelegate != null)) {
					this.m_onafterupdateDelegate(evtObj);
				}
			}
			
			public bool onerrorupdate(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onerrorupdateDelegate != null)) {
					return this.m_onerrorupdateDelegate(evtObj);
				}
				else {
					return true;
				}
			}
			
			/// <summary>
			/// onrowexit returns bool while its counterpart onrowenter returns void, so a handler
			/// result is passed back only when leaving a row.
			/// </summary>
			public bool onrowexit(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onrowexitDelegate != null)) {
					return this.m_onrowexitDelegate(evtObj);
				}
				else {
					return true;
				}
			}
			
			public void onrowenter(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onrowenterDelegate != null)) {
					this.m_onrowenterDelegate(evtObj);
				}
			}
			
			/// <summary>
			/// The data callbacks ondatasetchanged, ondataavailable and ondatasetcomplete are void
			/// forwards; each fires only the handlers on its own field.
			/// </summary>
			public void ondatasetchanged(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_ondatasetchangedDelegate != null)) {
					this.m_ondatasetchangedDelegate(evtObj);
				}
			}
			
			public void ondataavailable(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_ondataavailableDelegate != null)) {
					this.m_ondataavailableDelegate(evtObj);
				}
			}
			
			public void ondatasetcomplete(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_ondatasetcompleteDelegate != null)) {
					this.m_ondatasetcompleteDelegate(evtObj);
				}
			}
			
			/// <summary>
			/// Void forward. A handler attached to onlosecapture runs only when this specific
			/// callback is invoked.
			/// </summary>
			public void onlosecapture(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onlosecaptureDelegate != null)) {
					this.m_onlosecaptureDelegate(evtObj);
				}
			}
			
			/// <summary>
			/// Void forward. Every property change callback goes to the same handler field, so any
			/// filtering by property must happen inside the handler.
			/// </summary>
			public void onpropertychange(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onpropertychangeDelegate != null)) {
					this.m_onpropertychangeDelegate(evtObj);
				}
			}
			
			/// <summary>
			/// onscroll, onfocus, onblur and onresize below are void forwards that follow the same
			/// null-check-then-invoke shape.
			/// </summary>
			public void onscroll(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onscrollDelegate != null)) {
					this.m_onscrollDelegate(evtObj);
				}
			}
			
			public void onfocus(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onfocusDelegate != null)) {
					this.m_onfocusDelegate(evtObj);
				}
			}
			
			public void onblur(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onblurDelegate != null)) {
					this.m_onblurDelegate(evtObj);
				}
			}
			
			public void onresize(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_onresizeDelegate != null)) {
					this.m_onresizeDelegate(evtObj);
				}
			}
			
			/// <summary>
			/// Follows the bool pattern. The ondrag result comes from its handler, or true by
			/// default.
			/// </summary>
			public bool ondrag(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_ondragDelegate != null)) {
					return this.m_ondragDelegate(evtObj);
				}
				else {
					return true;
				}
			}
			
			/// <summary>
			/// ondragend is void even though most nearby drag callbacks return bool, so a handler
			/// for it cannot pass a result back.
			/// </summary>
			public void ondragend(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_ondragendDelegate != null)) {
					this.m_ondragendDelegate(evtObj);
				}
			}
			
			/// <summary>
			/// Follows the bool pattern. Returns the ondragenter handler's result, or true when
			/// none is attached.
			/// </summary>
			public bool ondragenter(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_ondragenterDelegate != null)) {
					return this.m_ondragenterDelegate(evtObj);
				}
				else {
					return true;
				}
			}
			
			/// <summary>
			/// The last bool callback. As with every other bool method in the class, no handler
			/// means the method returns true.
			/// </summary>
			public bool ondragover(mshtml.IHTMLEventObj evtObj) {
				if ((this.m_ondragoverDelegate != null)) {
					return this.m_ondragoverDelegate(evtObj);
				}
				else {
					return true;
				}
			}
			#endregion HTMLStyleElementEvents2 Members
			#endregion Interface Implementations
		}
	#endregion Event Sink Helper
}

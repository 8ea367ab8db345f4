/*
 * Relays each HTMLImgEvents callback to a matching delegate field, so code can attach one handler
 * per event on this object. When a method of the interface is called, it checks its own field and
 * invokes that delegate only if one is set. The delegate fields and m_dwCookie are the only state;
 * the constructor starts every delegate at null and the cookie at 0, and no method here reads the
 * cookie. The class attributes hide the type in the type library and suppress a generated class
 * interface, so COM callers reach it only through the HTMLImgEvents interface. Void methods do
 * nothing when no handler is set; bool methods return false then, and the handler's result
 * otherwise.
 */
using System.Runtime.InteropServices;

namespace mshtml
{
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ClassInterface(ClassInterfaceType.None)]
	public sealed partial class HTMLImgEvents_SinkHelper : HTMLImgEvents
	{


        #region COM_Sink_Auto_Generated_Code

        /// <summary>
        /// Internal, so only code in the same assembly can create a sink. After construction no
        /// event has a handler, so every void callback is a no-op and every bool callback returns
        /// false until a field is assigned.
        /// </summary>
        internal HTMLImgEvents_SinkHelper()
        {
            // The cookie starts at 0; nothing in this class changes or reads it afterwards.
            m_dwCookie = 0;
			// Fields of reference type already default to null; these assignments spell out that
			// every event starts unhandled, which the null checks in each callback depend on.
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
			m_onloadDelegate = null;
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
			m_ondragoverDelegate = null;
        }
        #endregion

        #region Event Member
        #region onerror Member

        /// <summary>
        /// Void callbacks follow one pattern: a null field means the event is dropped without
        /// error. A set handler runs synchronously on the calling thread, and any exception it
        /// throws goes back to whoever invoked this method.
        /// </summary>
        public void onerror()
        {
			if (m_onerrorDelegate != null) 
			{
				// If the delegate combines several handlers, each runs in the order they were
				// combined.
				m_onerrorDelegate();
			}
        }

        #endregion
        #region onabort Member

        public void onabort()
        {
			if (m_onabortDelegate != null) 
			{
				m_onabortDelegate();
			}
        }

        #endregion
        #region ondragleave Member

        public void ondragleave()
        {
			if (m_ondragleaveDelegate != null) 
			{
				m_ondragleaveDelegate();
			}
        }

        #endregion
        #region ondrop Member

        /// <summary>
        /// Bool callbacks use the short-circuit of &amp;&amp;: with no handler the delegate is
        /// never invoked and the result is false. With a handler that returns true the result is
        /// true; one returning false gives false.
        /// </summary>
        public bool ondrop()
        {
			// For a combined delegate, every handler runs but only the last one's return value
			// reaches the caller, so an earlier handler's true can be overridden by a later false.
			return m_ondropDelegate != null && m_ondropDelegate();
		}

        #endregion
        #region onbeforecut Member

        /// <summary>
        /// Same shape as ondrop: false without a handler, otherwise exactly what the handler
        /// returns.
        /// </summary>
        public bool onbeforecut()
        {
			return m_onbeforecutDelegate != null && m_onbeforecutDelegate();
		}

        #endregion
        #region oncut Member

        public bool oncut()
        {
			return m_oncutDelegate != null && m_oncutDelegate();
		}

        #endregion
        #region onbeforecopy Member

        public bool onbeforecopy()
        {
			return m_onbeforecopyDelegate != null && m_onbeforecopyDelegate();
		}

        #endregion
        #region oncopy Member

        public bool oncopy()
        {
			return m_oncopyDelegate != null && m_oncopyDelegate();
		}

        #endregion
        #region onbeforepaste Member

        public bool onbeforepaste()
        {
			return m_onbeforepasteDelegate != null && m_onbeforepasteDelegate();
		}

        #endregion
        #region onpaste Member

        public bool onpaste()
        {
			return m_onpasteDelegate != null && m_onpasteDelegate();
		}

        #endregion
        #region oncontextmenu Member

        /// <summary>
        /// Since an unset handler yields false, a caller cannot tell "no handler attached" apart
        /// from "handler returned false" by the result alone.
        /// </summary>
        public bool oncontextmenu()
        {
			return m_oncontextmenuDelegate != null && m_oncontextmenuDelegate();
		}

        #endregion
        #region onrowsdelete Member

        /// <summary>
        /// Returns nothing, so no handler result is passed back to the caller for this event.
        /// </summary>
        public void onrowsdelete()
        {
			if (m_onrowsdeleteDelegate != null) 
			{
				m_onrowsdeleteDelegate();
			}
        }

        #endregion
        #region onrowsinserted Member

        public void onrowsinserted()
        {
			if (m_onrowsinsertedDelegate != null) 
			{
				m_onrowsinsertedDelegate();
			}
        }

        #endregion
        #region oncellchange Member

        public void oncellchange()
        {
			if (m_oncellchangeDelegate != null) 
			{
				m_oncellchangeDelegate();
			}
        }

        #endregion
        #region onreadystatechange Member

        /// <summary>
        /// Raised with no arguments; a handler that needs details about the change has to obtain
        /// them from elsewhere.
        /// </summary>
        public void onreadystatechange()
        {
			if (m_onreadystatechangeDelegate != null) 
			{
				m_onreadystatechangeDelegate();
			}
        }

        #endregion
        #region onbeforeeditfocus Member

        public void onbeforeeditfocus()
        {
			if (m_onbeforeeditfocusDelegate != null) 
			{
				m_onbeforeeditfocusDelegate();
			}
        }

        #endregion
        #region onlayoutcomplete Member

        public void onlayoutcomplete()
        {
			if (m_onlayoutcompleteDelegate != null) 
			{
				m_onlayoutcompleteDelegate();
			}
        }

        #endregion
        #region onpage Member

        public void onpage()
        {
			if (m_onpageDelegate != null) 
			{
				m_onpageDelegate();
			}
        }

        #endregion
        #region onbeforedeactivate Member

        /// <summary>
        /// One of the bool callbacks, unlike its partner ondeactivate, which is void; the return
        /// type of each method follows the HTMLImgEvents interface it implements.
        /// </summary>
        public bool onbeforedeactivate()
        {
			return m_onbeforedeactivateDelegate != null && m_onbeforedeactivateDelegate();
		}

        #endregion
        #region onbeforeactivate Member

        public bool onbeforeactivate()
        {
			return m_onbeforeactivateDelegate != null && m_onbeforeactivateDelegate();
		}

        #endregion
        #region onmove Member

        public void onmove()
        {
			if (m_onmoveDelegate != null) 
			{
				m_onmoveDelegate();
			}
        }

        #endregion
        #region oncontrolselect Member

        /// <summary>
        /// Returns false when no handler is set, as with every other bool callback here.
        /// </summary>
        public bool oncontrolselect()
        {
			return m_oncontrolselectDelegate != null && m_oncontrolselectDelegate();
		}

        #endregion
        #region onmovestart Member

        public bool onmovestart()
        {
			return m_onmovestartDelegate != null && m_onmovestartDelegate();
		}

        #endregion
        #region onmoveend Member

        public void onmoveend()
        {
			if (m_onmoveendDelegate != null) 
			{
				m_onmoveendDelegate();
			}
        }

        #endregion
        #region onresizestart Member

        /// <summary>
        /// Bool, while the matching onresizeend is void; only the start of the pair passes a
        /// handler result back.
        /// </summary>
        public bool onresizestart()
        {
			return m_onresizestartDelegate != null && m_onresizestartDelegate();
		}

        #endregion
        #region onresizeend Member

        public void onresizeend()
        {
			if (m_onresizeendDelegate != null) 
			{
				m_onresizeendDelegate();
			}
        }

        #endregion
        #region onmouseenter Member

        public void onmouseenter()
        {
			if (m_onmouseenterDelegate != null) 
			{
				m_onmouseenterDelegate();
			}
        }

        #endregion
        #region onmouseleave Member

        public void onmouseleave()
        {
			if (m_onmouseleaveDelegate != null) 
			{
				m_onmouseleaveDelegate();
			}
        }

        #endregion
        #region onmousewheel Member

        /// <summary>
        /// The handler's bool is returned unchanged; nothing here inverts or combines it with other
        /// state.
        /// </summary>
        public bool onmousewheel()
        {
			return m_onmousewheelDelegate != null && m_onmousewheelDelegate();
		}

        #endregion
        #region onactivate Member

        public void onactivate()
        {
			if (m_onactivateDelegate != null) 
			{
				m_onactivateDelegate();
			}
        }

        #endregion
        #region ondeactivate Member

        public void ondeactivate()
        {
			if (m_ondeactivateDelegate != null) 
			{
				m_ondeactivateDelegate();
			}
        }

        #endregion
        #region onfocusin Member

        public void onfocusin()
        {
			if (m_onfocusinDelegate != null) 
			{
				m_onfocusinDelegate();
			}
        }

        #endregion
        #region onfocusout Member

        public void onfocusout()
        {
			if (m_onfocusoutDelegate != null) 
			{
				m_onfocusoutDelegate();
			}
        }

        #endregion
        #region onload Member

        public void onload()
        {
			if (m_onloadDelegate != null) 
			{
				m_onloadDelegate();
			}
        }

        #endregion
        #region onhelp Member

        /// <summary>
        /// false without a handler; otherwise the handler's value.
        /// </summary>
        public bool onhelp()
        {
			return m_onhelpDelegate != null && m_onhelpDelegate();
		}

        #endregion
        #region onclick Member

        /// <summary>
        /// Bool, whereas onmousedown and onmouseup are void; only this one hands a handler result
        /// back to the caller.
        /// </summary>
        public bool onclick()
        {
			return m_onclickDelegate != null && m_onclickDelegate();
		}

        #endregion
        #region ondblclick Member

        public bool ondblclick()
        {
			return m_ondblclickDelegate != null && m_ondblclickDelegate();
		}

        #endregion
        #region onkeypress Member

        /// <summary>
        /// Bool, while onkeydown and onkeyup below are void.
        /// </summary>
        public bool onkeypress()
        {
			return m_onkeypressDelegate != null && m_onkeypressDelegate();
		}

        #endregion
        #region onkeydown Member

        /// <summary>
        /// Void; without a handler the key event is ignored here.
        /// </summary>
        public void onkeydown()
        {
			if (m_onkeydownDelegate != null) 
			{
				m_onkeydownDelegate();
			}
        }

        #endregion
        #region onkeyup Member

        public void onkeyup()
        {
			if (m_onkeyupDelegate != null) 
			{
				m_onkeyupDelegate();
			}
        }

        #endregion
        #region onmouseout Member

        public void onmouseout()
        {
			if (m_onmouseoutDelegate != null) 
			{
				m_onmouseoutDelegate();
			}
        }

        #endregion
        #region onmouseover Member

        public void onmouseover()
        {
			if (m_onmouseoverDelegate != null) 
			{
				m_onmouseoverDelegate();
			}
        }

        #endregion
        #region onmousemove Member

        public void onmousemove()
        {
			if (m_onmousemoveDelegate != null) 
			{
				m_onmousemoveDelegate();
			}
        }

        #endregion
        #region onmousedown Member

        public void onmousedown()
        {
			if (m_onmousedownDelegate != null) 
			{
				m_onmousedownDelegate();
			}
        }

        #endregion
        #region onmouseup Member

        public void onmouseup()
        {
			if (m_onmouseupDelegate != null) 
			{
				m_onmouseupDelegate();
			}
        }

        #endregion
        #region onselectstart Member

        /// <summary>
        /// Same short-circuit pattern: no handler means false and no call.
        /// </summary>
        public bool onselectstart()
        {
			return m_onselectstartDelegate != null && m_onselectstartDelegate();
		}

        #endregion
        #region onfilterchange Member

        public void onfilterchange()
        {
			if (m_onfilterchangeDelegate != null) 
			{
				m_onfilterchangeDelegate();
			}
        }

        #endregion
        #region ondragstart Member

        /// <summary>
        /// Bool, like ondrag, ondragenter and ondragover; ondragend and ondragleave are void.
        /// </summary>
        public bool ondragstart()
        {
			return m_ondragstartDelegate != null && m_ondragstartDelegate();
		}

        #endregion
        #region onbeforeupdate Member

        /// <summary>
        /// Bool, while onafterupdate below is void.
        /// </summary>
        public bool onbeforeupdate()
        {
			return m_onbeforeupdateDelegate != null && m_onbeforeupdateDelegate();
		}

        #endregion
        #region onafterupdate Member

        public void onafterupdate()
        {
			if (m_onafterupdateDelegate != null) 
			{
				m_onafterupdateDelegate();
			}
        }

        #endregion
        #region onerrorupdate Member

        /// <summary>
        /// Bool; false when no handler is assigned.
        /// </summary>
        public bool onerrorupdate()
        {
			return m_onerrorupdateDelegate != null && m_onerrorupdateDelegate();
		}

        #endregion
        #region onrowexit Member

        /// <summary>
        /// Bool, whereas the paired onrowenter is void.
        /// </summary>
        public bool onrowexit()
        {
			return m_onrowexitDelegate != null && m_onrowexitDelegate();
		}

        #endregion
        #region onrowenter Member

        public void onrowenter()
        {
			if (m_onrowenterDelegate != null) 
			{
				m_onrowenterDelegate();
			}
        }

        #endregion
        #region ondatasetchanged Member

        /// <summary>
        /// Void; each data callback simply forwards the call when its field is set.
        /// </summary>
        public void ondatasetchanged()
        {
			if (m_ondatasetchangedDelegate != null) 
			{
				m_ondatasetchangedDelegate();
			}
        }

        #endregion
        #region ondataavailable Member

        public void ondataavailable()
        {
			if (m_ondataavailableDelegate != null) 
			{
				m_ondataavailableDelegate();
			}
        }

        #endregion
        #region ondatasetcomplete Member

        public void ondatasetcomplete()
        {
			if (m_ondatasetcompleteDelegate != null) 
			{
				m_ondatasetcompleteDelegate();
			}
        }

        #endregion
        #region onlosecapture Member

        public void onlosecapture()
        {
			if (m_onlosecaptureDelegate != null) 
			{
				m_onlosecaptureDelegate();
			}
        }

        #endregion
        #region onpropertychange Member

        /// <summary>
        /// Void; no information about which property changed passes through this method.
        /// </summary>
        public void onpropertychange()
        {
			if (m_onpropertychangeDelegate != null) 
			{
				m_onpropertychangeDelegate();
			}
        }

        #endregion
        #region onscroll Member

        public void onscroll()
        {
			if (m_onscrollDelegate != null) 
			{
				m_onscrollDelegate();
			}
        }

        #endregion
        #region onfocus Member

        public void onfocus()
        {
			if (m_onfocusDelegate != null) 
			{
				m_onfocusDelegate();
			}
        }

        #endregion
        #region onblur Member

        public void onblur()
        {
			if (m_onblurDelegate != null) 
			{
				m_onblurDelegate();
			}
        }

        #endregion
        #region onresize Member

        public void onresize()
        {
			if (m_onresizeDelegate != null) 
			{
				m_onresizeDelegate();
			}
        }

        #endregion
        #region ondrag Member

        /// <summary>
        /// Bool; the handler's return value goes straight back to the caller.
        /// </summary>
        public bool ondrag()
        {
			return m_ondragDelegate != null && m_ondragDelegate();
		}

        #endregion
        #region ondragend Member

        /// <summary>
        /// Void; ends the drag group with no result returned.
        /// </summary>
        public void ondragend()
        {
			if (m_ondragendDelegate != null) 
			{
				m_ondragendDelegate();
			}
        }

        #endregion
        #region ondragenter Member

        /// <summary>
        /// Bool, following the same null-then-invoke short-circuit.
        /// </summary>
        public bool ondragenter()
        {
			return m_ondragenterDelegate != null && m_ondragenterDelegate();
		}

        #endregion
        #region ondragover Member

        /// <summary>
        /// Last callback in the class; like every bool method here it returns false when its field
        /// is null.
        /// </summary>
        public bool ondragover()
        {
			return m_ondragoverDelegate != null && m_ondragoverDelegate();
		}

        #endregion


        #endregion 


    }

}

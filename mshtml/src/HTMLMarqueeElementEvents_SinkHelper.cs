/*
 * Routes each event notification to an optional per-event delegate. Each public method tests its
 * own delegate field and calls it only when one is stored, so an event with no handler attached is
 * a silent no-op. There are two shapes of method: void ones just forward the call, while bool ones
 * pass the handler's result back to the caller and return true when no handler is set. The
 * constructor sets the cookie to zero and every delegate to null, so a new instance reacts to
 * nothing until handlers are stored in those fields. Per its attributes, the class exposes no
 * class interface to COM and is marked hidden in type libraries.
 */
namespace mshtml 
{
    using System.Runtime.InteropServices;

    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed partial class HTMLMarqueeElementEvents_SinkHelper 
    {
        /// <summary>
        /// Starts from a known empty state: the cookie is zero and each of the 68 delegate fields
        /// assigned below is null. Until a delegate is stored, its matching event method either
        /// does nothing or returns true.
        /// </summary>
        internal HTMLMarqueeElementEvents_SinkHelper()
        {
            // The cookie is the only field reset here that is not an event delegate, and it starts
            // at zero.
            m_dwCookie = 0;
            // A null delegate is the "no handler" signal that every event method below checks for.
            // It is not treated as an error.
            m_onselectDelegate = null;
            m_onbounceDelegate = null;
            m_onfinishDelegate = null;
            m_onstartDelegate = null;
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
            m_ondragoverDelegate = null;
        }
    
        /// <summary>
        /// For void events, a null delegate makes the call return with no effect. Otherwise the
        /// handler runs synchronously on the calling thread, and any exception it throws reaches
        /// the caller of onselect.
        /// </summary>
        public void onselect()
        {
            if (this.m_onselectDelegate != null)
            {
                m_onselectDelegate();
            }
        }

        /// <summary>
        /// Same guard-then-invoke shape as onselect. Nothing is returned, so a handler attached
        /// here cannot report a result back through this method.
        /// </summary>
        public void onbounce()
        {
            if (this.m_onbounceDelegate != null)
            {
                m_onbounceDelegate();
            }
        }

        /// <summary>
        /// The handler is called with no arguments, so nothing about the event is passed to it
        /// through this call.
        /// </summary>
        public void onfinish()
        {
            if (this.m_onfinishDelegate != null)
            {
                m_onfinishDelegate();
            }
        }

        public void onstart()
        {
            if (this.m_onstartDelegate != null)
            {
                m_onstartDelegate();
            }
        }

        public void ondragleave()
        {
            if (this.m_ondragleaveDelegate != null)
            {
                m_ondragleaveDelegate();
            }
        }

        /// <summary>
        /// Bool events return the handler's own value unchanged. For example, with no handler
        /// ondrop returns true; with a handler that returns false it returns false. The caller sees
        /// exactly what the handler returned.
        /// </summary>
        public bool ondrop()
        {
            return (this.m_ondropDelegate != null) ? m_ondropDelegate() : true;
        }

        /// <summary>
        /// True is the fallback for every bool method here, so the caller cannot tell a missing
        /// handler from a handler that returned true.
        /// </summary>
        public bool onbeforecut()
        {
            return (this.m_onbeforecutDelegate != null) ? m_onbeforecutDelegate() : true;
        }

        public bool oncut()
        {
            return (this.m_oncutDelegate != null) ? m_oncutDelegate() : true;
        }

        public bool onbeforecopy()
        {
            return (this.m_onbeforecopyDelegate != null) ? m_onbeforecopyDelegate() : true;
        }

        public bool oncopy()
        {
            return (this.m_oncopyDelegate != null) ? m_oncopyDelegate() : true;
        }

        public bool onbeforepaste()
        {
            return (this.m_onbeforepasteDelegate != null) ? m_onbeforepasteDelegate() : true;
        }

        public bool onpaste()
        {
            return (this.m_onpasteDelegate != null) ? m_onpasteDelegate() : true;
        }

        /// <summary>
        /// The delegate is evaluated only when the null check passes, so a null field is never
        /// invoked; the true branch covers that case instead.
        /// </summary>
        public bool oncontextmenu()
        {
            return (this.m_oncontextmenuDelegate != null) ? m_oncontextmenuDelegate() : true;
        }

        /// <summary>
        /// Unlike the bool methods, void events have no default value to supply, so a null delegate
        /// simply means nothing happens.
        /// </summary>
        public void onrowsdelete()
        {
            if (this.m_onrowsdeleteDelegate != null)
            {
                m_onrowsdeleteDelegate();
            }
        }

        public void onrowsinserted()
        {
            if (this.m_onrowsinsertedDelegate != null)
            {
                m_onrowsinsertedDelegate();
            }
        }

        public void oncellchange()
        {
            if (this.m_oncellchangeDelegate != null)
            {
                m_oncellchangeDelegate();
            }
        }

        /// <summary>
        /// Whether the delegate is set is checked on every call, not cached, so storing or clearing
        /// the field takes effect on the next event.
        /// </summary>
        public void onreadystatechange()
        {
            if (this.m_onreadystatechangeDelegate != null)
            {
                m_onreadystatechangeDelegate();
            }
        }

        public void onbeforeeditfocus()
        {
            if (this.m_onbeforeeditfocusDelegate != null)
            {
                m_onbeforeeditfocusDelegate();
            }
        }

        public void onlayoutcomplete()
        {
            if (this.m_onlayoutcompleteDelegate != null)
            {
                m_onlayoutcompleteDelegate();
            }
        }

        public void onpage()
        {
            if (this.m_onpageDelegate != null)
            {
                m_onpageDelegate();
            }
        }

        /// <summary>
        /// Like onbeforeactivate below, this returns the handler's bool and falls back to true when
        /// no handler is stored.
        /// </summary>
        public bool onbeforedeactivate()
        {
            return (this.m_onbeforedeactivateDelegate != null) ? m_onbeforedeactivateDelegate() : true;
        }

        public bool onbeforeactivate()
        {
            return (this.m_onbeforeactivateDelegate != null) ? m_onbeforeactivateDelegate() : true;
        }

        public void onmove()
        {
            if (this.m_onmoveDelegate != null)
            {
                m_onmoveDelegate();
            }
        }

        public bool oncontrolselect()
        {
            return (this.m_oncontrolselectDelegate != null) ? m_oncontrolselectDelegate() : true;
        }

        /// <summary>
        /// The start of a move returns bool, while its counterpart onmoveend is void. So only the
        /// start handler's result comes back to the caller; the resize pair follows the same split.
        /// </summary>
        public bool onmovestart()
        {
            return (this.m_onmovestartDelegate != null) ? m_onmovestartDelegate() : true;
        }

        public void onmoveend()
        {
            if (this.m_onmoveendDelegate != null)
            {
                m_onmoveendDelegate();
            }
        }

        public bool onresizestart()
        {
            return (this.m_onresizestartDelegate != null) ? m_onresizestartDelegate() : true;
        }

        /// <summary>
        /// Void, unlike onresizestart, so any value a resize-end handler might compute has no path
        /// back through this method.
        /// </summary>
        public void onresizeend()
        {
            if (this.m_onresizeendDelegate != null)
            {
                m_onresizeendDelegate();
            }
        }

        public void onmouseenter()
        {
            if (this.m_onmouseenterDelegate != null)
            {
                m_onmouseenterDelegate();
            }
        }

        public void onmouseleave()
        {
            if (this.m_onmouseleaveDelegate != null)
            {
                m_onmouseleaveDelegate();
            }
        }

        /// <summary>
        /// For example, a mouse-wheel handler that returns false makes onmousewheel return false,
        /// and clearing the delegate back to null restores the true result.
        /// </summary>
        public bool onmousewheel()
        {
            return (this.m_onmousewheelDelegate != null) ? m_onmousewheelDelegate() : true;
        }

        public void onactivate()
        {
            if (this.m_onactivateDelegate != null)
            {
                m_onactivateDelegate();
            }
        }

        public void ondeactivate()
        {
            if (this.m_ondeactivateDelegate != null)
            {
                m_ondeactivateDelegate();
            }
        }

        public void onfocusin()
        {
            if (this.m_onfocusinDelegate != null)
            {
                m_onfocusinDelegate();
            }
        }

        public void onfocusout()
        {
            if (this.m_onfocusoutDelegate != null)
            {
                m_onfocusoutDelegate();
            }
        }

        /// <summary>
        /// The change event is void here, so a handler can observe it but cannot pass a value back
        /// through this method.
        /// </summary>
        public void onchange()
        {
            if (this.m_onchangeDelegate != null)
            {
                m_onchangeDelegate();
            }
        }

        public bool onhelp()
        {
            return (this.m_onhelpDelegate != null) ? m_onhelpDelegate() : true;
        }

        /// <summary>
        /// A click handler's bool result is returned as-is. With the delegate null, onclick and
        /// ondblclick both return true.
        /// </summary>
        public bool onclick()
        {
            return (this.m_onclickDelegate != null) ? m_onclickDelegate() : true;
        }

        public bool ondblclick()
        {
            return (this.m_ondblclickDelegate != null) ? m_ondblclickDelegate() : true;
        }

        public bool onkeypress()
        {
            return (this.m_onkeypressDelegate != null) ? m_onkeypressDelegate() : true;
        }

        /// <summary>
        /// Key down and key up are void, while onkeypress returns bool, so only a key-press handler
        /// can hand a value back to the caller.
        /// </summary>
        public void onkeydown()
        {
            if (this.m_onkeydownDelegate != null)
            {
                m_onkeydownDelegate();
            }
        }

        public void onkeyup()
        {
            if (this.m_onkeyupDelegate != null)
            {
                m_onkeyupDelegate();
            }
        }

        /// <summary>
        /// The mouse movement events (out, over, move, down, up) are all void and only forward the
        /// call when their delegate is set.
        /// </summary>
        public void onmouseout()
        {
            if (this.m_onmouseoutDelegate != null)
            {
                m_onmouseoutDelegate();
            }
        }

        public void onmouseover()
        {
            if (this.m_onmouseoverDelegate != null)
            {
                m_onmouseoverDelegate();
            }
        }

        public void onmousemove()
        {
            if (this.m_onmousemoveDelegate != null)
            {
                m_onmousemoveDelegate();
            }
        }

        public void onmousedown()
        {
            if (this.m_onmousedownDelegate != null)
            {
                m_onmousedownDelegate();
            }
        }

        public void onmouseup()
        {
            if (this.m_onmouseupDelegate != null)
            {
                m_onmouseupDelegate();
            }
        }

        /// <summary>
        /// Returns true when unhandled, in line with ondragstart and the other bool methods.
        /// </summary>
        public bool onselectstart()
        {
            return (this.m_onselectstartDelegate != null) ? m_onselectstartDelegate() : true;
        }

        public void onfilterchange()
        {
            if (this.m_onfilterchangeDelegate != null)
            {
                m_onfilterchangeDelegate();
            }
        }

        public bool ondragstart()
        {
            return (this.m_ondragstartDelegate != null) ? m_ondragstartDelegate() : true;
        }

        /// <summary>
        /// Among the update events, onbeforeupdate and onerrorupdate return bool and onafterupdate
        /// is void; each bool one falls back to true.
        /// </summary>
        public bool onbeforeupdate()
        {
            return (this.m_onbeforeupdateDelegate != null) ? m_onbeforeupdateDelegate() : true;
        }

        public void onafterupdate()
        {
            if (this.m_onafterupdateDelegate != null)
            {
                m_onafterupdateDelegate();
            }
        }

        public bool onerrorupdate()
        {
            return (this.m_onerrorupdateDelegate != null) ? m_onerrorupdateDelegate() : true;
        }

        /// <summary>
        /// Row exit returns bool, while its counterpart onrowenter is void.
        /// </summary>
        public bool onrowexit()
        {
            return (this.m_onrowexitDelegate != null) ? m_onrowexitDelegate() : true;
        }

        public void onrowenter()
        {
            if (this.m_onrowenterDelegate != null)
            {
                m_onrowenterDelegate();
            }
        }

        /// <summary>
        /// The data-set notifications (changed, available, complete) are all void, so none of their
        /// handlers can return a value through these methods.
        /// </summary>
        public void ondatasetchanged()
        {
            if (this.m_ondatasetchangedDelegate != null)
            {
                m_ondatasetchangedDelegate();
            }
        }

        public void ondataavailable()
        {
            if (this.m_ondataavailableDelegate != null)
            {
                m_ondataavailableDelegate();
            }
        }

        public void ondatasetcomplete()
        {
            if (this.m_ondatasetcompleteDelegate != null)
            {
                m_ondatasetcompleteDelegate();
            }
        }

        public void onlosecapture()
        {
            if (this.m_onlosecaptureDelegate != null)
            {
                m_onlosecaptureDelegate();
            }
        }

        /// <summary>
        /// Property-change and scroll notifications forward to their handlers only when one is
        /// stored and otherwise return immediately.
        /// </summary>
        public void onpropertychange()
        {
            if (this.m_onpropertychangeDelegate != null)
            {
                m_onpropertychangeDelegate();
            }
        }

        public void onscroll()
        {
            if (this.m_onscrollDelegate != null)
            {
                m_onscrollDelegate();
            }
        }

        public void onfocus()
        {
            if (this.m_onfocusDelegate != null)
            {
                m_onfocusDelegate();
            }
        }

        public void onblur()
        {
            if (this.m_onblurDelegate != null)
            {
                m_onblurDelegate();
            }
        }

        /// <summary>
        /// Resize is void, unlike onresizestart, so it only forwards the call.
        /// </summary>
        public void onresize()
        {
            if (this.m_onresizeDelegate != null)
            {
                m_onresizeDelegate();
            }
        }

        /// <summary>
        /// In the drag family, ondrag, ondragstart, ondragenter, ondragover and ondrop return bool,
        /// while ondragleave and ondragend are void.
        /// </summary>
        public bool ondrag()
        {
            return (this.m_ondragDelegate != null) ? m_ondragDelegate() : true;
        }

        public void ondragend()
        {
            if (this.m_ondragendDelegate != null)
            {
                m_ondragendDelegate();
            }
        }

        public bool ondragenter()
        {
            return (this.m_ondragenterDelegate != null) ? m_ondragenterDelegate() : true;
        }

        /// <summary>
        /// The last bool method follows the same rule: the handler's value if one is stored,
        /// otherwise true.
        /// </summary>
        public bool ondragover()
        {
            return (this.m_ondragoverDelegate != null) ? m_ondragoverDelegate() : true;
        }
    }
}

/*
 * Forwards each event of an HTML area element to its own delegate field. Each public method checks
 * its field and, when a delegate is set, calls it with no arguments. Methods typed bool return the
 * delegate's result, or false when no delegate is set. Void methods do nothing in that case. The
 * constructor starts every delegate field at null and the cookie field at zero, so a new instance
 * forwards nothing until delegates are assigned. The attributes give the class no COM class
 * interface and hide it in the type library.
 */
using System.Runtime.InteropServices;
using System.Security.Permissions;
namespace mshtml
{
    [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed partial class HTMLAreaEvents_SinkHelper
    {
        /// <summary>
        /// Void event: no value goes back to the caller, so the only effect of a set delegate is
        /// whatever the delegate itself does.
        /// </summary>
        public void ondragleave()
        {
            // Without this guard, invoking the null field would throw NullReferenceException back
            // into whoever raised the event.
            if (this.m_ondragleaveDelegate != null)
            {
                this.m_ondragleaveDelegate();
            }
        }

        /// <summary>
        /// Trace: with m_ondropDelegate null, the left operand is false, &amp;&amp; stops, and
        /// false is returned. With a delegate that returns true, the method returns true.
        /// </summary>
        public bool ondrop()
        {
            return this.m_ondropDelegate != null && this.m_ondropDelegate();
        }

        /// <summary>
        /// The clipboard methods pair a before-event with its action (beforecut/cut,
        /// beforecopy/copy, beforepaste/paste), and each uses its own field. Setting only oncut
        /// still leaves onbeforecut returning false.
        /// </summary>
        public bool onbeforecut()
        {
            return this.m_onbeforecutDelegate != null && this.m_onbeforecutDelegate();
        }

        public bool oncut()
        {
            return this.m_oncutDelegate != null && this.m_oncutDelegate();
        }

        public bool onbeforecopy()
        {
            return this.m_onbeforecopyDelegate != null && this.m_onbeforecopyDelegate();
        }

        public bool oncopy()
        {
            return this.m_oncopyDelegate != null && this.m_oncopyDelegate();
        }

        public bool onbeforepaste()
        {
            return this.m_onbeforepasteDelegate != null && this.m_onbeforepasteDelegate();
        }

        public bool onpaste()
        {
            return this.m_onpasteDelegate != null && this.m_onpasteDelegate();
        }

        /// <summary>
        /// Like the other bool methods, this returns false when no delegate is set, because
        /// &amp;&amp; never reaches the call.
        /// </summary>
        public bool oncontextmenu()
        {
            return this.m_oncontextmenuDelegate != null && this.m_oncontextmenuDelegate();
        }

        /// <summary>
        /// The row and cell change notifications are void, so their delegates cannot return
        /// anything to the caller.
        /// </summary>
        public void onrowsdelete()
        {
            if (this.m_onrowsdeleteDelegate != null)
            {
                this.m_onrowsdeleteDelegate();
            }
        }

        public void onrowsinserted()
        {
            if (this.m_onrowsinsertedDelegate != null)
            {
                this.m_onrowsinsertedDelegate();
            }
        }

        public void oncellchange()
        {
            if (this.m_oncellchangeDelegate != null)
            {
                this.m_oncellchangeDelegate();
            }
        }

        /// <summary>
        /// The delegate takes no arguments, so any state it needs must come from what it captured,
        /// not from this call.
        /// </summary>
        public void onreadystatechange()
        {
            if (this.m_onreadystatechangeDelegate != null)
            {
                this.m_onreadystatechangeDelegate();
            }
        }

        public void onbeforeeditfocus()
        {
            if (this.m_onbeforeeditfocusDelegate != null)
            {
                this.m_onbeforeeditfocusDelegate();
            }
        }

        public void onlayoutcomplete()
        {
            if (this.m_onlayoutcompleteDelegate != null)
            {
                this.m_onlayoutcompleteDelegate();
            }
        }

        public void onpage()
        {
            if (this.m_onpageDelegate != null)
            {
                this.m_onpageDelegate();
            }
        }

        /// <summary>
        /// The activation before-events return the delegate's bool. onactivate and ondeactivate,
        /// further down, are void.
        /// </summary>
        public bool onbeforedeactivate()
        {
            return this.m_onbeforedeactivateDelegate != null && this.m_onbeforedeactivateDelegate();
        }

        public bool onbeforeactivate()
        {
            return this.m_onbeforeactivateDelegate != null && this.m_onbeforeactivateDelegate();
        }

        public void onmove()
        {
            if (this.m_onmoveDelegate != null)
            {
                this.m_onmoveDelegate();
            }
        }

        public bool oncontrolselect()
        {
            return this.m_oncontrolselectDelegate != null && this.m_oncontrolselectDelegate();
        }

        /// <summary>
        /// Move and resize are split: the start methods return bool, while onmove, onmoveend and
        /// onresizeend are void.
        /// </summary>
        public bool onmovestart()
        {
            return this.m_onmovestartDelegate != null && this.m_onmovestartDelegate();
        }

        public void onmoveend()
        {
            if (this.m_onmoveendDelegate != null)
            {
                this.m_onmoveendDelegate();
            }
        }

        public bool onresizestart()
        {
            return this.m_onresizestartDelegate != null && this.m_onresizestartDelegate();
        }

        public void onresizeend()
        {
            if (this.m_onresizeendDelegate != null)
            {
                this.m_onresizeendDelegate();
            }
        }

        /// <summary>
        /// Enter and leave are void, unlike onmousewheel just below, which hands back its
        /// delegate's bool.
        /// </summary>
        public void onmouseenter()
        {
            if (this.m_onmouseenterDelegate != null)
            {
                this.m_onmouseenterDelegate();
            }
        }

        public void onmouseleave()
        {
            if (this.m_onmouseleaveDelegate != null)
            {
                this.m_onmouseleaveDelegate();
            }
        }

        public bool onmousewheel()
        {
            return this.m_onmousewheelDelegate != null && this.m_onmousewheelDelegate();
        }

        public void onactivate()
        {
            if (this.m_onactivateDelegate != null)
            {
                this.m_onactivateDelegate();
            }
        }

        public void ondeactivate()
        {
            if (this.m_ondeactivateDelegate != null)
            {
                this.m_ondeactivateDelegate();
            }
        }

        public void onfocusin()
        {
            if (this.m_onfocusinDelegate != null)
            {
                this.m_onfocusinDelegate();
            }
        }

        public void onfocusout()
        {
            if (this.m_onfocusoutDelegate != null)
            {
                this.m_onfocusoutDelegate();
            }
        }

        /// <summary>
        /// Returns false when m_onhelpDelegate is null; otherwise it returns whatever that delegate
        /// returns.
        /// </summary>
        public bool onhelp()
        {
            return this.m_onhelpDelegate != null && this.m_onhelpDelegate();
        }

        /// <summary>
        /// onclick and ondblclick return bool. The lower-level onmousedown, onmouseup, onmousemove,
        /// onmouseover and onmouseout are void.
        /// </summary>
        public bool onclick()
        {
            return this.m_onclickDelegate != null && this.m_onclickDelegate();
        }

        public bool ondblclick()
        {
            return this.m_ondblclickDelegate != null && this.m_ondblclickDelegate();
        }

        /// <summary>
        /// onkeypress returns the delegate's bool. onkeydown and onkeyup are void, so only the
        /// keypress delegate can return a value.
        /// </summary>
        public bool onkeypress()
        {
            return this.m_onkeypressDelegate != null && this.m_onkeypressDelegate();
        }

        public void onkeydown()
        {
            if (this.m_onkeydownDelegate != null)
            {
                this.m_onkeydownDelegate();
            }
        }

        public void onkeyup()
        {
            if (this.m_onkeyupDelegate != null)
            {
                this.m_onkeyupDelegate();
            }
        }

        public void onmouseout()
        {
            if (this.m_onmouseoutDelegate != null)
            {
                this.m_onmouseoutDelegate();
            }
        }

        public void onmouseover()
        {
            if (this.m_onmouseoverDelegate != null)
            {
                this.m_onmouseoverDelegate();
            }
        }

        public void onmousemove()
        {
            if (this.m_onmousemoveDelegate != null)
            {
                this.m_onmousemoveDelegate();
            }
        }

        public void onmousedown()
        {
            if (this.m_onmousedownDelegate != null)
            {
                this.m_onmousedownDelegate();
            }
        }

        public void onmouseup()
        {
            if (this.m_onmouseupDelegate != null)
            {
                this.m_onmouseupDelegate();
            }
        }

        /// <summary>
        /// Follows the same short-circuit pattern: false with no delegate, otherwise the delegate's
        /// result.
        /// </summary>
        public bool onselectstart()
        {
            return this.m_onselectstartDelegate != null && this.m_onselectstartDelegate();
        }

        public void onfilterchange()
        {
            if (this.m_onfilterchangeDelegate != null)
            {
                this.m_onfilterchangeDelegate();
            }
        }

        /// <summary>
        /// Drag methods: ondragstart, ondrag, ondragenter, ondragover and ondrop return bool.
        /// ondragleave and ondragend are void.
        /// </summary>
        public bool ondragstart()
        {
            return this.m_ondragstartDelegate != null && this.m_ondragstartDelegate();
        }

        /// <summary>
        /// onbeforeupdate, onerrorupdate and onrowexit return bool. onafterupdate and onrowenter
        /// are void.
        /// </summary>
        public bool onbeforeupdate()
        {
            return this.m_onbeforeupdateDelegate != null && this.m_onbeforeupdateDelegate();
        }

        public void onafterupdate()
        {
            if (this.m_onafterupdateDelegate != null)
            {
                this.m_onafterupdateDelegate();
            }
        }

        public bool onerrorupdate()
        {
            return this.m_onerrorupdateDelegate != null && this.m_onerrorupdateDelegate();
        }

        public bool onrowexit()
        {
            return this.m_onrowexitDelegate != null && this.m_onrowexitDelegate();
        }

        public void onrowenter()
        {
            if (this.m_onrowenterDelegate != null)
            {
                this.m_onrowenterDelegate();
            }
        }

        /// <summary>
        /// The three dataset notifications are void and independent; each runs only its own
        /// delegate.
        /// </summary>
        public void ondatasetchanged()
        {
            if (this.m_ondatasetchangedDelegate != null)
            {
                this.m_ondatasetchangedDelegate();
            }
        }

        public void ondataavailable()
        {
            if (this.m_ondataavailableDelegate != null)
            {
                this.m_ondataavailableDelegate();
            }
        }

        public void ondatasetcomplete()
        {
            if (this.m_ondatasetcompleteDelegate != null)
            {
                this.m_ondatasetcompleteDelegate();
            }
        }

        public void onlosecapture()
        {
            if (this.m_onlosecaptureDelegate != null)
            {
                this.m_onlosecaptureDelegate();
            }
        }

        /// <summary>
        /// Carries no property name or value. The method only signals that the event fired.
        /// </summary>
        public void onpropertychange()
        {
            if (this.m_onpropertychangeDelegate != null)
            {
                this.m_onpropertychangeDelegate();
            }
        }

        public void onscroll()
        {
            if (this.m_onscrollDelegate != null)
            {
                this.m_onscrollDelegate();
            }
        }

        public void onfocus()
        {
            if (this.m_onfocusDelegate != null)
            {
                this.m_onfocusDelegate();
            }
        }

        public void onblur()
        {
            if (this.m_onblurDelegate != null)
            {
                this.m_onblurDelegate();
            }
        }

        public void onresize()
        {
            if (this.m_onresizeDelegate != null)
            {
                this.m_onresizeDelegate();
            }
        }

        /// <summary>
        /// Returns false whenever m_ondragDelegate is null.
        /// </summary>
        public bool ondrag()
        {
            return this.m_ondragDelegate != null && this.m_ondragDelegate();
        }

        public void ondragend()
        {
            if (this.m_ondragendDelegate != null)
            {
                this.m_ondragendDelegate();
            }
        }

        public bool ondragenter()
        {
            return this.m_ondragenterDelegate != null && this.m_ondragenterDelegate();
        }

        /// <summary>
        /// ondragover mirrors ondragenter: each forwards to its own field and returns false when
        /// that field is null.
        /// </summary>
        public bool ondragover()
        {
            return this.m_ondragoverDelegate != null && this.m_ondragoverDelegate();
        }

        /// <summary>
        /// The internal constructor means only code in this assembly can create an instance, and
        /// then assign its delegates.
        /// </summary>
        internal HTMLAreaEvents_SinkHelper()
        {
            // The cookie starts at zero. No method in this file reads or changes it.
            this.m_dwCookie = 0;
            // Every delegate field starts at null. Until one is assigned, its bool method returns
            // false and its void method does nothing.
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
            this.m_onbeforeeditfocusDelegate = null;
            this.m_onlayoutcompleteDelegate = null;
            this.m_onpageDelegate = null;
            this.m_onbeforedeactivateDelegate = null;
            this.m_onbeforeactivateDelegate = null;
            this.m_onmoveDelegate = null;
            this.m_oncontrolselectDelegate = null;
            this.m_onmovestartDelegate = null;
            this.m_onmoveendDelegate = null;
            this.m_onresizestartDelegate = null;
            this.m_onresizeendDelegate = null;
            this.m_onmouseenterDelegate = null;
            this.m_onmouseleaveDelegate = null;
            this.m_onmousewheelDelegate = null;
            this.m_onactivateDelegate = null;
            this.m_ondeactivateDelegate = null;
            this.m_onfocusinDelegate = null;
            this.m_onfocusoutDelegate = null;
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
            // This is the last field reset, so once the constructor returns, no event on a new
            // instance reaches any delegate.
            this.m_ondragoverDelegate = null;
        }
    }
}

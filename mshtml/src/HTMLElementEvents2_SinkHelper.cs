/*
 * Receives element event calls made through the HTMLElementEvents2 interface and forwards each one
 * to a delegate field named after that event, passing the IHTMLEventObj argument along unchanged.
 * A void method does nothing when its field is null. A bool method returns false when its field is
 * null and otherwise returns whatever the delegate returns. The internal constructor clears every
 * one of these fields and sets m_dwCookie to 0, so a new instance forwards nothing until code in
 * this assembly assigns delegates to it. What runs on each call depends only on which fields are
 * set at that moment.
 */
using System.Runtime.InteropServices;
namespace mshtml;
[ClassInterface(ClassInterfaceType.None)]
[TypeLibType(TypeLibTypeFlags.FHidden)]
public sealed partial class HTMLElementEvents2_SinkHelper : HTMLElementEvents2
{
    /// <summary>
    /// The null-conditional Invoke turns an unassigned handler into a silent no-op instead of a
    /// NullReferenceException, and every void event method below follows the same pattern.
    /// </summary>
    public void ondragleave(IHTMLEventObj a)
    {
        m_ondragleaveDelegate?.Invoke(a);
    }
    /// <summary>
    /// The &amp;&amp; short-circuits, so the delegate runs only when the field is set. With no
    /// delegate the result is false, and with a delegate that returns true the result is true.
    /// Every bool event method below follows this rule.
    /// </summary>
    public bool ondrop(IHTMLEventObj a)
    {
        return m_ondropDelegate != null && m_ondropDelegate(a);
    }
    public bool onbeforecut(IHTMLEventObj a)
    {
        return m_onbeforecutDelegate != null && m_onbeforecutDelegate(a);
    }
    public bool oncut(IHTMLEventObj a)
    {
        return m_oncutDelegate != null && m_oncutDelegate(a);
    }
    public bool onbeforecopy(IHTMLEventObj a)
    {
        return m_onbeforecopyDelegate != null && m_onbeforecopyDelegate(a);
    }
    public bool oncopy(IHTMLEventObj a)
    {
        return m_oncopyDelegate != null && m_oncopyDelegate(a);
    }
    public bool onbeforepaste(IHTMLEventObj a)
    {
        return m_onbeforepasteDelegate != null && m_onbeforepasteDelegate(a);
    }
    public bool onpaste(IHTMLEventObj a)
    {
        return m_onpasteDelegate != null && m_onpasteDelegate(a);
    }
    /// <summary>
    /// As with the other bool events, a missing delegate yields false here, so the caller still
    /// receives a definite value when nothing is subscribed.
    /// </summary>
    public bool oncontextmenu(IHTMLEventObj a)
    {
        return m_oncontextmenuDelegate != null && m_oncontextmenuDelegate(a);
    }
    public void onrowsdelete(IHTMLEventObj a)
    {
        m_onrowsdeleteDelegate?.Invoke(a);
    }
    public void onrowsinserted(IHTMLEventObj a)
    {
        m_onrowsinsertedDelegate?.Invoke(a);
    }
    public void oncellchange(IHTMLEventObj a)
    {
        m_oncellchangeDelegate?.Invoke(a);
    }
    public void onreadystatechange(IHTMLEventObj a)
    {
        m_onreadystatechangeDelegate?.Invoke(a);
    }
    public void onlayoutcomplete(IHTMLEventObj a)
    {
        m_onlayoutcompleteDelegate?.Invoke(a);
    }
    public void onpage(IHTMLEventObj a)
    {
        m_onpageDelegate?.Invoke(a);
    }
    public void onmouseenter(IHTMLEventObj a)
    {
        m_onmouseenterDelegate?.Invoke(a);
    }
    public void onmouseleave(IHTMLEventObj a)
    {
        m_onmouseleaveDelegate?.Invoke(a);
    }
    public void onactivate(IHTMLEventObj a)
    {
        m_onactivateDelegate?.Invoke(a);
    }
    public void ondeactivate(IHTMLEventObj a)
    {
        m_ondeactivateDelegate?.Invoke(a);
    }
    /// <summary>
    /// onbeforedeactivate and onbeforeactivate return the delegate's bool, while onactivate and
    /// ondeactivate above are void, so only this pair can pass a value back to the caller.
    /// </summary>
    public bool onbeforedeactivate(IHTMLEventObj a)
    {
        return m_onbeforedeactivateDelegate != null && m_onbeforedeactivateDelegate(a);
    }
    public bool onbeforeactivate(IHTMLEventObj a)
    {
        return m_onbeforeactivateDelegate != null && m_onbeforeactivateDelegate(a);
    }
    public void onfocusin(IHTMLEventObj a)
    {
        m_onfocusinDelegate?.Invoke(a);
    }
    public void onfocusout(IHTMLEventObj a)
    {
        m_onfocusoutDelegate?.Invoke(a);
    }
    public void onmove(IHTMLEventObj a)
    {
        m_onmoveDelegate?.Invoke(a);
    }
    /// <summary>
    /// oncontrolselect, onmovestart and onresizestart return bool, while onmove, onmoveend and
    /// onresizeend are void. These signatures must match HTMLElementEvents2, so the return type of
    /// any one method cannot be changed on its own.
    /// </summary>
    public bool oncontrolselect(IHTMLEventObj a)
    {
        return m_oncontrolselectDelegate != null && m_oncontrolselectDelegate(a);
    }
    public bool onmovestart(IHTMLEventObj a)
    {
        return m_onmovestartDelegate != null && m_onmovestartDelegate(a);
    }
    public void onmoveend(IHTMLEventObj a)
    {
        m_onmoveendDelegate?.Invoke(a);
    }
    public bool onresizestart(IHTMLEventObj a)
    {
        return m_onresizestartDelegate != null && m_onresizestartDelegate(a);
    }
    public void onresizeend(IHTMLEventObj a)
    {
        m_onresizeendDelegate?.Invoke(a);
    }
    public bool onmousewheel(IHTMLEventObj a)
    {
        return m_onmousewheelDelegate != null && m_onmousewheelDelegate(a);
    }
    public bool onhelp(IHTMLEventObj a)
    {
        return m_onhelpDelegate != null && m_onhelpDelegate(a);
    }
    public bool onclick(IHTMLEventObj a)
    {
        return m_onclickDelegate != null && m_onclickDelegate(a);
    }
    public bool ondblclick(IHTMLEventObj a)
    {
        return m_ondblclickDelegate != null && m_ondblclickDelegate(a);
    }
    public bool onkeypress(IHTMLEventObj a)
    {
        return m_onkeypressDelegate != null && m_onkeypressDelegate(a);
    }
    /// <summary>
    /// onkeypress returns a bool, but onkeydown and onkeyup do not. The mouse events from
    /// onmouseout to onmouseup are also void, so nothing is passed back to the caller for them.
    /// </summary>
    public void onkeydown(IHTMLEventObj a)
    {
        m_onkeydownDelegate?.Invoke(a);
    }
    public void onkeyup(IHTMLEventObj a)
    {
        m_onkeyupDelegate?.Invoke(a);
    }
    public void onmouseout(IHTMLEventObj a)
    {
        m_onmouseoutDelegate?.Invoke(a);
    }
    public void onmouseover(IHTMLEventObj a)
    {
        m_onmouseoverDelegate?.Invoke(a);
    }
    public void onmousemove(IHTMLEventObj a)
    {
        m_onmousemoveDelegate?.Invoke(a);
    }
    public void onmousedown(IHTMLEventObj a)
    {
        m_onmousedownDelegate?.Invoke(a);
    }
    public void onmouseup(IHTMLEventObj a)
    {
        m_onmouseupDelegate?.Invoke(a);
    }
    public bool onselectstart(IHTMLEventObj a)
    {
        return m_onselectstartDelegate != null && m_onselectstartDelegate(a);
    }
    public void onfilterchange(IHTMLEventObj a)
    {
        m_onfilterchangeDelegate?.Invoke(a);
    }
    public bool ondragstart(IHTMLEventObj a)
    {
        return m_ondragstartDelegate != null && m_ondragstartDelegate(a);
    }
    /// <summary>
    /// onbeforeupdate, onerrorupdate and onrowexit pass the delegate's result back to the caller,
    /// while onafterupdate and onrowenter are void and return nothing.
    /// </summary>
    public bool onbeforeupdate(IHTMLEventObj a)
    {
        return m_onbeforeupdateDelegate != null && m_onbeforeupdateDelegate(a);
    }
    public void onafterupdate(IHTMLEventObj a)
    {
        m_onafterupdateDelegate?.Invoke(a);
    }
    public bool onerrorupdate(IHTMLEventObj a)
    {
        return m_onerrorupdateDelegate != null && m_onerrorupdateDelegate(a);
    }
    public bool onrowexit(IHTMLEventObj a)
    {
        return m_onrowexitDelegate != null && m_onrowexitDelegate(a);
    }
    public void onrowenter(IHTMLEventObj a)
    {
        m_onrowenterDelegate?.Invoke(a);
    }
    public void ondatasetchanged(IHTMLEventObj a)
    {
        m_ondatasetchangedDelegate?.Invoke(a);
    }
    public void ondataavailable(IHTMLEventObj a)
    {
        m_ondataavailableDelegate?.Invoke(a);
    }
    public void ondatasetcomplete(IHTMLEventObj a)
    {
        m_ondatasetcompleteDelegate?.Invoke(a);
    }
    public void onlosecapture(IHTMLEventObj a)
    {
        m_onlosecaptureDelegate?.Invoke(a);
    }
    public void onpropertychange(IHTMLEventObj a)
    {
        m_onpropertychangeDelegate?.Invoke(a);
    }
    public void onscroll(IHTMLEventObj a)
    {
        m_onscrollDelegate?.Invoke(a);
    }
    public void onfocus(IHTMLEventObj a)
    {
        m_onfocusDelegate?.Invoke(a);
    }
    public void onblur(IHTMLEventObj a)
    {
        m_onblurDelegate?.Invoke(a);
    }
    public void onresize(IHTMLEventObj a)
    {
        m_onresizeDelegate?.Invoke(a);
    }
    /// <summary>
    /// Among the drag events, ondrag, ondragenter, ondragover, ondragstart and ondrop return bool,
    /// while ondragend and ondragleave are void.
    /// </summary>
    public bool ondrag(IHTMLEventObj a)
    {
        return m_ondragDelegate != null && m_ondragDelegate(a);
    }
    public void ondragend(IHTMLEventObj a)
    {
        m_ondragendDelegate?.Invoke(a);
    }
    public bool ondragenter(IHTMLEventObj a)
    {
        return m_ondragenterDelegate != null && m_ondragenterDelegate(a);
    }
    public bool ondragover(IHTMLEventObj a)
    {
        return m_ondragoverDelegate != null && m_ondragoverDelegate(a);
    }
    /// <summary>
    /// The constructor is internal, so only code in the same assembly can create an instance. It
    /// leaves the sink in a state where each event method is either a no-op or returns false.
    /// </summary>
    internal HTMLElementEvents2_SinkHelper()
    {
        // m_dwCookie starts at 0, and none of the event methods here read or change it.
        m_dwCookie = 0;
        // Each delegate is set to null explicitly, which matches the default for reference fields,
        // so a fresh sink forwards no events. The order of these assignments has no effect.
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
        m_onlayoutcompleteDelegate = null;
        m_onpageDelegate = null;
        m_onmouseenterDelegate = null;
        m_onmouseleaveDelegate = null;
        m_onactivateDelegate = null;
        m_ondeactivateDelegate = null;
        m_onbeforedeactivateDelegate = null;
        m_onbeforeactivateDelegate = null;
        m_onfocusinDelegate = null;
        m_onfocusoutDelegate = null;
        m_onmoveDelegate = null;
        m_oncontrolselectDelegate = null;
        m_onmovestartDelegate = null;
        m_onmoveendDelegate = null;
        m_onresizestartDelegate = null;
        m_onresizeendDelegate = null;
        m_onmousewheelDelegate = null;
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
        // ondragover is the last field cleared. A delegate field added for a new event method
        // needs a matching null assignment here to keep the same starting state.
        m_ondragoverDelegate = null;
    }
}

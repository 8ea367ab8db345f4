/*
 * Routes callbacks for a fixed set of named events to optional handler delegates, with one
 * delegate field per event. Each public method reads only its own delegate field. When a delegate
 * is set, the method invokes it. When none is set, void methods return with no effect and
 * bool-returning methods return true. The methods share no state beyond those separate fields, so
 * events may arrive in any order and any subset of handlers may be set. The internal constructor
 * starts m_dwCookie at 0 and every delegate at null, so a new instance runs no handlers until its
 * fields are assigned.
 */
namespace mshtml {
    using System.Runtime.InteropServices;

    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed partial class HTMLInputImageEvents_SinkHelper {
      /// <summary>
      /// Void events have no result to pass back, so with no delegate set the call simply returns.
      /// Nothing here catches exceptions, so one thrown by the delegate propagates straight to
      /// whoever called this method.
      /// </summary>
      public void onerror() {
        if ((this.m_onerrorDelegate != null)) {
          this.m_onerrorDelegate();
        }
      }
      
      public void onabort() {
        if ((this.m_onabortDelegate != null)) {
          this.m_onabortDelegate();
        }
      }
      
      public void ondragleave() {
        if ((this.m_ondragleaveDelegate != null)) {
          this.m_ondragleaveDelegate();
        }
      }
      
      /// <summary>
      /// Bool events return the delegate's own result unchanged, and fall back to true when no
      /// delegate is set. So an unhandled call gives the same answer as a handler that returns
      /// true. For example, a handler returning false makes this method return false, and setting
      /// the field back to null makes it return true again.
      /// </summary>
      public bool ondrop() {
        if ((this.m_ondropDelegate != null)) {
          return this.m_ondropDelegate();
        }
        else {
          return true;
        }
      }
      
      /// <summary>
      /// The before/after pairs (onbeforecut and oncut, onbeforecopy and oncopy, onbeforepaste and
      /// onpaste) are independent here. No method looks at or calls its partner, and a false result
      /// from the "before" method does not stop the later one from running its delegate. Any link
      /// between them is up to the caller.
      /// </summary>
      public bool onbeforecut() {
        if ((this.m_onbeforecutDelegate != null)) {
          return this.m_onbeforecutDelegate();
        }
        else {
          return true;
        }
      }
      
      public bool oncut() {
        if ((this.m_oncutDelegate != null)) {
          return this.m_oncutDelegate();
        }
        else {
          return true;
        }
      }
      
      public bool onbeforecopy() {
        if ((this.m_onbeforecopyDelegate != null)) {
          return this.m_onbeforecopyDelegate();
        }
        else {
          return true;
        }
      }
      
      public bool oncopy() {
        if ((this.m_oncopyDelegate != null)) {
          return this.m_oncopyDelegate();
        }
        else {
          return true;
        }
      }
      
      public bool onbeforepaste() {
        if ((this.m_onbeforepasteDelegate != null)) {
          return this.m_onbeforepasteDelegate();
        }
        else {
          return true;
        }
      }
      
      public bool onpaste() {
        if ((this.m_onpasteDelegate != null)) {
          return this.m_onpasteDelegate();
        }
        else {
          return true;
        }
      }
      
      /// <summary>
      /// Same bool pattern as the clipboard methods: the handler's return value is passed back as
      /// is, and true is returned when the field is null.
      /// </summary>
      public bool oncontextmenu() {
        if ((this.m_oncontextmenuDelegate != null)) {
          return this.m_oncontextmenuDelegate();
        }
        else {
          return true;
        }
      }
      
      /// <summary>
      /// Row and cell notifications follow the void pattern. Even when a handler exists, its call
      /// yields nothing that could be returned.
      /// </summary>
      public void onrowsdelete() {
        if ((this.m_onrowsdeleteDelegate != null)) {
          this.m_onrowsdeleteDelegate();
        }
      }
      
      public void onrowsinserted() {
        if ((this.m_onrowsinsertedDelegate != null)) {
          this.m_onrowsinsertedDelegate();
        }
      }
      
      public void oncellchange() {
        if ((this.m_oncellchangeDelegate != null)) {
          this.m_oncellchangeDelegate();
        }
      }
      
      public void onreadystatechange() {
        if ((this.m_onreadystatechangeDelegate != null)) {
          this.m_onreadystatechangeDelegate();
        }
      }
      
      public void onbeforeeditfocus() {
        if ((this.m_onbeforeeditfocusDelegate != null)) {
          this.m_onbeforeeditfocusDelegate();
        }
      }
      
      public void onlayoutcomplete() {
        if ((this.m_onlayoutcompleteDelegate != null)) {
          this.m_onlayoutcompleteDelegate();
        }
      }
      
      public void onpage() {
        if ((this.m_onpageDelegate != null)) {
          this.m_onpageDelegate();
        }
      }
      
      /// <summary>
      /// Of the focus-change methods, only onbeforedeactivate and onbeforeactivate return a value.
      /// onactivate, ondeactivate, onfocusin and onfocusout below are void, so only the "before"
      /// calls can report a handler result.
      /// </summary>
      public bool onbeforedeactivate() {
        if ((this.m_onbeforedeactivateDelegate != null)) {
          return this.m_onbeforedeactivateDelegate();
        }
        else {
          return true;
        }
      }
      
      public bool onbeforeactivate() {
        if ((this.m_onbeforeactivateDelegate != null)) {
          return this.m_onbeforeactivateDelegate();
        }
        else {
          return true;
        }
      }
      
      public void onmove() {
        if ((this.m_onmoveDelegate != null)) {
          this.m_onmoveDelegate();
        }
      }
      
      /// <summary>
      /// Returns the handler's verdict when one is set, and true otherwise, exactly like the other
      /// bool events.
      /// </summary>
      public bool oncontrolselect() {
        if ((this.m_oncontrolselectDelegate != null)) {
          return this.m_oncontrolselectDelegate();
        }
        else {
          return true;
        }
      }
      
      /// <summary>
      /// onmovestart returns bool while onmove and onmoveend are void. So of the three move
      /// notifications, only the start one can report a handler result back to the caller.
      /// </summary>
      public bool onmovestart() {
        if ((this.m_onmovestartDelegate != null)) {
          return this.m_onmovestartDelegate();
        }
        else {
          return true;
        }
      }
      
      public void onmoveend() {
        if ((this.m_onmoveendDelegate != null)) {
          this.m_onmoveendDelegate();
        }
      }
      
      /// <summary>
      /// Mirrors onmovestart: the start of a resize returns the handler's bool (true by default),
      /// while onresizeend below returns nothing.
      /// </summary>
      public bool onresizestart() {
        if ((this.m_onresizestartDelegate != null)) {
          return this.m_onresizestartDelegate();
        }
        else {
          return true;
        }
      }
      
      public void onresizeend() {
        if ((this.m_onresizeendDelegate != null)) {
          this.m_onresizeendDelegate();
        }
      }
      
      public void onmouseenter() {
        if ((this.m_onmouseenterDelegate != null)) {
          this.m_onmouseenterDelegate();
        }
      }
      
      public void onmouseleave() {
        if ((this.m_onmouseleaveDelegate != null)) {
          this.m_onmouseleaveDelegate();
        }
      }
      
      /// <summary>
      /// Unlike onmouseenter and onmouseleave, which are void, the wheel event passes its handler's
      /// bool back, defaulting to true.
      /// </summary>
      public bool onmousewheel() {
        if ((this.m_onmousewheelDelegate != null)) {
          return this.m_onmousewheelDelegate();
        }
        else {
          return true;
        }
      }
      
      public void onactivate() {
        if ((this.m_onactivateDelegate != null)) {
          this.m_onactivateDelegate();
        }
      }
      
      public void ondeactivate() {
        if ((this.m_ondeactivateDelegate != null)) {
          this.m_ondeactivateDelegate();
        }
      }
      
      public void onfocusin() {
        if ((this.m_onfocusinDelegate != null)) {
          this.m_onfocusinDelegate();
        }
      }
      
      public void onfocusout() {
        if ((this.m_onfocusoutDelegate != null)) {
          this.m_onfocusoutDelegate();
        }
      }
      
      public void onload() {
        if ((this.m_onloadDelegate != null)) {
          this.m_onloadDelegate();
        }
      }

      /// <summary>
      /// Like every method here, onhelp and the input events that follow take no arguments. A
      /// handler learns only that the event fired, not any details about it.
      /// </summary>
      public bool onhelp() {
        if ((this.m_onhelpDelegate != null)) {
          return this.m_onhelpDelegate();
        }
        else {
          return true;
        }
      }
      
      /// <summary>
      /// onclick and ondblclick each have their own delegate. A handler set on one is never invoked
      /// for the other, so both fields must be set to react to both.
      /// </summary>
      public bool onclick() {
        if ((this.m_onclickDelegate != null)) {
          return this.m_onclickDelegate();
        }
        else {
          return true;
        }
      }
      
      public bool ondblclick() {
        if ((this.m_ondblclickDelegate != null)) {
          return this.m_ondblclickDelegate();
        }
        else {
          return true;
        }
      }
      
      public bool onkeypress() {
        if ((this.m_onkeypressDelegate != null)) {
          return this.m_onkeypressDelegate();
        }
        else {
          return true;
        }
      }
      
      /// <summary>
      /// Of the three key methods, only onkeypress returns bool. onkeydown and onkeyup are void, so
      /// their handlers' effects cannot be reported back through a return value.
      /// </summary>
      public void onkeydown() {
        if ((this.m_onkeydownDelegate != null)) {
          this.m_onkeydownDelegate();
        }
      }
      
      public void onkeyup() {
        if ((this.m_onkeyupDelegate != null)) {
          this.m_onkeyupDelegate();
        }
      }
      
      /// <summary>
      /// The five basic mouse methods (out, over, move, down, up) all use the void pattern, and
      /// each one calls only its own field.
      /// </summary>
      public void onmouseout() {
        if ((this.m_onmouseoutDelegate != null)) {
          this.m_onmouseoutDelegate();
        }
      }
      
      public void onmouseover() {
        if ((this.m_onmouseoverDelegate != null)) {
          this.m_onmouseoverDelegate();
        }
      }
      
      public void onmousemove() {
        if ((this.m_onmousemoveDelegate != null)) {
          this.m_onmousemoveDelegate();
        }
      }
      
      public void onmousedown() {
        if ((this.m_onmousedownDelegate != null)) {
          this.m_onmousedownDelegate();
        }
      }
      
      public void onmouseup() {
        if ((this.m_onmouseupDelegate != null)) {
          this.m_onmouseupDelegate();
        }
      }
      
      /// <summary>
      /// Returns the handler's bool, or true when the field is null.
      /// </summary>
      public bool onselectstart() {
        if ((this.m_onselectstartDelegate != null)) {
          return this.m_onselectstartDelegate();
        }
        else {
          return true;
        }
      }
      
      public void onfilterchange() {
        if ((this.m_onfilterchangeDelegate != null)) {
          this.m_onfilterchangeDelegate();
        }
      }
      
      public bool ondragstart() {
        if ((this.m_ondragstartDelegate != null)) {
          return this.m_ondragstartDelegate();
        }
        else {
          return true;
        }
      }
      
      /// <summary>
      /// The update trio is split: onbeforeupdate and onerrorupdate return bool (true when unset),
      /// while onafterupdate is void. A handler's false from onbeforeupdate does not block
      /// onafterupdate here.
      /// </summary>
      public bool onbeforeupdate() {
        if ((this.m_onbeforeupdateDelegate != null)) {
          return this.m_onbeforeupdateDelegate();
        }
        else {
          return true;
        }
      }
      
      public void onafterupdate() {
        if ((this.m_onafterupdateDelegate != null)) {
          this.m_onafterupdateDelegate();
        }
      }
      
      public bool onerrorupdate() {
        if ((this.m_onerrorupdateDelegate != null)) {
          return this.m_onerrorupdateDelegate();
        }
        else {
          return true;
        }
      }
      
      /// <summary>
      /// onrowexit returns its handler's bool, defaulting to true, while its counterpart onrowenter
      /// is void.
      /// </summary>
      public bool onrowexit() {
        if ((this.m_onrowexitDelegate != null)) {
          return this.m_onrowexitDelegate();
        }
        else {
          return true;
        }
      }
      
      public void onrowenter() {
        if ((this.m_onrowenterDelegate != null)) {
          this.m_onrowenterDelegate();
        }
      }
      
      /// <summary>
      /// The three dataset notifications are void and independent of each other. Each fires only
      /// its own delegate.
      /// </summary>
      public void ondatasetchanged() {
        if ((this.m_ondatasetchangedDelegate != null)) {
          this.m_ondatasetchangedDelegate();
        }
      }
      
      public void ondataavailable() {
        if ((this.m_ondataavailableDelegate != null)) {
          this.m_ondataavailableDelegate();
        }
      }
      
      public void ondatasetcomplete() {
        if ((this.m_ondatasetcompleteDelegate != null)) {
          this.m_ondatasetcompleteDelegate();
        }
      }
      
      public void onlosecapture() {
        if ((this.m_onlosecaptureDelegate != null)) {
          this.m_onlosecaptureDelegate();
        }
      }
      
      public void onpropertychange() {
        if ((this.m_onpropertychangeDelegate != null)) {
          this.m_onpropertychangeDelegate();
        }
      }
      
      public void onscroll() {
        if ((this.m_onscrollDelegate != null)) {
          this.m_onscrollDelegate();
        }
      }
      
      public void onfocus() {
        if ((this.m_onfocusDelegate != null)) {
          this.m_onfocusDelegate();
        }
      }
      
      public void onblur() {
        if ((this.m_onblurDelegate != null)) {
          this.m_onblurDelegate();
        }
      }
      
      public void onresize() {
        if ((this.m_onresizeDelegate != null)) {
          this.m_onresizeDelegate();
        }
      }
      
      /// <summary>
      /// ondrag, ondragenter and ondragover return bool (true when unset), whereas ondragend and
      /// ondragleave are void.
      /// </summary>
      public bool ondrag() {
        if ((this.m_ondragDelegate != null)) {
          return this.m_ondragDelegate();
        }
        else {
          return true;
        }
      }
      
      public void ondragend() {
        if ((this.m_ondragendDelegate != null)) {
          this.m_ondragendDelegate();
        }
      }
      
      public bool ondragenter() {
        if ((this.m_ondragenterDelegate != null)) {
          return this.m_ondragenterDelegate();
        }
        else {
          return true;
        }
      }
      
      public bool ondragover() {
        if ((this.m_ondragoverDelegate != null)) {
          return this.m_ondragoverDelegate();
        }
        else {
          return true;
        }
      }
      
      /// <summary>
      /// Being internal, this constructor can only be called from within the same assembly. It
      /// assigns a starting value to every field, even though a C# field of reference or integer
      /// type would already start as null or 0. This keeps the initial state visible in one place.
      /// </summary>
      internal HTMLInputImageEvents_SinkHelper() {
        // Zero is the cookie value a new instance carries until something else assigns it.
        this.m_dwCookie = 0;
        this.m_onerrorDelegate = null;
        this.m_onabortDelegate = null;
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
        this.m_onloadDelegate = null;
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
        // After this last assignment every handler field is null, so every void method is a no-op
        // and every bool method returns true until delegates are assigned.
        this.m_ondragoverDelegate = null;
      }
    }
}

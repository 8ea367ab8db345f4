namespace valdaNia.Core.Helpers
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using mshtml;

    using valdaNia.Core.Entities.Enums;
    using valdaNia.Core.Logic;
    using valdaNia.Core.WinApi.Declarations;

    /// <summary>
    /// Provides functionality to handle invocation of inter-thread calls.
    /// </summary>
    public class InvokeHelper
    {
        #region Fields

        /// <summary>
        /// Synchronizing control.
        /// </summary>
        private Control synchronizingControl;

        /// <summary>
        /// Handle of top level window which is the an owner of synchronizing control.
        /// </summary>
        private IntPtr synchronizingControlHwnd;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets synchronizing control.
        /// </summary>
        public Control SynchronizingControl
        {
            // Returns the control last assigned, or null if none has been set.
            get { return this.synchronizingControl; }
            set
            {
                // The value must not be null: its Handle is read on the next line. Reading Handle
                // also forces the window handle to be created if it does not exist yet.
                this.synchronizingControl = value;
                // The stored handle is the handle of this control itself, not of its top-level
                // owner.
                this.SetSynchronizingControlHwnd(value.Handle);
            }
        }

        /// <summary>
        /// Gets handle of top level window which is the an owner.
        /// </summary>
        public IntPtr SynchronizingControlHwnd
        {
            get { return this.synchronizingControlHwnd; }
        } 

        #endregion

        #region Methods

        /// <summary>
        /// Sets handle of top level window which is the an owner.
        /// </summary>
        /// <param name="value"></param>
        private void SetSynchronizingControlHwnd(IntPtr value)
        {
            this.synchronizingControlHwnd = value;
        }

        /// <summary>
        /// Determines whether this method required for invoke.
        /// </summary>
        public bool InvokeRequired
        {
            get
            {
                // With no control, an uncreated handle or a disposed control, no marshalling
                // happens, so callers run the action on the current thread.
                if (this.SynchronizingControl != null &&
                    this.SynchronizingControl.IsHandleCreated &&
                    !this.SynchronizingControl.IsDisposed)
                    return this.SynchronizingControl.InvokeRequired;
                else
                    return false;
            }
        }

        /// <summary>
        /// Invokes method synchronously.
        /// </summary>
        /// <param name="action">Method.</param>
        public void Invoke(Action action)
        {
            if (this.InvokeRequired)
            {
                // Exceptions thrown inside the marshalled delegate are captured here and rethrown
                // on the calling thread, so the caller sees the original exception type.
                Exception exception = null;
                // Control.Invoke blocks until the delegate finishes on the UI thread, so the
                // exception variable is set before it is checked below.
                this.SynchronizingControl.Invoke(
                    new Action(
                        () =>
                        {
                            try
                            {
                                action();
                            }
                            catch (Exception ex)
                            {
                                exception = ex;
                            }
                        }));
                if (exception != null)
                    throw exception;
            }
            else
            {
                // Already on the owning thread, or no usable control: the action runs directly and
                // its exceptions propagate unchanged.
                action();
            }
        }

        /// <summary>
        /// Invokes method asynchronously.
        /// </summary>
        /// <param name="action">Method.</param>
        public void InvokeAsync(Action action)
        {
            if (this.InvokeRequired)
            {
                Exception exception = null;
                // BeginInvoke returns at once, so the delegate usually has not run yet when the
                // exception variable is checked.
                this.SynchronizingControl.BeginInvoke(
                    new Action(
                        () =>
                        {
                            try
                            {
                                action();
                            }
                            catch (Exception ex)
                            {
                                exception = ex;
                                MacroManager.Instance.Player.DeferredException = ex;
                            }
                        }));
                if (exception != null)
                    throw exception;
            }
            else
            {
                // Runs inline, so in this branch the "async" call is synchronous.
                action();
            }
        }

        /// <summary>
        /// Executes method synchronously in thread, which own tab by which specified window is 
        /// displayed. 
        /// </summary>
        /// <param name="targetWindow">Target window which owner tab's thread we need to invoke.</param>
        /// <param name="action">Method to execute.</param>
        public void InvokeInIETabThread(IHTMLWindow2 targetWindow, Action action)
        {
            // Only the IEPluginNew host needs to hop to the tab thread; every other host runs the
            // action directly on the caller's thread.
            if (MacroManager.HostAppType != HostAppType.IEPluginNew)
            {
                action();
                return;
            }

            // A throwaway DIV from the target window's document serves as an event source. Firing
            // its onclick makes the handler run on the thread that owns that document.
            var elem = IEUtils.GetDocument(targetWindow).createElement("DIV");
            HtmlEventHandler handler = 
                (object sender, IHTMLEventObj2 o) => action();
            // Disposing the proxy detaches the onclick handler when the block exits, even if
            // firing throws.
            using (HtmlEventProxy.Create(HtmlEvent.onclick, (IHTMLElement2)elem, handler))
            {
                HtmlElementHelper.FireEvent(elem, "onclick", true);
                // Pumps pending messages, without removing them, so the fired event is dispatched
                // before the handler is detached.
                WaitHelper.RunMessageLoop(PeekMessageOption.PM_NOREMOVE);
            }
        }

        #endregion

        #region Static members

        /// <summary>
        /// Calls the action with the control itself, marshalling through ISynchronizeInvoke.Invoke
        /// when the caller is not on the control's thread. The control must not be null.
        /// </summary>
        public static void InvokeIfRequired(
            ISynchronizeInvoke control,
            Action<ISynchronizeInvoke> action)
        {
            if (control.InvokeRequired) 
            {
                control.Invoke(new Action(() => action(control)), null);
            }
            else
            {
                action(control);
            }
        }

        #endregion
    }
}

/*
 * Polls for the credential dialog by its XAML host window class and reports the first one found
 * through OnDialogShown. It replaces the base tick handling because it matches by window class
 * rather than by caption, so GetWindowText returns null.
 */
using System;
using valdaNia.Core.Logic;
using valdaNia.Core.WinApi.Declarations;

namespace valdaNia.Core.DialogManager.IEObserver
{
    public class IECredentialXamlDialogWatcher : BaseIEDialogWatcher
    {
        public IECredentialXamlDialogWatcher(MacroManager macroManager) : base(macroManager)
        {
        }

        /// <summary>
        /// Ticks of 100 ms before polling stops: the page timeout, as for the other watchers.
        /// </summary>
        protected int DetectionLimit => GetInternalTimout();

        protected override void HandleTick()
        {
            _detectionAttempts++;
            // Reaching the limit only disables the timer; this final tick still performs one
            // search.
            if (_detectionAttempts >= DetectionLimit)
            {
                _detectionTimer.Enabled = false;
            }
            
            IntPtr childPtr = IntPtr.Zero;
            // With both parent and child-after set to IntPtr.Zero this returns the first top-level
            // window of that class, and the caption is not compared.
            childPtr = User32Dll.FindWindowEx(IntPtr.Zero, childPtr, Constants.CredentialDialogXamlClass, null);

            if (childPtr == IntPtr.Zero)
            {
                return;
            }

            if (User32Dll.IsWindow(childPtr))
            {
                _detectionTimer.Enabled = false;
                OnDialogShown(childPtr);
            }
        }

        protected override string GetWindowText()
        {
            return null;
        }
    }
}

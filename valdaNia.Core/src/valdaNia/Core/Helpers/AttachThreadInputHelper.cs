using System;
using valdaNia.Core.WinApi.Declarations;

namespace valdaNia.Core.Helpers
{
    /// <summary>
    /// Attaches this thread's input to the thread owning a window while it lives, so focus calls
    /// on that window work; Dispose detaches again.
    /// </summary>
    public sealed class AttachThreadInputHelper : IDisposable
    {
        private readonly uint _currentThreadId;
        private readonly uint _windowThreadId;
        private readonly bool _attached;

        public AttachThreadInputHelper(IntPtr hWnd)
        {
            _currentThreadId = Kernel32Dll.GetCurrentThreadId();
            _windowThreadId = User32Dll.GetWindowThreadProcessId(hWnd, IntPtr.Zero);
            // A window of this very thread needs no attaching.
            if (_windowThreadId != 0 && _windowThreadId != _currentThreadId)
                _attached = User32Dll.AttachThreadInput(_currentThreadId, _windowThreadId, true);
        }

        public void Dispose()
        {
            if (_attached)
                User32Dll.AttachThreadInput(_currentThreadId, _windowThreadId, false);
        }
    }
}

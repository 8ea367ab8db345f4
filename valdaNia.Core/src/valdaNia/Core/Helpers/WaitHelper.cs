using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Logic;
using valdaNia.Core.WinApi.Declarations;
using Application = System.Windows.Forms.Application;

namespace valdaNia.Core.Helpers
{
    public partial class WaitHelper
    {
        private int _pendingCount;
        private bool _aborted;
        private object _baseObject;
        private bool _complete;
        private int _navErrorCode;
        private MacroManager _macroManager;
        private bool _isWaitingPageComplete;
        private bool _failOnAllNavigateErrors;
        private int _httpErrorCode;

        public WaitHelper(MacroManager macroManager)
        {
            MacroManager = macroManager;
        }

        #region Properties

        public MacroManager MacroManager
        {
            get
            {
                return _macroManager;
            }
            set
            {
                _macroManager = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is waiting page to complete.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is waiting page complete; 
        ///   otherwise, <c>false</c> if require to just wait until the page is ready to show.
        /// </value>
        public bool IsWaitingPageComplete
        {
            get
            {
                return _isWaitingPageComplete;
            }
            set
            {
                _isWaitingPageComplete = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether will treat all navigate errors as fail.
        /// </summary>
        /// <value>
        /// <c>true</c> to treat all navigate errors as fail; 
        /// otherwise, <c>false</c> report fail only on root document error.
        /// </value>
        public bool FailOnAllNavigateErrors
        {
            get
            {
                return _failOnAllNavigateErrors;
            }
            set
            {
                _failOnAllNavigateErrors = value;
            }
        }

        public int HttpErrorCode
        {
            get
            {
                return _httpErrorCode;
            }
        }

        private void SetHttpErrorCode(int value)
        {
            _httpErrorCode = value;
        }
        #endregion

        /// <summary>
        /// Ожидание перед следующей командой
        /// </summary>
        /// <param name="milliseconds">Задержка в мс.</param>
        /// <param name="showProgress">Progress info</param>
        public void Wait(double milliseconds, bool showProgress = true)
        {
            WaitUntil(() => { return false; }, milliseconds, showProgress);
        }

        /// <summary>
        /// Wait more
        /// </summary>
        /// <param name="waitDelegate">Wait delegate to call the method</param>
        /// <param name="timeout">Timeout in ms, less that 0 means infinite timeout</param>
        /// <param name="showProgress">Progress info</param>
        /// <param name="doEvents">Перерисовывать, чтобы избежать фриза</param>
        /// <param name="throwException">Throw exception on the macro manager thread</param>
        public bool WaitUntil(Func<bool> waitDelegate, double timeout, bool showProgress = false, bool doEvents = true, bool throwException = true)
        {
            return WaitUntilImpl(waitDelegate, timeout, showProgress, 0, timeout, doEvents, throwException);
        }

        public bool WaitUntilFrameLoaded(mshtml.IHTMLFrameBase2 frame, bool showProgress)
        {
            mshtml.IHTMLWindow2 frameWindow;
            try
            {
                frameWindow = frame.contentWindow;
                if (frameWindow == null)
                {
                    return false;
                }

                var webBrowser = IEUtils.GetWebBrowser(frameWindow);
                if (webBrowser == null)
                {
                    return false;
                }

                return WaitUntil(() => IsEventComplete(webBrowser), MacroManager.Player.TimeoutPage, showProgress);
            }
			// Wait can generate 
			// System.Windows.Threading.COMException: System.InvalidOperationException: This operation is not supported by this wrapper object. 
			// when iFrame reloads page at this moment 
			// In this cases we need to reattach frame
            catch (InvalidComObjectException)
            {
                return false;
            }
            catch (InvalidCastException)
            {
                return false;
            }
        }

        /// <summary>
        /// Wait until browser fires DOCUMENTCOMPLETE event
        /// </summary>
        /// <param name="webBrowser"></param>
        /// <returns>True if waiting timeout</returns>
        public bool WaitUntilLoaded(SHDocVw.WebBrowserClass webBrowser)
        {
            return WaitUntilLoadedImpl(webBrowser, true);
        }

        /// <summary>
        /// Вперед курим гугл и узнаем зачем это нужно
        /// 
        /// Кратко: Могут быть проблемы с поиском iframe при открытии страницы.
        /// Этот метод обрабатыает очередь сообщений и разрешает эту проблему
        /// </summary>
        public static void RunMessageLoop(PeekMessageOption messageTypes = PeekMessageOption.PM_NOREMOVE)
        {
            // no pump needed in .NET switches
            if (MacroManager.HostAppType == HostAppType.valdaNiaBrowser || MacroManager.HostAppType == HostAppType.valdaNiaComponent)
            {
                // The hosts named here run their own message loop, so DoEvents is enough.
                Application.DoEvents();
                return;
            }

            try
            {
                WinAPI.Structs.MSG m;
                // Each peeked message is then removed with GetMessage and dispatched; the loop
                // stops once the queue is empty.
                while (User32Dll.PeekMessage(out m, 0, 0, 0, messageTypes))
                    if (User32Dll.GetMessage(out m, IntPtr.Zero, 0, 0) > 0)
                    {
                        User32Dll.TranslateMessage(ref m);
                        User32Dll.DispatchMessage(ref m);
                    }
            }
            catch (Exception)
            {
            }
        }


        #region Private methods

        /// <summary>
        /// Проверка, что страница полностью загрузилась
        /// </summary>
        internal bool IsEventComplete(SHDocVw.IWebBrowser2 b)
        {
            // вообще, false только на стадии загрузки,
            // но если комплит - всегда true, только если аборт
            if (b == null)
                return true;

            // "opening a PDF/DOC file in the browser" by default is in pending state
            // when document is null, see http://support.microsoft.com/kb/927917
            try
            {
                // A null or unreachable document clears the pending count so waiting cannot hang
                // on content such as an embedded PDF.
                if (b.Document == null)
                {
                    _pendingCount = 0;
                }
            }
            catch (InvalidComObjectException)
            {
                _pendingCount = 0;
            }
            catch (COMException ecom)
            {
                // E_FAIL while reading Document means still loading, so the page is reported as
                // not complete.
                if (ecom.ErrorCode == unchecked((int)0x80004005))
                    return false;
                else
                    _pendingCount = 0;
            }
            catch (InvalidCastException)
            {
                _pendingCount = 0;
            }

            // only return complete when the browser was fully navigated, not when it uses existing content
            var browserComplete = IsWaitingPageComplete ? _complete : true;
            return (_pendingCount == 0) && browserComplete;
        }

        /// <summary>
        /// Waitings for event complete.
        /// </summary>
        /// <param name="webBrowserClass">Browser instance</param>
        /// <returns>True if waiting timeout</returns>
        internal bool WaitUntilLoadedImpl(SHDocVw.WebBrowserClass webBrowserClass, bool showProgress)
        {
            _complete = false;

            // let's start this process
            SetHttpErrorCode(0);
            bool timeout = false;
            var pl = MacroManager.Player;
            do
            {
                // сначала поиск iframe
                WaitUntil(() => false, 5, showProgress);

                // если документ пустой возможно действительно страница в таком состоянии
                // нам в принципе не нужны iframe, можно идти дальше
                if (IsEventComplete(webBrowserClass))
                    break;

                // переопрделили классы, теперь снова ждем загрузки страницы
                timeout = WaitUntil(() => IsEventComplete(webBrowserClass), pl.TimeoutPage, showProgress);
            } while (timeout);

            // после того, как все страницы загрузились - проверим - может там скачали файл, от это сообщим об этом
            // к примеру, в ошибках навигации бьет ERROR_FILE_DOWNLOAD,
            // что является фактически признаком загрузившегося файла -
            // по спецификации в этом случае бросить Timeout Exception
            string error = String.Empty;

            // Positive codes are HTTP statuses; negative codes are looked up as NavigateErrors
            // descriptions.
            if (_navErrorCode >= 400)
                error = String.Format("Navigation failed with HTTP error code {0}", _navErrorCode);
            else if (_navErrorCode < 0)
                error = EnumUtils.GetEnumDescription(typeof(NavigateErrors), Enum.GetName(typeof(NavigateErrors), _navErrorCode)) ?? String.Empty;

            if (!String.IsNullOrEmpty(error))
            {
                // clear nav error, it's critical
                _navErrorCode = 0;
                throw new MacroPlaybackException(pl.CurrentCommand,
                                                 string.Format(
                                                     "Navigation error happened when attempting to load a page: {0}",
                                                     error), -1350, false);
            }

            // Pending documents after a wait that did not time out are reported as a page timeout.
            if (_pendingCount > 0 && !timeout)
            {
                // если нам нужен файл с сервера даже с timeout 0 и он начал скачиваться - не сверяем время
                Logger.WriteLog("valdaNia doesn't know IWebBrowser may continue reload content from server... Page readyState: {0}",
                    webBrowserClass.ReadyState);

                throw new PageTimeoutException(pl.CurrentCommand,
                                                String.Format("Timeout during downloading a page ({0} s)", pl.TimeoutPage / 1000),
                                                MacroErrorCodes.PageTimeout);
            }

            return IsEventComplete(webBrowserClass);
        }

        /// <summary>
        /// Ждем обычные вещи, как скрипты, аплеты, подожди секунду и т.д.
        /// Простая конструкция, вещь в себе
        /// принцип всегда одинаковый - ждем от точки и до точки
        /// и ждать можно сколько нужно, нет лимитов
        /// </summary>
        /// <param name="waitDelegate">Ждем это событие, чтобы выполнялось, обычно п</param>
        /// <param name="timeout">Ждем сколько времени, в мс, но можно передать и меньше нуля, тогда бесконечно</param>
        /// <param name="resend">Перерисовывать, чтобы избежать фриза</param>
        bool WaitUntilImpl(Func<bool> waitDelegate, double timeout,
                            bool progress, int progressBase, double progressMax, bool doEvents, bool throwException)
        {
            // сбросили флаги, если плеер прерывает
            _aborted = false;
            // Messages are pumped only on the thread that owns the UI.
            if (MacroManager.InvokeHelper.InvokeRequired)
                doEvents = false;

            MacroPlayer pl = MacroManager.Player;
            DateTime start = DateTime.UtcNow;
            double timeElapsed = 0;

            try
            {
                // можем учитывать выполнение макроса по этой операции
                while (!waitDelegate()     // если ничего не делаем, то делать и не нужно
                       && !_aborted        // и не прервались, когда ждать нечего и незачем
                       && (timeout < 0 || timeElapsed < timeout))             // если уже пора возврашаться
                {
                    timeElapsed = (DateTime.UtcNow - start).TotalMilliseconds;                      // сколько уже ждем

                    if (doEvents)
                        RunMessageLoop(PeekMessageOption.PM_NOREMOVE);

                    // чтобы не мешать работе процессора Чикаго
                    if (MacroManager.IsPlayingOrPaused())
                    {
                        // Sleeps only when no input is queued, keeping the loop from using a full
                        // core while staying responsive.
                        if (!User32Dll.GetInputState())
                            System.Threading.Thread.Sleep(1);

                        if (throwException)
                            pl.ThrowDeferredException();
                    }

                    if (MacroManager.IsPlaying())                    // если до сих пор играем
                    {
                        if (progress)
                        {
                            // Progress is elapsed time plus progressBase multiples of timeout,
                            // drawn against progressMax.
                            pl.UpdateStatus(true, (int) (timeElapsed + progressBase*timeout),
                                            (int) progressMax); // обновили прогресс
                        }

                        // если уже пора закрываться
                        if (pl.TimeoutMacro > 0 && pl.PlayLoopStartTime != null)
                        {
                            // The whole-macro timeout is enforced here, so any long wait can end
                            // the macro.
                            if ((DateTime.UtcNow - pl.PlayLoopStartTime.Value).TotalMilliseconds > pl.TimeoutMacro)
                            {
                                throw new MacroTimeoutException(pl.CurrentCommand,
                                    String.Format("Timeout occurred. Macro playback was terminated due to timeout ({0} sec).",
                                        pl.TimeoutMacro / 1000), MacroErrorCodes.MacroTimeout);
                            }
                        }
                    }
                }
            }
            catch (System.Reflection.TargetInvocationException ie)
            {
                // we don't need this exception
                throw ie.InnerException;
            }
            finally
            {
                if (progress)
                    pl.UpdateStatus(false);
                // Reset so an abort only ends the current wait.
                _aborted = false;
            }

            // True means the condition or an abort ended the wait in time. With a negative timeout
            // this is always false, and Wait always returns false once its full delay has run.
            return timeElapsed < timeout;
        }

        /// <summary>
        /// Проверка, занят ли браузер
        /// </summary>
        internal bool IsBrowserBusy(SHDocVw.IWebBrowser2 webBrowser)
        {
            bool reallyBusy;
            try
            {
                reallyBusy = webBrowser.Busy;
            }
            catch (COMException ecom)
            {
                // the call was rejected by the browser, keep waiting
                if (ecom.ErrorCode == unchecked((int)0x80010001))
                {
                    return true;
                }
                throw;
            }

            return reallyBusy;
        }

        void WebBrowser2_BeforeNavigate(object sender, ref object url, ref object flags, ref object targetFrameName, ref object postData, ref object headers, ref bool cancel)
        {
        }

        void WebBrowser2_NavigateError(object sender, ref object url, ref object targetFrameName, ref object statusCode, ref bool cancel)
        {
            // Errors are recorded only for the root navigation unless FailOnAllNavigateErrors is
            // set, or when no root has been captured yet.
            if (_baseObject == null || sender == _baseObject || FailOnAllNavigateErrors)
            {
                _navErrorCode = (int)statusCode;

                if ((int)statusCode > 0)
                {
                    // http error
                    SetHttpErrorCode((int)statusCode);
                }
            }
        }

        void WebBrowser2_DocumentComplete()
        {
            _pendingCount++;
        }

        void WebBrowser2_NavigateComplete2(object sender, ref object url)
        {
            if (_baseObject != null && _baseObject == sender)
            {
                _baseObject = null;
                _complete = true;
            }
        }

        void WebBrowser2_DocumentCompleteDecrement()
        {
            // Never drops below zero, even if decrements outnumber increments.
            if (_pendingCount > 0)
                _pendingCount--;
        }

        void WebBrowser2_BeforeNavigate2(object sender, ref object url)
        {
            // The first sender of BeforeNavigate2 becomes the root object that NavigateComplete2
            // matches against.
            if (_baseObject == null)
            {
                _baseObject = sender;
            }
        }

        void WebBrowserClassRemove()
        {
            _pendingCount = 0;
            _navErrorCode = 0;
            SetHttpErrorCode(0);
        }

        internal bool WaitUntilLoadedImpl(double timeout, int progressBase, double progressMax)
        {
            return WaitUntilImpl(() => false,
                                    timeout,    // не слишком долго по своевременности получения ответа
                                    true,       // покажем прогресс
                                    progressBase,
                                    progressMax,
                                    true,       // Application.DoEvents
                                    true);      // throw exceptions on 
        }

        /// <summary>
        /// Подключили события
        /// </summary>
        public void AttachBrowserLoadEvents(SHDocVw.WebBrowserClass webBrowser)
        {
            AttachOrDetachBrowserLoadEvents(webBrowser, WebBrowserClassAttach);
        }

        /// <summary>
        /// Отключили события 
        /// </summary>
        public void DetachBrowserLoadEvents(SHDocVw.WebBrowserClass webBrowser)
        {
            AttachOrDetachBrowserLoadEvents(webBrowser, WebBrowserClassDetach);
        }

        private void AttachOrDetachBrowserLoadEvents(SHDocVw.WebBrowserClass webBrowser, Action<SHDocVw.WebBrowserClass> action)
        {
            // A null browser or a failed attach or detach clears the pending count and error codes
            // so no stale state survives.
            Action forceReset = WebBrowserClassRemove;
            if (webBrowser == null)
            {
                forceReset();
                return;
            }

            try
            {
                action(webBrowser);
            }
            catch (COMException)
            {
                forceReset();
            }
            catch (InvalidCastException)
            {
                forceReset();
            }
            catch (System.Reflection.TargetInvocationException)
            {
                forceReset();
            }
        }

        /// <summary>
        /// Факт для внутреннего использования: если callback должен прервать - значит прервем.
        /// </summary>
        void SetWaitAbortFlag()
        {
            _aborted = true;
        }
        #endregion

    }
}

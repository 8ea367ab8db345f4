// Stand-in for the browser control (SHDocVw.WebBrowserClass). The browser itself cannot run here, so this
// one loads file: pages and pages of a server on this machine (http://localhost), hands their HTML to the
// mshtml stand-in's DOM, loads the frames' pages, keeps the history and raises the navigation events.
// A navigation is done before Navigate (or the click that started it) returns: events come in the
// browser's order (BeforeNavigate2, DownloadBegin, NavigateError, NavigateComplete2, the frames' own,
// DownloadComplete, DocumentComplete), and Busy/ReadyState say "complete" when it returns.
// It renders nothing, runs no page script, and prints nothing. Like the browser's setup, it records its version
// (11, the mshtml stand-in's document mode) in the registry when no version is there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using mshtml;

namespace SHDocVw
{
    public class WebBrowserClass : IWebBrowser2, INavigationHost
    {
        private const int INET_E_CANNOT_CONNECT = unchecked((int)0x800C0004);
        private const int INET_E_RESOURCE_NOT_FOUND = unchecked((int)0x800C0005);
        private const int MaxFrameDepth = 8;

        private readonly HTMLWindow2Class window;
        private readonly List<Entry> history = new List<Entry>();
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private int current = -1;
        private string statusText = string.Empty;

        /// <summary>
        /// Says which browser version is installed, where the browser's own setup says it (the
        /// version of the document mode the mshtml stand-in reports), unless something already does.
        /// </summary>
        static WebBrowserClass()
        {
            try
            {
                using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\Internet Explorer"))
                {
                    if (key.GetValue("svcVersion") == null && key.GetValue("Version") == null) key.SetValue("svcVersion", "11.0");
                }
            }
            catch (Exception ex) when (ex is UnauthorizedAccessException || ex is System.Security.SecurityException || ex is IOException)
            {
            }
        }

        public WebBrowserClass()
        {
            window = new HTMLWindow2Class(this);
        }

        public event DWebBrowserEvents2_BeforeNavigate2EventHandler BeforeNavigate2;

        public event DWebBrowserEvents2_NavigateComplete2EventHandler NavigateComplete2;

        public event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;

        public event DWebBrowserEvents2_NavigateErrorEventHandler NavigateError;

        public event DWebBrowserEvents2_NewWindow3EventHandler NewWindow3;

        public event DWebBrowserEvents2_DownloadBeginEventHandler DownloadBegin;

        public event DWebBrowserEvents2_DownloadCompleteEventHandler DownloadComplete;

        public event DWebBrowserEvents2_StatusTextChangeEventHandler StatusTextChange;

        /// <summary>Raised after each page of the window: whether the history allows going back and forward.</summary>
        public event DWebBrowserEvents2_CommandStateChangeEventHandler CommandStateChange;

        /// <summary>Never raised: this browser has no window whose state could change.</summary>
        public event DWebBrowserEvents2_WindowStateChangedEventHandler WindowStateChanged;

        /// <summary>Never raised: this browser is not quit.</summary>
        public event DWebBrowserEvents2_OnQuitEventHandler OnQuit;

        public object Document => window.Document;

        /// <summary>The top-level automation object, which is also the pDisp of the top window's events.</summary>
        public object Application => this;

        public bool Busy { get; private set; }

        public tagREADYSTATE ReadyState { get; private set; }

        public string LocationURL { get; private set; } = string.Empty;

        public string LocationName { get; private set; } = string.Empty;

        /// <summary>There is no native window.</summary>
        public int HWND => 0;

        public int Width { get; set; }

        public int Height { get; set; }

        public bool FullScreen { get; set; }

        public bool TheaterMode { get; set; }

        public bool Resizable { get; set; }

        public string StatusText
        {
            get => statusText;
            set
            {
                statusText = value;
                StatusTextChange?.Invoke(value);
            }
        }

        public void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
        {
            var target = TargetFrameName as string;
            var post = PostData as byte[];
            var headers = Headers as string;
            if (!string.IsNullOrEmpty(target))
            {
                window.Navigate(Normalize(URL), target, post, headers);
                return;
            }
            NavigateTop(new Entry(Normalize(URL), post, headers), true, Flags is int f ? f : 0);
        }

        public void Navigate(string URL)
        {
            object missing = null;
            Navigate(URL, ref missing, ref missing, ref missing, ref missing);
        }

        public void GoBack() => Travel(-1);

        public void GoForward() => Travel(1);

        public void Refresh()
        {
            if (current >= 0) NavigateTop(history[current], false, 0);
        }

        /// <summary>Nothing is ever in flight when a caller gets control back.</summary>
        public void Stop()
        {
        }

        /// <summary>Save As with a file name (in pvaIn) saves the page's HTML there. Printing has nothing to print.</summary>
        public void ExecWB(OLECMDID cmdID, OLECMDEXECOPT cmdexecopt, ref object pvaIn, ref object pvaOut)
        {
            if (cmdID == OLECMDID.OLECMDID_SAVEAS && pvaIn is string file && window.Document != null)
            {
                ((IPersistFile)window.Document).Save(file, false);
            }
        }

        public void ExecWB(OLECMDID cmdID, OLECMDEXECOPT cmdexecopt, object pvaIn, object pvaOut) => ExecWB(cmdID, cmdexecopt, ref pvaIn, ref pvaOut);

        public void ExecWB(OLECMDID cmdID, OLECMDEXECOPT cmdexecopt) => ExecWB(cmdID, cmdexecopt, null, null);

        /// <summary>The browser's property bag: what is put under a name is got back under it.</summary>
        public void PutProperty(string Property, object vtValue) => properties[Property] = vtValue;

        public object GetProperty(string Property) => properties.TryGetValue(Property, out var value) ? value : null;

        /// <summary>No frame around the content: the sizes stay as they are.</summary>
        public void ClientToWindow(ref int pcx, ref int pcy)
        {
        }

        /// <summary>There are no browser bars to show.</summary>
        public void ShowBrowserBar(ref object pvaClsid, ref object pvarShow, ref object pvarSize)
        {
        }

        void INavigationHost.Navigate(HTMLWindow2Class target, string url, byte[] postData, string headers)
        {
            if (target == window) NavigateTop(new Entry(url, postData, headers), true, 0);
            else LoadFrame(target, new Entry(url, postData, headers), 1);
        }

        void INavigationHost.NavigateNewWindow(HTMLWindow2Class opener, string url, byte[] postData, string headers)
        {
            object ppDisp = null;
            var cancel = false;
            NewWindow3?.Invoke(ref ppDisp, ref cancel, 0, opener.Document?.url ?? string.Empty, url);
            if (cancel) return;
            // Without a window of its own, the page opens in this one.
            var browser = ppDisp as WebBrowserClass ?? this;
            browser.NavigateTop(new Entry(url, postData, headers), true, 0);
        }

        private void Travel(int step)
        {
            var index = current + step;
            if (index < 0 || index >= history.Count)
            {
                throw new COMException("There is no page to go to in the history.", unchecked((int)0x80004005));
            }
            current = index;
            NavigateTop(history[index], false, 0);
        }

        private void NavigateTop(Entry entry, bool addToHistory, int flags)
        {
            if (entry.Url.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase)) return;
            if (!RaiseBeforeNavigate2(this, entry, flags, string.Empty)) return;

            Busy = true;
            ReadyState = tagREADYSTATE.READYSTATE_LOADING;
            DownloadBegin?.Invoke();
            try
            {
                if (!Fetch(this, entry, string.Empty, out var html, out var finalUrl)) return;

                window.Document = new HTMLDocumentClass(window, finalUrl, html);
                LocationURL = finalUrl;
                LocationName = string.IsNullOrEmpty(window.Document.title) ? finalUrl : window.Document.title;
                if (addToHistory)
                {
                    history.RemoveRange(current + 1, history.Count - current - 1);
                    history.Add(entry);
                    current = history.Count - 1;
                }
                ReadyState = tagREADYSTATE.READYSTATE_INTERACTIVE;
                CommandStateChange?.Invoke((int)CommandStateChangeConstants.CSC_NAVIGATEBACK, current > 0);
                CommandStateChange?.Invoke((int)CommandStateChangeConstants.CSC_NAVIGATEFORWARD, current < history.Count - 1);
                RaiseNavigateComplete2(this, finalUrl);
                LoadFrames(window, 1);
            }
            finally
            {
                DownloadComplete?.Invoke();
                ReadyState = tagREADYSTATE.READYSTATE_COMPLETE;
                Busy = false;
            }
            var url = (object)LocationURL;
            DocumentComplete?.Invoke(this, ref url);
        }

        private void LoadFrames(HTMLWindow2Class parent, int depth)
        {
            foreach (var frame in parent.Document.FrameElements.ToList())
            {
                var src = frame.getAttribute("src") as string;
                var url = string.IsNullOrEmpty(src) ? "about:blank" : parent.Document.Resolve(src) ?? "about:blank";
                LoadFrame(new HTMLWindow2Class(this, parent, frame), new Entry(url, null, null), depth);
            }
        }

        /// <summary>Loads a page into a frame's window; the frame's window is the pDisp of its events.</summary>
        private void LoadFrame(HTMLWindow2Class frameWindow, Entry entry, int depth)
        {
            var name = frameWindow.FrameElement?.name ?? string.Empty;
            if (depth > MaxFrameDepth || !RaiseBeforeNavigate2(frameWindow, entry, 0, name))
            {
                frameWindow.Document = frameWindow.Document ?? new HTMLDocumentClass(frameWindow, "about:blank", string.Empty);
                return;
            }
            Fetch(frameWindow, entry, name, out var html, out var finalUrl);
            frameWindow.Document = new HTMLDocumentClass(frameWindow, finalUrl, html ?? string.Empty);
            RaiseNavigateComplete2(frameWindow, finalUrl);
            LoadFrames(frameWindow, depth + 1);
            var done = (object)finalUrl;
            DocumentComplete?.Invoke(frameWindow, ref done);
        }

        private bool RaiseBeforeNavigate2(object pDisp, Entry entry, int flags, string frame)
        {
            object url = entry.Url, flagsArg = flags, frameArg = frame, post = entry.PostData, headers = entry.Headers ?? string.Empty;
            var cancel = false;
            BeforeNavigate2?.Invoke(pDisp, ref url, ref flagsArg, ref frameArg, ref post, ref headers, ref cancel);
            return !cancel;
        }

        private void RaiseNavigateComplete2(object pDisp, string url)
        {
            var urlArg = (object)url;
            NavigateComplete2?.Invoke(pDisp, ref urlArg);
        }

        /// <summary>
        /// Gets the page. A failure (or an HTTP error status) raises NavigateError; unless a handler
        /// cancels, the navigation goes on, with the server's error page or an empty one. False when cancelled.
        /// </summary>
        private bool Fetch(object pDisp, Entry entry, string frame, out string html, out string finalUrl)
        {
            finalUrl = entry.Url;
            html = string.Empty;
            int status;
            try
            {
                status = Load(entry, ref finalUrl, out html);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is WebException || ex is UriFormatException || ex is NotSupportedException)
            {
                status = ex is WebException we && we.Status == WebExceptionStatus.ConnectFailure ? INET_E_CANNOT_CONNECT : INET_E_RESOURCE_NOT_FOUND;
            }
            if (status >= 200 && status < 400) return true;

            object url = entry.Url, frameArg = frame, statusArg = status;
            var cancel = false;
            NavigateError?.Invoke(pDisp, ref url, ref frameArg, ref statusArg, ref cancel);
            return !cancel;
        }

        /// <summary>Reads a file: page, or asks the server on this machine; returns the HTTP status (200 for a file).</summary>
        private static int Load(Entry entry, ref string finalUrl, out string html)
        {
            html = string.Empty;
            if (entry.Url.Equals("about:blank", StringComparison.OrdinalIgnoreCase)) return 200;
            var uri = new Uri(entry.Url);
            if (uri.IsFile)
            {
                html = File.ReadAllText(uri.LocalPath);
                return 200;
            }
            if ((uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) || !uri.IsLoopback)
            {
                throw new NotSupportedException("Only file: pages and pages of this machine's own server are loaded here: " + uri);
            }

            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.Proxy = null;
            foreach (var line in (entry.Headers ?? string.Empty).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                var colon = line.IndexOf(':');
                if (colon <= 0) continue;
                var name = line.Substring(0, colon).Trim();
                var value = line.Substring(colon + 1).Trim();
                if (name.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) request.ContentType = value;
                else if (name.Equals("Referer", StringComparison.OrdinalIgnoreCase)) request.Referer = value;
                else request.Headers[name] = value;
            }
            if (entry.PostData != null)
            {
                request.Method = "POST";
                request.ContentType = request.ContentType ?? "application/x-www-form-urlencoded";
                request.ContentLength = entry.PostData.Length;
                using (var body = request.GetRequestStream()) body.Write(entry.PostData, 0, entry.PostData.Length);
            }

            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse errorResponse)
            {
                response = errorResponse;
            }
            using (response)
            {
                finalUrl = response.ResponseUri.AbsoluteUri;
                Encoding encoding;
                try
                {
                    encoding = string.IsNullOrEmpty(response.CharacterSet) ? Encoding.UTF8 : Encoding.GetEncoding(response.CharacterSet);
                }
                catch (ArgumentException)
                {
                    encoding = Encoding.UTF8;
                }
                using (var reader = new StreamReader(response.GetResponseStream(), encoding, true))
                {
                    html = reader.ReadToEnd();
                }
                return (int)response.StatusCode;
            }
        }

        /// <summary>What the address bar makes of what is typed: a full address, a path to a file, or a host name.</summary>
        private static string Normalize(string url)
        {
            url = (url ?? string.Empty).Trim();
            if (url.Length == 0) return "about:blank";
            if (Path.IsPathRooted(url) && File.Exists(url)) return new Uri(Path.GetFullPath(url)).AbsoluteUri;
            if (Uri.TryCreate(url, UriKind.Absolute, out var uri)) return uri.IsFile ? uri.AbsoluteUri : url;
            return "http://" + url;
        }

        private sealed class Entry
        {
            internal readonly string Url;
            internal readonly byte[] PostData;
            internal readonly string Headers;

            internal Entry(string url, byte[] postData, string headers)
            {
                Url = url;
                PostData = postData;
                Headers = headers;
            }
        }
    }
}

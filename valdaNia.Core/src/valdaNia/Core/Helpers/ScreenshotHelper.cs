/*
 * Captures images from the hosted browser: the page (visible area or full document), a single
 * image or element, or the browser window as it appears on screen. SaveBrowserPageImage is the
 * core. It hides the body border and scrollbar, optionally enlarges the player to the document's
 * scroll size under LockWindowUpdate, and draws with the method chosen by the player's
 * ScreenshotMethod. A finally block then restores the page and the size. Temp-file helpers wrap it
 * with a random PNG path in the temp folder, and OpenScreenshotInEditor shows that file in Paint
 * and deletes it once the editor exits.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Helpers.ComInterop;
using valdaNia.Core.Logic;
using SHDocVw;
using valdaNia.Core.WinApi.Declarations;
using valdaNia.Core.WinAPI.Structs;

namespace valdaNia.Core.Helpers
{
    public class ScreenshotHelper
    {
        /// <summary>
        /// Saves specified <paramref name="webBrowser"/> current document to specified file using specified image parameters.
        /// </summary>
        /// <param name="webBrowser">The web browser in which document to take screen shot from is opened.</param>
        /// <param name="fileName">The name of the file to save image to.</param>
        /// <param name="imageFormat">Format of the screen shot image.</param>
        /// <param name="saveCompletePage">Indicates whether whole page should be captured or only currently visible area.</param>
        public static void SaveBrowserPageImage(WebBrowserClass webBrowser, string fileName, PixelFormat pixelFormat, ImageFormat imageFormat, ref bool saveCompletePage)
        {
            // A page that is not an HTML document produces no file at all; callers going through
            // GetScreenshotFilename then fail on their File.Exists check.
            var document = webBrowser.Document as mshtml.IHTMLDocument2;
            if (document == null)
                return;

            MacroPlayer player = MacroManager.Instance.Player;

            string savedBodyScroll = null;
            string savedBodyBorder = null;
            bool changedBodySize = false;
            mshtml.IHTMLBodyElement bodyNotSafe = null;

            // Screen copying can only grab what is on screen, so full-page capture is turned off
            // here. The parameter is passed by ref, so the caller sees the change.
            if (player.ScreenshotMethod == ScreenshotMethod.Gdi)
            {
                saveCompletePage = false;
            }

            // Border and scrollbar are hidden so they do not appear in the image, and the old
            // values are kept for the finally block. bodyNotSafe stays null when the body is not a
            // body element, which skips the restore.
            if (document.body != null && document.body is mshtml.IHTMLBodyElement)
            {
                bodyNotSafe = ((mshtml.IHTMLBodyElement)document.body);

                savedBodyBorder = document.body.style.borderStyle;
                document.body.style.borderStyle = @"hidden";
                    
                savedBodyScroll = bodyNotSafe.scroll;
                bodyNotSafe.scroll = @"no";
            }

            try
            {
                Rectangle rectangle;
                if (saveCompletePage)
                {
                    rectangle = new Rectangle(new Point(0, 0), getDocumentSize(document));
                    // Only a document taller than the browser triggers a resize; width alone does
                    // not. Example: a 1200x3000 document in a 1000x700 browser resizes the player
                    // to 1200x3000, while a 1200x500 document is captured at the current size.
                    changedBodySize = rectangle.Height > webBrowser.Height;
                    Logger.WriteDebug(@"Saving browser image; Saving complete page; To: ""{0}""; Original size: {1}x{2}; Proper size: {3}x{4};", fileName, webBrowser.Width, webBrowser.Height, rectangle.Width, rectangle.Height);

                    if (changedBodySize)
                    {
                        // Window redraw is frozen while the player grows. It is released only in
                        // the finally block, together with the size reset.
                        User32Dll.LockWindowUpdate(MacroManager.Instance.WebBrowserHwnd);

                        player.Resize(rectangle.Size);

                        //resize browser window
                        if (document.body != null)
                        {
                            var el = (mshtml.IHTMLElement2)document.body;
                            Logger.WriteDebug(@"Saving browser image; Saving complete page; And resized to: ""{0}"" x ""{1}"". Actual size scroll: {2}x{3}", webBrowser.Width, webBrowser.Height, el.scrollWidth, el.scrollHeight);
                        }
                    }

                    // After any resize, the captured area is the client area of the browser's
                    // server window, which now follows the enlarged size.
                    rectangle = GetVisbleRectangle();
                }
                else
                {
                    rectangle = GetVisbleRectangle();
                    Logger.WriteDebug(@"Saving browser image; Saving visible area; To: ""{0}""; Original size: {1}x{2}; Proper size: {3}x{4};", fileName, webBrowser.Width, webBrowser.Height, rectangle.Width, rectangle.Height);
                }

                // Starts as S_FALSE, a success code, so ThrowExceptionForHR below does not throw
                // for the screen-copy method or when the body cannot render itself. Only failure
                // HRESULTs from OleDraw or DrawToDC raise an exception.
                var hr = HRESULT.S_FALSE;
                using (var bitmap = new Bitmap(rectangle.Width, rectangle.Height, pixelFormat))
                {
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        switch (player.ScreenshotMethod)
                        {
                            case ScreenshotMethod.Default:
                                // The device context must be released before the Graphics object
                                // is used again or disposed.
                                var hdc = g.GetHdc();
                                hr = (HRESULT)Ole32Dll.OleDraw(document, 
                                                               (uint)System.Runtime.InteropServices.ComTypes.DVASPECT.DVASPECT_CONTENT, 
                                                               hdc, 
                                                               ref rectangle);
                                g.ReleaseHdc(hdc);
                                break;
                            case ScreenshotMethod.Gdi:
                                // The capture rectangle is in client coordinates of the server
                                // window, so its origin is converted to screen coordinates.
                                // Whatever covers that region on screen is copied too.
                                var point = new POINT {x = rectangle.Left, y = rectangle.Top};
                                var ieServerHwnd = IEUtils.GetIEServerHwnd(MacroManager.Instance.WebBrowserHwnd, IsIEHost);
                                User32Dll.ClientToScreen(ieServerHwnd, ref point);
                                g.CopyFromScreen(point.x, point.y, 0, 0, rectangle.Size, CopyPixelOperation.SourceCopy);
                                break;
                            case ScreenshotMethod.Java:
                                var jdc = g.GetHdc();
                                // When the body does not expose the render interface, hr stays
                                // S_FALSE and a blank bitmap is saved.
                                var render = document.body as IHTMLElementRender;
                                if (render != null)
                                    hr = (HRESULT)render.DrawToDC(jdc);
                                g.ReleaseHdc(jdc);
                                break;
                        }

                        Marshal.ThrowExceptionForHR((int)hr);
                    }

                    string outDir = Path.GetDirectoryName(fileName);

                    // Creates any missing folders and leaves an existing folder as it is.
                    Directory.CreateDirectory(outDir);

                    bitmap.Save(fileName, imageFormat);
                }
            }
            finally
            {
                // Runs even when drawing or saving failed, so the live page gets its border and
                // scrolling back.
                if (document.body != null && bodyNotSafe != null)
                {
                    document.body.style.borderStyle = savedBodyBorder;
                    bodyNotSafe.scroll = savedBodyScroll;
                }

                if (changedBodySize)
                {
                    // Size.Empty is passed to the player to undo the earlier resize.
                    player.Resize(Size.Empty);
                    User32Dll.LockWindowUpdate(IntPtr.Zero);
                }
            }
        }

        /// <summary>
        /// Draws an image element into a bitmap of its width and height, in the default 32-bit ARGB
        /// format. A zero width or height makes the Bitmap constructor throw.
        /// </summary>
        public static void SaveImage(mshtml.IHTMLImgElement image, string fileName)
        {
            var hr = HRESULT.S_FALSE;
            int width = image.width;
            
            using (var output = new Bitmap(width, image.height))
            {
                using (Graphics g = Graphics.FromImage(output))
                {
                    IntPtr hdc = g.GetHdc();
                    var render = (IHTMLElementRender)image;
                    hr = (HRESULT)render.DrawToDC(hdc);
                    // This overload releases the device context obtained above.
                    g.ReleaseHdc();

                    Marshal.ThrowExceptionForHR((int)hr);
                }

                string outDir = Path.GetDirectoryName(fileName);
                // A bare file name without a folder returns here, and nothing is saved.
                if (String.IsNullOrEmpty(outDir))
                    return;

                Directory.CreateDirectory(outDir);

                output.Save(fileName);
            }
        }

        /// <summary>
        /// Takes a screenshot of the current browser document and opens it in an image editor.
        /// </summary>
        public static void OpenScreenshotInEditor()
        {
            // Full-page capture is requested only when the browser is the program's own control;
            // in the plugin hosts only the visible area is taken.
            bool saveCompletePage = !IsIEHost;
            var screenshotPath = GetScreenshotFilename(MacroManager.Instance.WebBrowser, ref saveCompletePage);
            if (!File.Exists(screenshotPath))
                throw new FileNotFoundException("Screenshot file not found");

            try
            {
                var process = new Process();
                process.StartInfo.FileName = "mspaint.exe";
                process.StartInfo.Arguments = "\"" + screenshotPath + "\"";
                process.Start();
                // Blocks through the wait helper until the editor process exits, because the
                // screenshot must stay on disk until then.
                MacroManager.Instance.WaitHelper.WaitUntil(() => process.HasExited, -1, false);
                process.Close();
            }
            finally 
            {
                // The temporary file is deleted whether the editor ran normally or failed to
                // start.
                File.Delete(screenshotPath);
            }

        }

        /// <summary>
        /// Saves current browser document to a png file.
        /// </summary>
        public static string GetTempBrowserScreenshot(bool saveCompletePage)
        {
            // Unlike OpenScreenshotInEditor, this method does not delete the temp file; the
            // returned path is left to the caller.
            var fullPath = GetScreenshotFilename(MacroManager.Instance.WebBrowser, ref saveCompletePage);

            if (!File.Exists(fullPath))
                throw new FileNotFoundException("Screenshot file not found");

            return fullPath;
        }

        /// <summary>
        /// True in the browser plugin hosts, where the page sits in an Internet Explorer window
        /// rather than in the program's own browser control.
        /// </summary>
        private static bool IsIEHost => MacroManager.HostAppType == HostAppType.IEPluginOld || MacroManager.HostAppType == HostAppType.IEPluginNew;

        /// <summary>
        /// The whole desktop (all screens), for SET !WINX..!WINH SYSTEM.
        /// </summary>
        public static Rectangle GetScreenRectangle()
        {
            // The virtual screen spans every monitor, and its origin can be negative when a
            // monitor sits left of or above the primary one.
            return SystemInformation.VirtualScreen;
        }

        /// <summary>
        /// Saves the browser window as it is on the screen, frame included.
        /// </summary>
        public static void SaveBrowserWindowImage(string fileName, PixelFormat pixelFormat, ImageFormat imageFormat)
        {
            // GetWindowRect gives the outer window bounds in screen coordinates, so the frame is
            // captured, along with any window overlapping it.
            if (!User32Dll.GetWindowRect(MacroManager.Instance.WebBrowserHwnd, out RECT rect))
                throw new InvalidOperationException();
            var rectangle = rect.GetRectangle();
            using (var bitmap = new Bitmap(rectangle.Width, rectangle.Height, pixelFormat))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.CopyFromScreen(rectangle.Location, Point.Empty, rectangle.Size, CopyPixelOperation.SourceCopy);
                Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                bitmap.Save(fileName, imageFormat);
            }
        }

        /// <summary>
        /// Saves one element of the page as a PNG image, drawn by the element itself (the TAG
        /// command's element screenshot).
        /// </summary>
        public static void SaveElementImage(mshtml.IHTMLElement2 element, string fileName)
        {
            // The bounding rectangle sets the bitmap size, so an element with zero width or height
            // makes the Bitmap constructor throw.
            var bounds = element.getBoundingClientRect();
            using (var output = new Bitmap(bounds.right - bounds.left, bounds.bottom - bounds.top))
            {
                using (Graphics g = Graphics.FromImage(output))
                {
                    IntPtr hdc = g.GetHdc();
                    // A failure HRESULT is thrown only after the device context has been released.
                    int hr = ((IHTMLElementRender)element).DrawToDC(hdc);
                    g.ReleaseHdc(hdc);
                    Marshal.ThrowExceptionForHR(hr);
                }
                Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                output.Save(fileName, ImageFormat.Png);
            }
        }

        public static Rectangle GetVisbleRectangle()
        {
            var res = getVisbleRectangle(MacroManager.Instance.WebBrowser, MacroManager.Instance.WebBrowserHwnd);
            return res;
        }

        /// <summary>
        /// Always writes a 24-bit PNG to a new temp path. The path is returned even though the file
        /// exists only if the document was an HTML document.
        /// </summary>
        public static string GetScreenshotFilename(WebBrowserClass webBrowser, ref bool saveCompletePage)
        {
            string tempPath = GetTempFileName();
            const int pixelFormat = (int) PixelFormat.Format24bppRgb;
            ImageFormat imageFormat = ImageFormat.Png;
            SaveBrowserPageImage(webBrowser, tempPath, (PixelFormat)pixelFormat, imageFormat, ref saveCompletePage);
            return tempPath;
        }

        internal static string GetTempFileName()
        {
            // Example: a random name "abcd1234.xyz" becomes "valdaNiaScreenshotabcd1234.png",
            // since ChangeExtension replaces the random extension.
            string tempPath = Path.ChangeExtension("valdaNiaScreenshot" + Path.GetRandomFileName(), ".png");
            string path = Path.GetTempPath();
            tempPath = Path.Combine(path, tempPath);

            return tempPath;
        }

        /// <summary>
        /// Either the root element or the body can carry the larger scroll extent, so each
        /// dimension takes the maximum of both. Example: root 1000x800 and body 980x2400 give
        /// 1000x2400. Throws when the document has no root element.
        /// </summary>
        private static Size getDocumentSize(mshtml.IHTMLDocument2 document)
        {
            var htmlDocument = (mshtml.IHTMLDocument3)document;
            var root = htmlDocument.documentElement as mshtml.IHTMLElement2;
            if (root == null)
                throw new InvalidOperationException("HTML root element not found");

            var imageRectangle = new Size(root.scrollWidth, root.scrollHeight);

            if (document.body != null)
            {
                var el = (mshtml.IHTMLElement2)document.body;
                imageRectangle.Width = Math.Max(imageRectangle.Width, el.scrollWidth);
                imageRectangle.Height = Math.Max(imageRectangle.Height, el.scrollHeight);
            }
            
            return imageRectangle;
        }

        /// <summary>
        /// Uses the embedded server child window when one is found, and otherwise the given window
        /// handle. GetClientRect reports left and top as zero, so the rectangle always starts at
        /// the origin.
        /// </summary>
        private static Rectangle getVisbleRectangle(WebBrowserClass webBrowser, IntPtr hwnd)
        {
            var hwndServer = hwnd;
            IntPtr ieServerHwnd = IEUtils.GetIEServerHwnd(MacroManager.Instance.WebBrowserHwnd, IsIEHost);
            if (ieServerHwnd != IntPtr.Zero) hwndServer = ieServerHwnd;
            var rect = new RECT();
            if (!User32Dll.GetClientRect(hwndServer, out rect))
            {
                throw new InvalidOperationException();
            }
            var rectangle = new Rectangle(rect.Left, rect.Top, rect.Right - rect.Left, rect.Bottom - rect.Top);
            return rectangle;
        }
    }
}

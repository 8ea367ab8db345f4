/*
 * Saves the hosted browser's page, its whole window, or one element as an image file.
 * SaveBrowserScreenshot is the central path. It either hands the job to the sidebar through a
 * browser property, or draws into a bitmap with the strategy chosen by the execution context's
 * capture mode. CaptureScreenshotFile and SaveElementScreenshot reuse it through a temporary PNG,
 * which the element path crops and then deletes. During a capture the body's border style and
 * scroll value are replaced, and an enlarged full-page capture locks window updates; the finally
 * block undoes both.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using valdaNia.Core.Helpers.ComInterop;
using valdaNia.Core.WinAPI.Structs;
using mshtml;
using SHDocVw;

internal sealed class BrowserScreenshots
{
    public static void SaveBrowserScreenshot(WebBrowserClass browser, string fileName, PixelFormat pixelFormat, ImageFormat imageFormat, ref bool fullPage)
    {
        // The sidebar product captures through its own browser property call, so none of the
        // rendering below runs, and full-page is requested as false there.
        if (MacroHost.GetProductKind() == BrowserKind.valdaNiaSidebar)
        {
            SaveSidebarScreenshot(browser, fileName, false);
            return;
        }
        IHTMLDocument2 document = BrowserDocuments.GetBrowserDocument(browser);
        if (document == null)
        {
            return;
        }
        ExecutionContext context = MacroHost.GetInstance().GetAutomationHost();
        string borderStyle = null;
        string scroll = null;
        bool resized = false;
        IHTMLBodyElement body = null;
        // Screen copying can only show what is visible, so GDI mode turns full-page off; because
        // fullPage is passed by reference, the caller sees this change.
        if (context.GetCaptureMode() == CaptureMode.Gdi)
        {
            fullPage = false;
        }
        body = document.body as IHTMLBodyElement;
        // The original values are kept so the finally block can put them back after the capture.
        if (body != null)
        {
            borderStyle = document.body.style.borderStyle;
            document.body.style.borderStyle = StringTable.Get(-1313119517);
            scroll = body.scroll;
            body.scroll = StringTable.Get(-1313123590);
        }
        try
        {
            Rectangle bounds;
            if (fullPage)
            {
                bounds = new Rectangle(new Point(0, 0), GetDocumentSize(document, true));
                // Example: a 1024x3000 document in an 800x600 control sets resized. Only then are
                // updates locked and the size handed to the context; the bounds are then read
                // again from the render window's client rectangle.
                resized = bounds.Height > browser.Height || bounds.Width > browser.Width;
                if (resized)
                {
                    NativeMethods.LockWindowUpdate(MacroHost.GetInstance().GetBrowserHandle());
                    context.SetCaptureSize(bounds.Size);
                }
                bounds = GetCaptureBounds(browser, MacroHost.GetInstance().GetBrowserHandle());
            }
            else
            {
                bounds = GetCaptureBounds(browser, MacroHost.GetInstance().GetBrowserHandle());
            }
            // S_FALSE is a success code for ThrowExceptionForHR, so a capture mode matching no
            // case saves the blank bitmap without an error.
            HResult result = HResult.S_FALSE;
            using (Bitmap bitmap = new Bitmap(bounds.Width, bounds.Height, pixelFormat))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    switch (context.GetCaptureMode())
                    {
                        case CaptureMode.Default:
                            result = RenderDocument(document, bounds, graphics);
                            break;
                        case CaptureMode.Gdi:
                            result = CopyFromScreen(bounds, graphics);
                            break;
                        case CaptureMode.Java:
                            result = DrawBody(document, graphics);
                            break;
                    }
                    // A failure HRESULT from any strategy, including exceptions that
                    // CopyFromScreen turned into HRESULTs, is thrown here before any file is
                    // written.
                    Marshal.ThrowExceptionForHR((int)result);
                    string directory = Path.GetDirectoryName(fileName);
                    Directory.CreateDirectory(directory);
                    bitmap.Save(fileName, imageFormat);
                }
            }
        }
        finally
        {
            // The styles are restored only if the body still exists; a resize is undone by
            // clearing the capture size, then releasing the update lock.
            if (document.body != null && body != null)
            {
                document.body.style.borderStyle = borderStyle;
                body.scroll = scroll;
            }
            if (resized)
            {
                context.SetCaptureSize(Size.Empty);
                NativeMethods.LockWindowUpdate(IntPtr.Zero);
            }
        }
    }

    /// <summary>
    /// Captures a whole window with PrintWindow instead of the document. The browser product uses
    /// the top-level ancestor of the tab's browser control, and other products use the browser
    /// handle. The size comes from the window rectangle, for example Left 100 and Right 900 give a
    /// width of 800.
    /// </summary>
    public static void SaveWindowScreenshot(string fileName, PixelFormat pixelFormat, ImageFormat imageFormat)
    {
        IntPtr handle;
        if (MacroHost.GetProductKind() == BrowserKind.valdaNiaBrowser)
        {
            Control control = MacroHost.GetInstance().GetTabManager().GetBrowserControl();
            while (control.Parent != null)
            {
                control = control.Parent;
            }
            handle = control.Handle;
        }
        else
        {
            handle = MacroHost.GetInstance().GetBrowserHandle();
        }
        RECT windowRectangle;
        NativeMethods.GetWindowRect(handle, out windowRectangle);
        Size size = new Size(windowRectangle.Right - windowRectangle.Left, windowRectangle.Bottom - windowRectangle.Top);
        using (Bitmap bitmap = new Bitmap(size.Width, size.Height, pixelFormat))
        {
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                IntPtr hdc = graphics.GetHdc();
                try
                {
                    NativeMethods.PrintWindow(handle, hdc, 0u);
                }
                finally
                {
                    graphics.ReleaseHdc(hdc);
                }
                string directory = Path.GetDirectoryName(fileName);
                Directory.CreateDirectory(directory);
                bitmap.Save(fileName, imageFormat);
            }
        }
    }

    /// <summary>
    /// Returns the path of a temporary PNG, which the caller must delete. fullPage is a local copy
    /// here, so a change made during capture is not seen; a missing file is reported as
    /// FileNotFoundException.
    /// </summary>
    public static string CaptureScreenshotFile(bool fullPage)
    {
        string fileName = CaptureToTempFile(MacroHost.GetInstance().GetBrowser(), ref fullPage);
        if (!File.Exists(fileName))
        {
            throw new FileNotFoundException(StringTable.Get(-1313119498));
        }
        return fileName;
    }

    internal static Rectangle GetBrowserWindowBounds()
    {
        Rectangle bounds = GetCaptureBounds(MacroHost.GetInstance().GetBrowser(), MacroHost.GetInstance().GetBrowserHandle());
        return bounds;
    }

    /// <summary>
    /// Crops one element out of a visible-area capture taken after the element's doScroll call. The
    /// crop uses the element's viewport position with its client width and height. The temporary
    /// file is deleted whether or not the crop succeeds.
    /// </summary>
    internal static void SaveElementScreenshot(IHTMLElement2 element, string fileName)
    {
        element.doScroll(Missing.Value);
        string screenshotFile = CaptureScreenshotFile(false);
        try
        {
            IHTMLRect elementRectangle = element.getBoundingClientRect();
            Rectangle area = new Rectangle(elementRectangle.left, elementRectangle.top, element.clientWidth, element.clientHeight);
            using (Bitmap screenshot = new Bitmap(screenshotFile))
            {
                using (Bitmap elementImage = screenshot.Clone(area, screenshot.PixelFormat))
                {
                    string directory = Path.GetDirectoryName(fileName);
                    // A bare file name is saved to the current directory without creating any
                    // folder.
                    if (!string.IsNullOrEmpty(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }
                    elementImage.Save(fileName);
                }
            }
        }
        finally
        {
            File.Delete(screenshotFile);
        }
    }

    /// <summary>
    /// The browser does the capture when the formatted command, holding the target path, mode and
    /// full-page flag, is written to a property. If the native string names a folder, the file
    /// lands there and is then moved to fileName. An existing file is removed first, because
    /// File.Move does not overwrite. A failed move, or a file that never appeared, becomes
    /// FileNotFoundException.
    /// </summary>
    private static void SaveSidebarScreenshot(WebBrowserClass browser, string fileName, bool fullPage)
    {
        ExecutionContext context = MacroHost.GetInstance().GetAutomationHost();
        string targetFile = fileName;
        string folder = BrowserDocuments.ReadNativeString();
        string name = Path.GetFileName(fileName);
        if (!string.IsNullOrEmpty(folder))
        {
            if (!string.IsNullOrEmpty(name))
            {
                targetFile = Path.Combine(folder, name);
            }
        }
        browser.PutProperty(StringTable.Get(-1313119276), string.Format(StringTable.Get(-1313119663), targetFile, context.GetCaptureMode(), fullPage));
        if (targetFile != fileName)
        {
            try
            {
                if (File.Exists(fileName) && File.Exists(targetFile))
                {
                    File.Delete(fileName);
                }
                File.Move(targetFile, fileName);
            }
            catch (Exception exception)
            {
                throw new FileNotFoundException(StringTable.Get(-1313119498), exception);
            }
        }
        else if (!File.Exists(fileName))
        {
            throw new FileNotFoundException(StringTable.Get(-1313119498));
        }
    }

    private static string CreateTempFileName()
    {
        // ChangeExtension replaces the extension that Path.GetRandomFileName adds to its random
        // name.
        string fileName = Path.ChangeExtension(StringTable.Get(-1313119690) + Path.GetRandomFileName(), StringTable.Get(-1313119732));
        fileName = Path.Combine(Path.GetTempPath(), fileName);
        return fileName;
    }

    private static string CaptureToTempFile(WebBrowserClass browser, ref bool fullPage)
    {
        string fileName = CreateTempFileName();
        SaveBrowserScreenshot(browser, fileName, PixelFormat.Format24bppRgb, ImageFormat.Png, ref fullPage);
        return fileName;
    }

    private static HResult RenderDocument(IHTMLDocument2 document, Rectangle bounds, Graphics graphics)
    {
        // The renderer's return code is passed back unchanged as an HResult.
        IntPtr hdc = graphics.GetHdc();
        HResult result = (HResult)DocumentRenderer.Render(document, 1u, hdc, ref bounds);
        graphics.ReleaseHdc(hdc);
        return result;
    }

    /// <summary>
    /// Copies screen pixels, so anything covering the browser shows up in the image. The bounds
    /// origin is converted from the render window's client coordinates to screen coordinates, and
    /// exceptions become HRESULTs for the caller to throw.
    /// </summary>
    private static HResult CopyFromScreen(Rectangle bounds, Graphics graphics)
    {
        HResult result = HResult.S_OK;
        try
        {
            POINT origin = new POINT();
            origin.x = bounds.Left;
            origin.y = bounds.Top;
            bool isPlugin = MacroHost.GetProductKind() == BrowserKind.IEPluginNew
                || MacroHost.GetProductKind() == BrowserKind.IEPluginOld
                || MacroHost.GetProductKind() == BrowserKind.valdaNiaSidebar;
            IntPtr renderHandle = BrowserDocuments.FindRenderHandle(MacroHost.GetInstance().GetBrowserHandle(), isPlugin, true);
            NativeMethods.ClientToScreen(renderHandle, ref origin);
            graphics.CopyFromScreen(origin.x, origin.y, 0, 0, bounds.Size, CopyPixelOperation.SourceCopy);
        }
        catch (Exception exception)
        {
            result = (HResult)Marshal.GetHRForException(exception);
        }
        return result;
    }

    private static HResult DrawBody(IHTMLDocument2 document, Graphics graphics)
    {
        HResult result = HResult.S_OK;
        IntPtr hdc = graphics.GetHdc();
        // A body without IHTMLElementRender gives S_OK and leaves the bitmap blank.
        IHTMLElementRender render = document.body as IHTMLElementRender;
        if (render != null)
        {
            result = (HResult)render.DrawToDC(hdc);
        }
        graphics.ReleaseHdc(hdc);
        return result;
    }

    /// <summary>
    /// Takes the larger of the root's and body's scroll sizes, for example 1024x800 and 1000x2400
    /// give 1024x2400. Frames are measured with includeFrames false, so only one level of frames is
    /// added. A missing root element throws.
    /// </summary>
    private static Size GetDocumentSize(IHTMLDocument2 document, bool includeFrames)
    {
        IHTMLDocument3 document3 = (IHTMLDocument3)document;
        IHTMLElement2 root = document3.documentElement as IHTMLElement2;
        if (root == null)
        {
            throw new InvalidOperationException(StringTable.Get(-1313119742));
        }
        Size size = new Size(root.scrollWidth, root.scrollHeight);
        if (document.body != null)
        {
            IHTMLElement2 body = (IHTMLElement2)document.body;
            size.Width = Math.Max(size.Width, body.scrollWidth);
            size.Height = Math.Max(size.Height, body.scrollHeight);
        }
        if (includeFrames)
        {
            foreach (IHTMLFrameBase2 frame in ElementHelper.GetFrames(document, true, true, false))
            {
                Size frameSize = GetDocumentSize(BrowserDocuments.GetFrameDocument(frame), false);
                size.Width = Math.Max(size.Width, frameSize.Width);
                size.Height = Math.Max(size.Height, frameSize.Height);
            }
        }
        return size;
    }

    /// <summary>
    /// Uses the render window found under the browser handle if there is one, otherwise the given
    /// handle. Because GetClientRect reports left and top as 0, the result is the visible area's
    /// size at the origin.
    /// </summary>
    private static Rectangle GetCaptureBounds(WebBrowserClass browser, IntPtr handle)
    {
        bool isPlugin = MacroHost.GetProductKind() == BrowserKind.IEPluginNew
            || MacroHost.GetProductKind() == BrowserKind.IEPluginOld
            || MacroHost.GetProductKind() == BrowserKind.valdaNiaSidebar;
        IntPtr renderHandle = BrowserDocuments.FindRenderHandle(MacroHost.GetInstance().GetBrowserHandle(), isPlugin, true);
        if (renderHandle != IntPtr.Zero)
        {
            handle = renderHandle;
        }
        RECT clientRectangle;
        if (!NativeMethods.GetClientRect(handle, out clientRectangle))
        {
            throw new InvalidOperationException();
        }
        return new Rectangle(clientRectangle.Left, clientRectangle.Top, clientRectangle.Right - clientRectangle.Left, clientRectangle.Bottom - clientRectangle.Top);
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using mshtml;
using valdaNia.Engine.Helpers.ComInterop;
using valdaNia.Engine.Logic;
using valdaNia.Utils;
using valdaNia.Utils.ComInterop.Interfaces;
using valdaNia.Utils.Helpers;
using valdaNia.Utils.WinApi.Declarations;
using SHDocVw;
using Point=System.Drawing.Point;

namespace valdaNia.Engine.Helpers
{
  /// <summary>
  /// Utility helper class for manipulate with <see cref="IHTMLDocument2"/> instance.
  /// </summary>
  public static class HtmlDocumentHelper
  {
    private static DateTime lastProgressReset;

    /// <summary>
    /// Gets the frame with the specified id.
    /// </summary>
    public static IHTMLFrameBase2 GetFrameById(this IHTMLDocument2 document, int frameId)
    {
      var i = -1;
      // Counts every frame seen until the match, so a negative id or one past the last frame
      // returns null after walking the whole tree.
      return HtmlDocumentHelper.GetFrames(document).FirstOrDefault(frame => {
        ++i;
        return frameId == i;
      });
    }

    /// <summary>
    /// Gets the frame with the specified name.
    /// </summary>
    public static IHTMLFrameBase2 GetFrameByName(this IHTMLDocument2 document, string name)
    {
      // First case-insensitive match in depth-first order wins when names repeat.
      foreach (IHTMLFrameBase frame in HtmlDocumentHelper.GetFrames(document))
        if (frame.name.EqualsNoCase(name))
          return (IHTMLFrameBase2) frame;
      return null;
    }

    /// <summary>
    /// Gets the id of the specified frame.
    /// </summary>
    public static int GetFrameId(IWebBrowser2 webBrowser, IHTMLDocument2 document)
    {
      if (document == null)
        return -1;
      // Counts only frames under the browser's top document; the top document itself is never
      // matched and gives -1.
      var frameId = 0;
      IHTMLDocument2 rootDocument = (IHTMLDocument2) webBrowser.Document;
      foreach (IHTMLFrameBase2 frame in HtmlDocumentHelper.GetFrames(rootDocument))
      {
        if (document == IEWindowHelper.GetDocument(frame))
          return frameId;
        ++frameId;
      }
      return -1;
    }

    /// <summary>
    /// Gets the name of the specified frame.
    /// </summary>
    public static string GetFrameName(IWebBrowser2 webBrowser, IHTMLDocument2 document)
    {
      if (document == null)
        return string.Empty;
      IHTMLDocument2 rootDocument = (IHTMLDocument2)webBrowser.Document;
      foreach (IHTMLFrameBase2 frame in HtmlDocumentHelper.GetFrames(rootDocument))
      {
        if (document == IEWindowHelper.GetDocument(frame))
          return ((IHTMLFrameBase) frame).name;
      }
      return string.Empty;
    }

    /// <summary>
    /// Gets all frames for the specified <see cref="IHTMLDocument2"/> instance, including embedded frames.
    /// </summary>
    public static IEnumerable<IHTMLFrameBase2> GetFrames(
      this IHTMLDocument2 document, 
      bool waitUntilLoaded = true, 
      bool showProgress = true, 
      bool isRecursive = false)
    {
      if (document == null)
        yield break;

      // get OLE container of the document
      var container = document as IOleContainer;
      if (container == null)
        yield break;

      var macroPlayer = MacroManager.Instance.Player;

      // reset s2y cmd timer for any operation that might take a long time
      if (showProgress && MacroManager.Instance.IsPlaying())
      {
        // Only the outermost call restarts the clock; nested calls report time elapsed since it,
        // so the timer reflects the whole walk rather than one frame.
        if (!isRecursive)
          lastProgressReset = DateTime.UtcNow;
        var ts = DateTime.UtcNow - lastProgressReset;
        macroPlayer.ResetS2Ytimer(true, (int)ts.TotalMilliseconds, macroPlayer.TimeoutStep);
      }

      try
      {
        // enumerate all frames on the page
        IEnumUnknown unknownEnumerator;
        var hr = container.EnumObjects(tagOLECONTF.OLECONTF_EMBEDDINGS, out unknownEnumerator);
        // no finally clause for IOleContainer - release it asap, because
        // the following yield blocks might lead to the deadlock inside IE!
        Marshal.FinalReleaseComObject(container);
        // Checked only after the release so a failing EnumObjects still frees the container before
        // the exception is thrown.
        Marshal.ThrowExceptionForHR(hr);

        object containerObj;
        int fetched;
        // Next returns 0 only when one object was fetched; any other value ends the loop and is
        // passed to ThrowExceptionForHR, which ignores non-negative values such as the end-of-list
        // code.
        while ((hr = unknownEnumerator.Next(1, out containerObj, out fetched)) == 0)
        {
          var frame = containerObj as IHTMLFrameBase2;
          // Embeddings that are not frames, or frames with no content window, are skipped and take
          // no index.
          if (frame == null)
            continue;

          var window = IEWindowHelper.GetContentWindow(frame);
          if (window == null)
            continue;

          if (waitUntilLoaded)
            WebBrowserWaitHelper.WaitUntilFrameLoaded(frame, false);

          // Depth-first, parent before children: a frame with two children yields as 0, 1, 2 in
          // that order, which is the order GetFrameById and GetFrameId count in.
          yield return frame;

          var frameDocument = IEWindowHelper.GetDocument(frame);
          foreach (var innerFrame in GetFrames(frameDocument, waitUntilLoaded, showProgress, true))
            yield return innerFrame;
        }

        Marshal.ThrowExceptionForHR(hr);

        Marshal.FinalReleaseComObject(unknownEnumerator);
      }
      finally
      {
        // Runs when enumeration finishes, throws, or the caller disposes the enumerator early, as
        // FirstOrDefault does once it finds a match.
        macroPlayer.SetLongOperation(false);
      }
    }

    /// <summary>
    /// Gets the value of attribute for html element.
    /// </summary>
    public static string GetAttribute(IHTMLElement element, string attrName)
    {
      // For this pseudo-name the element's inline background colour is returned when non-empty.
      if (attrName.EqualsNoCase("style.backgroundColor"))
      {
          var backgroundColor = element.style.backgroundColor as string;
          if (!string.IsNullOrEmpty(backgroundColor))
              return backgroundColor;
      }
        
      // The style attribute is read as CSS text because its attribute node does not hold that text
      // as a string.
      if (attrName.EqualsNoCase("style"))
        return element.style.cssText ?? string.Empty;
      var element4 = element as IHTMLElement4;
      if (element4 == null)
        return string.Empty;
      var attr = element4.getAttributeNode(attrName);
      if (attr == null)
        return string.Empty;
      // Non-string node values, such as numbers or booleans, come back as an empty string rather
      // than converted.
      var attrValue = (attr.nodeValue is string)
                          ? (string)attr.nodeValue
                          : string.Empty;
      return attrValue;
    }

    /// <summary>
    /// Gets all existing attributeLists for html element.
    /// </summary>
    public static IEnumerable<string> GetAttributes(IHTMLElement element)
    {
      var element4 = element as IHTMLElement4;
      if (element4 == null)
        yield break;
      var node = (IHTMLDOMNode)element4;
      var attributes = (IHTMLAttributeCollection)node.attributes;

      for (var i = 0; i < attributes.length; ++i)
      {
        // The collection is indexed with the position as a string.
        object attrIndex = i.ToString();
        var attr = (IHTMLDOMAttribute)attributes.item(ref attrIndex);
        yield return attr.nodeName;
      }

      // Style is appended separately and may be listed twice if the loop already yielded it.
      var cssText = GetAttribute(element, "style");
      if (!string.IsNullOrEmpty(cssText))
        yield return "style";
    }

    /// <summary>
    /// Gets the name of the cached file for specified url.
    /// </summary>
    /// <param name="url">Url to get the fileName of.</param>
    public static string GetCacheFileName(string url)
    {
        // Capacity and maximum are both 260 characters, the classic Windows path limit, so the
        // cache path must fit that.
        var sCacheFileName = new System.Text.StringBuilder(260, 260);

        var hr = UrlMonDll.URLDownloadToCacheFile(
            0, url, sCacheFileName, sCacheFileName.Capacity, 0, IntPtr.Zero);
        // Any non-zero result, including a failure to download, falls back to the url itself.
        if (hr != 0)
            // the file wasn't found in IE cache; return the url itself as a fileName
            return url;
        return sCacheFileName.ToString();
    }

    /// <summary>
    /// Gets the document source at the specified URL.
    /// </summary>
    /// <param name="url">Url to get document source of.</param>
    public static string GetDocumentSource(string url)
    {
      string htmlContent;
      var sCacheFileName = new System.Text.StringBuilder(260, 260);

      var hr = UrlMonDll.URLDownloadToCacheFile(
          0, url, sCacheFileName, sCacheFileName.Capacity, 0, IntPtr.Zero);

      // Null rather than an empty string signals that the page could not be placed in the cache.
      if (hr == 0)
      {
        using (var reader = new StreamReader(sCacheFileName.ToString())) 
        {
              htmlContent = reader.ReadToEnd();
              reader.Close();
        }
      }
      else
        return null;
      return htmlContent;
    }

    /// <summary>
    /// Gets the form's submit button.
    /// </summary>
    /// <param name="document">The document.</param>
    /// <param name="form">The form.</param>
    public static IHTMLInputElement GetFormSubmitButton(IHTMLDocument2 document, IHTMLFormElement form)
    {
      var document3 = (IHTMLDocument3) document;
      var elements = ((System.Collections.IEnumerable) document3.getElementsByTagName("input")).Cast<IHTMLElement>();
      // Takes the first submit input in the document that belongs to the given form.
      return elements
        .Select(e => new {e, type = GetAttribute(e, "type")})
        .Where(a => a.type.EqualsNoCase("submit"))
        .Where(a => GetParentForm(a.e) == form)
        .Select(a => a.e as IHTMLInputElement)
        .FirstOrDefault();
    }

    /// <summary>
    /// Gets the form which contains specified element.
    /// </summary>
    /// <param name="element">The element.</param>
    public static IHTMLFormElement GetParentForm(IHTMLElement element)
    {
      while (element != null)
      {
        if (element is IHTMLFormElement)
          return (IHTMLFormElement) element;
        element = element.parentElement;
      }
      return null;
    }

    /// <summary>
    /// Gets the coordinates of the center of the specified element.
    /// </summary>
    public static Point GetElementCoordinates(IHTMLElement element)
    {
      var element2 = (IHTMLElement2)element;
      var rect = element2.getBoundingClientRect();
      // Integer midpoint of the client rectangle, e.g. left 10 and right 21 give x 15.
      var result = new Point((rect.left + rect.right) / 2, (rect.top + rect.bottom) / 2);
      var document = (IHTMLDocument2)element.document;
      var ds = document as IDisplayServices;
      if (ds == null)
        return result;
      var point = new tagPOINT {x = result.X, y = result.Y};
      // Converts from frame-relative to global coordinates so points inside nested frames land on
      // the right spot; without display services the frame-relative point is returned.
      ds.TransformPoint(ref point, _COORD_SYSTEM.COORD_SYSTEM_FRAME, _COORD_SYSTEM.COORD_SYSTEM_GLOBAL, element);
      result = new Point(point.x, point.y);
      return result;
    }
  }
}

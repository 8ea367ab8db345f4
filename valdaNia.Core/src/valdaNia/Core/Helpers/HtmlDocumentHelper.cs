/*
 * Extension and static helpers for Internet Explorer MSHTML documents: they find frames by
 * position, name, wildcard or hosted document, download a URL to the local cache, and gather or
 * inject script and attributes. Every frame lookup rests on GetFrames, which walks the frame tree
 * depth-first. It walks OLE embeddings when the document is an IOleContainer and its element
 * collection otherwise. While a macro plays, the walk can wait for each frame to load and shows
 * elapsed time on the player's status bar, timed from a shared static timestamp.
 */
namespace valdaNia.Core.Helpers
{
    #region Namespaces

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;

    using valdaNia.Core.ComInterop;
    using valdaNia.Core.ComInterop.Interfaces;
    using valdaNia.Core.Helpers.ComInterop;
    using valdaNia.Core.Logic;
    using valdaNia.Core.WinApi.Declarations;

    using mshtml;

    using SHDocVw;

    #endregion

    public static class HtmlDocumentHelper
    {
        #region Fields

        /// <summary>
        /// Start time of the current top-level frame walk, static and shared by all calls; only a
        /// non-recursive GetFrames call resets it, so nested walks report time since the outermost
        /// walk began.
        /// </summary>
        private static DateTime lastUpdate;

        #endregion

        #region Public Methods and Operators

        public static IHTMLFrameBase2 GetFrameById(this IHTMLDocument2 document, int frameId)
        {
            // The predicate captures idx and raises it on each frame it tests, so frameId counts
            // frames in GetFrames' depth-first order, nested ones included; frameId 2 returns the
            // third frame visited, and an id out of range gives null.
            var idx = 0;
            return document.GetFrames().FirstOrDefault(_ => idx++ == frameId);
        }

        public static IHTMLFrameBase2 GetFrameByName(this IHTMLDocument2 document, string name)
        {
            foreach (IHTMLFrameBase frame in document.GetFrames())
            {
                // The name comparison ignores case, and the first match in depth-first order wins.
                if (StringUtils.EqualsNoCase(frame.name, name))
                {
                    return (IHTMLFrameBase2)frame;
                }
            }

            return null;
        }

        public static IHTMLFrameBase2 GetFrameByName(this IHTMLDocument2 document, Wildcard wildcard)
        {
            foreach (IHTMLFrameBase frame in document.GetFrames())
            {
                // Nameless frames are skipped so the wildcard never sees a null.
                if (frame.name == null)
                {
                    continue;
                }

                if (wildcard.IsMatch(frame.name))
                {
                    return (IHTMLFrameBase2)frame;
                }
            }

            return null;
        }

        public static IHTMLFrameBase2 GetFrame(this IHTMLDocument document, IWebBrowser2 webBrowser)
        {
            if (document == null)
            {
                return null;
            }

            // The search starts from the browser's top document, not from document, and matches a
            // frame by the COM identity of the document it hosts.
            foreach (IHTMLFrameBase2 frame in IEUtils.GetDocument(webBrowser).GetFrames())
            {
                if (ComUtils.ReferenceEquals(document, IEUtils.GetDocument(frame)))
                {
                    return frame;
                }
            }

            return null;
        }

        public static int GetFrameId(IWebBrowser2 webBrowser, IHTMLDocument2 document)
        {
			// Counts frames in the same depth-first order as GetFrameById, so while the frame tree
			// is unchanged the returned index finds the same frame there; -1 means a null document
			// or no match.
			var frameId = 0;

			if (document == null)
			{
				return -1;
			}

			foreach (var frame in IEUtils.GetDocument(webBrowser).GetFrames())
			{
				if (ComUtils.ReferenceEquals(document, IEUtils.GetDocument(frame)))
				{
					return frameId;
				}

				frameId++;
			}

			return -1;
        }

        public static string GetFrameName(IWebBrowser2 webBrowser, IHTMLDocument2 document)
        {
            // Returns an empty string rather than null when document is null or no frame hosts it,
            // though a matching frame's own name may still be null.
            if (document == null)
            {
                return string.Empty;
            }

            foreach (IHTMLFrameBase2 frame in IEUtils.GetDocument(webBrowser).GetFrames())
            {
                if (ComUtils.ReferenceEquals(document, IEUtils.GetDocument(frame)))
                {
                    return ((IHTMLFrameBase)frame).name;
                }
            }

            return string.Empty;
        }

        public static IEnumerable<IHTMLFrameBase2> GetFrames(
            this IHTMLDocument2 document,
            bool waitUntilLoaded = true,
            bool showProgress = true,
            bool isRecursive = false)
        {
            if (document == null)
            {
                yield break;
            }

            var oleContainer = document as IOleContainer;
            if (oleContainer == null)
            {
                // A document that is no OLE container has no embeddings to enumerate; its frames
                // are then its frame elements, taken in the same depth-first order.
                foreach (var htmlFrameBase in document.all.OfType<IHTMLFrameBase2>().Where(f => IEUtils.GetContentWindow(f) != null))
                {
                    yield return htmlFrameBase;
                    // Without an OLE container, children follow their parent in the same preorder;
                    // isRecursive true keeps the shared timestamp from being reset.
                    foreach (var innerHtmlFrameBase in GetFrames(IEUtils.GetDocument(htmlFrameBase), waitUntilLoaded, showProgress, true))
                        yield return innerHtmlFrameBase;
                }
                yield break;
            }

            var player = MacroManager.Instance.Player;

            if (showProgress && MacroManager.Instance.IsPlaying())
            {
                if (!isRecursive)
                {
                    lastUpdate = DateTime.UtcNow;
                }

                // In a top-level call this is near zero because lastUpdate was just reset; in
                // nested calls it grows with the walk.
                var duration = DateTime.UtcNow - lastUpdate;
                player.DisplayStatusBarProgress(
                    true,
                    (int)duration.TotalMilliseconds,
                    player.TimeoutStep);
            }

            IEnumUnknown enumUnknown;
            // Asks the container only for embedded objects; a failing HRESULT throws before any
            // frame is yielded.
            var hr = oleContainer.EnumObjects(tagOLECONTF.OLECONTF_EMBEDDINGS, out enumUnknown);
            Marshal.ThrowExceptionForHR(hr);

            // Next returns 0 (S_OK) while it fetches an object and 1 (S_FALSE) at the end, so the
            // loop stops at the end or on any error code.
            while ((hr = enumUnknown.Next(1, out var retVal, out var pceltFetched)) == 0)
            {
                // Skips embeddings that are not frames and frames without a content window.
                if (!(retVal is IHTMLFrameBase2 htmlFrameBase) || IEUtils.GetContentWindow(htmlFrameBase) == null)
                {
                    continue;
                }

                if (waitUntilLoaded)
                {
                    MacroManager.Instance.WaitHelper.WaitUntilFrameLoaded(htmlFrameBase, false);
                }

                // Each frame is yielded before its own nested frames, giving the preorder that
                // frame ids count in.
                yield return htmlFrameBase;

                foreach (var innerHtmlFrameBase in GetFrames(IEUtils.GetDocument(htmlFrameBase), waitUntilLoaded, showProgress, true))
                {
                    yield return innerHtmlFrameBase;
                }
            }

            // S_FALSE at the normal end is not a failure and does not throw; a real error from
            // Next does.
            Marshal.ThrowExceptionForHR(hr);

            Marshal.FinalReleaseComObject(enumUnknown);

            player.DisplayStatusBarProgress(false);
        }

        public static string GetCacheFileName(string url)
        {
            // 260 is the Windows MAX_PATH length, room for the local cache path the download
            // writes back.
            var sb = new StringBuilder(260);
            var result = UrlMonDll.URLDownloadToCacheFile(0, url, sb, sb.Capacity, 0, IntPtr.Zero);

            // URLDownloadToCacheFile returns 0 (S_OK) on success; otherwise the caller gets the
            // url itself back.
            return result == 0 ? sb.ToString() : url;
        }

        /// <summary>
        /// Gets url document souce
        /// </summary>
        public static string GetDocumentSource(string url)
        {
            var sb = new StringBuilder(260);
            var result = UrlMonDll.URLDownloadToCacheFile(0, url, sb, sb.Capacity, 0, IntPtr.Zero);

            // Unlike GetCacheFileName, a failed download gives null here.
            if (result == 0)
            {
                using (var iSr = new StreamReader(sb.ToString()))
                {
                    var source = iSr.ReadToEnd();
                    iSr.Close();

                    return source;
                }
            }

            return null;
        }

        public static string GetScripts(this IHTMLDocument2 document)
        {
            // Starts as null, so a document without scripts returns null; concatenating onto null
            // acts as an empty string. Each script body is wrapped in a JavaScript script tag
            // whatever its language and ends with CRLF.
            string scriptsBody = null;

            foreach (var script in document.scripts)
            {
                scriptsBody = scriptsBody + "<script language=\"JavaScript\">" + ((IHTMLElement)script).innerHTML + "</Script>\r\n";
            }

            return scriptsBody;
        }

        public static IHTMLInputElement GetFormSubmitButton(this IHTMLDocument2 document)
        {
            // Picks the first input whose type attribute equals "submit" ignoring case; inputs
            // without that attribute and button elements never match, and null means none found.
            return ((IHTMLDocument3)document).getElementsByTagName("input").Cast<IHTMLElement>().Select(
                    element => new
                                   {
                                       Element = element, 
                                       TypeAttributeValue = HtmlElementHelper.GetAttribute(element, "type")
                                   })
                .Where(_ => StringUtils.EqualsNoCase(_.TypeAttributeValue, "submit")).Select(_ => _.Element as IHTMLInputElement).FirstOrDefault();
        }

        public static void InjectJavascript(this IHTMLDocument2 document, string script)
        {
            // The new script goes in as the last child of the first head element, so the document
            // must have a head.
            var element = (IHTMLScriptElement)document.createElement("script");
            element.text = script;
            (((IHTMLDocument3)document).getElementsByTagName("head").item(0) as IHTMLElement2).insertAdjacentElement("beforeEnd", (IHTMLElement)element);
        }
        #endregion

        /// <summary>
        /// Gets all existing attribute lists (specified in document) for html element.
        /// </summary>
        public static IEnumerable<string> GetSpecifiedAttributes(IHTMLElement element)
        {
            // Elements that do not support IHTMLElement4 yield no names.
            var element4 = element as IHTMLElement4;
            if (element4 == null)
                yield break;
            var node = (IHTMLDOMNode)element4;
            var attributes = (IHTMLAttributeCollection)node.attributes;

            for (var i = 0; i < attributes.length; ++i)
            {
                // The collection's item takes its index as an object passed by ref, so the
                // position is passed as a string.
                object attrIndex = i.ToString();
                var attr = (IHTMLDOMAttribute)attributes.item(ref attrIndex);
                // Attributes the DOM lists by default but the document did not set are left out.
                if (!attr.specified)
                    continue;
                yield return attr.nodeName;
            }

            // The style attribute is checked on its own after the loop and is reported when its
            // text is non-empty.
            var cssText = HtmlElementHelper.GetAttribute(element, "style");
            if (!string.IsNullOrEmpty(cssText))
                yield return "style";
        }
    }
}

/*
 * Lets System.Xml.XPath queries run over an MSHTML document by exposing a movable HtmlNode cursor,
 * which starts at a document node, through the XPathNavigator API. Each Move method asks the
 * cursor for a neighbouring node, and Assign adopts it only if one is returned, so a failed move
 * leaves the position unchanged. A clone shares the name table but takes a cloned cursor, so the
 * two move independently. Namespace, prefix and base URI are all reported as the empty string and
 * names are lower-cased, so queries must use lower-case, unprefixed names.
 */
using System.Xml;
using System.Xml.XPath;
using mshtml;
using valdaNia.Core.att_ups;

namespace valdaNia.Core.Helpers
{
	public class HtmlXPathNavigator : XPathNavigator
	{
		private NameTable m_names;
		private HtmlNode m_cursor;

		public HtmlXPathNavigator(IHTMLDocument3 document)
		{
			m_names = new NameTable();
			// The empty string is added first so that NamespaceURI, Prefix and BaseURI can return
			// the table's own instance through Get.
			m_names.Add(string.Empty);
			m_cursor = new HtmlDocumentNode(document);
		}

		public HtmlXPathNavigator(HtmlXPathNavigator navigator)
		{
			m_names = navigator.m_names;
			// The cursor is cloned rather than shared, so moving the copy leaves the original
			// where it was.
			m_cursor = navigator.m_cursor.Clone();
		}

		public override XmlNameTable NameTable
		{
			get
			{
				Trace((k.jt(271739523)));
				return (m_names);
			}
		}

		public override XPathNavigator Clone()
		{
			Trace((k.jt(271739635)));
			return (new HtmlXPathNavigator(this));
		}

		public override XPathNodeType NodeType
		{
			get { return (m_cursor.GetNodeType()); }
		}

		public override string LocalName
		{
			get
			{
				// The name is added and read back so callers receive the table's atomized
				// instance, which XPath may compare by reference.
				string localName = Name;
				m_names.Add(localName);
				return (m_names.Get(localName));
			}
		}

		public override string Name
		{
			get
			{
				string name = m_cursor.GetName();
				if (name == null)
					name = string.Empty;
				// A null name becomes empty, and a cursor name of "DIV" is reported as "div".
				return (name.ToLowerInvariant());
			}
		}

		public override string NamespaceURI
		{
			get
			{
				Trace((k.jt(271739647)));
				return (m_names.Get(string.Empty));
			}
		}

		public override string Prefix
		{
			get
			{
				Trace((k.jt(271739600)));
				return (m_names.Get(string.Empty));
			}
		}

		public override string BaseURI
		{
			get
			{
				Trace((k.jt(271739615)));
				return (m_names.Get(string.Empty));
			}
		}

		public override bool IsEmptyElement
		{
			get { return (m_cursor.IsEmptyElement()); }
		}

		public override bool MoveToFirstAttribute()
		{
			bool v;

			try
			{
				// An ArgumentException from the cursor counts as a failed move: the method returns
				// false and the position stays the same, as in the other Move methods.
				v = Assign(m_cursor.MoveToFirstAttribute(), (k.jt(271739597)));
			}
			catch (System.ArgumentException)
			{
				v =
				false;
			}

			return (v);
		}

		public override bool MoveToNextAttribute()
		{
			try
			{
				return (Assign(m_cursor.MoveToNextAttribute(), (k.jt(271739430))));
			}
			catch (System.ArgumentException)
			{
				return (false);
			}
		}

		public override bool MoveToFirstNamespace(XPathNamespaceScope namespaceScope)
		{
			Trace((k.jt(271739392)));
			return (false);
		}

		public override bool MoveToNextNamespace(XPathNamespaceScope namespaceScope)
		{
			Trace((k.jt(271739517)));
			return (false);
		}

		public override bool MoveToNext()
		{
			try
			{
				return (Assign(m_cursor.MoveToNext(), (k.jt(271739479))));
			}
			catch (System.ArgumentException)
			{
				return (false);
			}
		}

		public override bool MoveToPrevious()
		{
			try
			{
				return (Assign(m_cursor.MoveToPrevious(), (k.jt(271739462))));
			}
			catch (System.ArgumentException)
			{
				return (false);
			}
		}

		public override bool MoveToFirstChild()
		{
			try
			{
				return (Assign(m_cursor.MoveToFirstChild(), (k.jt(271739837))));
			}
			catch (System.ArgumentException)
			{
				return (false);
			}
		}

		public override bool MoveToParent()
		{
			try
			{
				return (Assign(m_cursor.MoveToParent(), (k.jt(271739794))));
			}
			catch (System.ArgumentException)
			{
				return (false);
			}
		}

		public override bool MoveTo(XPathNavigator other)
		{
			// Only another HtmlXPathNavigator can be adopted, and its cursor is cloned so the two
			// stay independent.
			bool ok = ((other is HtmlXPathNavigator));
			if (ok)
			{
				try
				{
					m_cursor = ((HtmlXPathNavigator)other).m_cursor.Clone();
				}
				catch (System.ArgumentException)
				{
				}
			}
			return (ok);
		}

		public override bool MoveToId(string id)
		{
			// Lookup by ID always reports failure.
			return (false);
		}

		public override bool IsSamePosition(XPathNavigator other)
		{
			try
			{
				// A navigator of another type is never at the same position; otherwise the two
				// cursors compare their own positions.
				return ((other is HtmlXPathNavigator) &&
				m_cursor.IsSamePosition(((HtmlXPathNavigator)other).m_cursor));
			}
			catch (System.ArgumentException)
			{
				return (false);
			}
		}

		public override string Value
		{
			get
			{
				Trace((k.jt(271739783)));
				return (m_cursor.GetValue());
			}
		}

		public override void SetValue(string value)
		{
			Trace((k.jt(271739891)));
			m_cursor.SetValue(value);
		}

		public override object UnderlyingObject
		{
			get
			{
				Trace((k.jt(271739872)));
				return (m_cursor.GetUnderlyingObject());
			}
		}

		private void Trace(string text)
		{
		}

		/// <summary>
		/// Returns whether the move produced a node; on null the current cursor is kept.
		/// </summary>
		private bool Assign(HtmlNode cursor, string source)
		{
			if (cursor != null)
				m_cursor = cursor;
			return (cursor != null);
		}

	}
}

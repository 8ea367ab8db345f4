/*
 * Connects a managed callback to an MSHTML element or document event by passing this object to
 * attachEvent as the COM listener. The event source calls back through IDispatch, and interop
 * routes that call to IReflect.InvokeMember. InvokeMember checks the member name and passes the
 * source object and the event object to the stored handler. Every other IReflect query is answered
 * from this class's own Type. Detach, which Dispose also runs, removes the listener from whichever
 * source was attached.
 */
using valdaNia.Core.Entities.Enums;
using mshtml;
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;

namespace valdaNia.Core.Helpers
{
	public class HtmlEventProxy : IDisposable, IReflect
	{
		private HtmlEvent m_event;

		private IHTMLElement2 m_element;

		private IHTMLDocument3 m_document;

		private HtmlEventHandler m_handler;

		/// <summary>
		/// Reflection queries arriving from COM are answered from this class's own type metadata.
		/// </summary>
		private IReflect m_key = typeof(HtmlEventProxy);

		private HtmlEventProxy(HtmlEvent e, HtmlEventHandler handler)
		{
			m_event = e;
			m_handler = handler;
		}

		public static HtmlEventProxy Create(HtmlEvent e, IHTMLElement2 element, HtmlEventHandler handler)
		{
			HtmlEventProxy htmlEventProxy = new HtmlEventProxy(e, handler);
			htmlEventProxy.m_element = element;
			// The enum value's name becomes the event name given to attachEvent, so enum member
			// names have to match MSHTML event names.
			element.attachEvent(e.ToString(), htmlEventProxy);
			return htmlEventProxy;
		}

		public static HtmlEventProxy Create(HtmlEvent e, IHTMLDocument3 document, HtmlEventHandler handler)
		{
			HtmlEventProxy htmlEventProxy = new HtmlEventProxy(e, handler);
			htmlEventProxy.m_document = document;
			document.attachEvent(e.ToString(), htmlEventProxy);
			return htmlEventProxy;
		}

		public object Source
		{
			get
			{
				// Each Create overload sets exactly one of the two sources, and the element is
				// checked first.
				if (m_element != null)
				{
					return m_element;
				}
				return m_document;
			}
		}

		public void Detach()
		{
			// The detached source field is cleared, so a second Detach or Dispose finds nothing to
			// remove.
			lock (this)
			{
				// An InvalidComObjectException, raised when the underlying COM object can no
				// longer be used, is swallowed so that Detach and Dispose do not throw.
				try
				{
					if (m_element != null)
					{
						m_element.detachEvent(m_event.ToString(), this);
						m_element = null;
					}
					else if (m_document != null)
					{
						m_document.detachEvent(m_event.ToString(), this);
						m_document = null;
					}
				}
				catch (InvalidComObjectException)
				{
				}
			}
		}

		FieldInfo IReflect.GetField(string name, BindingFlags bindingAttr)
		{
			return m_key.GetField(name, bindingAttr);
		}

		FieldInfo[] IReflect.GetFields(BindingFlags bindingAttr)
		{
			return m_key.GetFields(bindingAttr);
		}

		MemberInfo[] IReflect.GetMember(string name, BindingFlags bindingAttr)
		{
			return m_key.GetMember(name, bindingAttr);
		}

		MemberInfo[] IReflect.GetMembers(BindingFlags bindingAttr)
		{
			return m_key.GetMembers(bindingAttr);
		}

		MethodInfo IReflect.GetMethod(string name, BindingFlags bindingAttr)
		{
			return m_key.GetMethod(name, bindingAttr);
		}

		MethodInfo IReflect.GetMethod(string name, BindingFlags bindingAttr, Binder binder, Type[] types, ParameterModifier[] modifiers)
		{
			return m_key.GetMethod(name, bindingAttr, binder, types, modifiers);
		}

		MethodInfo[] IReflect.GetMethods(BindingFlags bindingAttr)
		{
			return m_key.GetMethods(bindingAttr);
		}

		PropertyInfo[] IReflect.GetProperties(BindingFlags bindingAttr)
		{
			return m_key.GetProperties(bindingAttr);
		}

		PropertyInfo IReflect.GetProperty(string name, BindingFlags bindingAttr)
		{
			return m_key.GetProperty(name, bindingAttr);
		}

		PropertyInfo IReflect.GetProperty(string name, BindingFlags bindingAttr, Binder binder, Type returnType, Type[] types, ParameterModifier[] modifiers)
		{
			return m_key.GetProperty(name, bindingAttr, binder, returnType, types, modifiers);
		}

		object IReflect.InvokeMember(string name, BindingFlags invokeAttr, Binder binder, object target, object[] args, ParameterModifier[] modifiers, CultureInfo culture, string[] namedParameters)
		{
			// The handler runs only when the member name matches the fixed value and a handler is
			// set; every other call is ignored and returns null.
			if ((name == k.jt(271740177)) && m_handler != null)
			{
				// The first argument, when there is one, is read as the event object; a missing
				// argument or one of another type gives the handler null.
				IHTMLEventObj2 eventArgs = (args.Length > 0) ? (args[0] as IHTMLEventObj2) : null;
				m_handler(Source, eventArgs);
			}
			return null;
		}

		Type IReflect.UnderlyingSystemType
		{
			get
			{
				return m_key.UnderlyingSystemType;
			}
		}

		public void Dispose()
		{
			Detach();
		}
	}
}

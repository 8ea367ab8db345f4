using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Globalization;
using valdaNia.Core.Entities.Enums;

namespace valdaNia.Core.Helpers
{
    /// <summary>
    /// Passed to attachEvent as the handler object, so MSHTML calls it through IDispatch; the
    /// IReflect implementation routes that call back to the managed handler.
    /// </summary>
    public class HtmlEventProxy : IDisposable, IReflect
    {
        #region Private Fields

        private readonly HtmlEvent m_eventType;
        private mshtml.IHTMLElement2 m_element;
        private mshtml.IHTMLDocument3 m_document;
        private readonly HtmlEventHandler m_handler;
        /// <summary>
        /// Reflection over the real type, used so every IReflect member except InvokeMember behaves
        /// as ordinary reflection on this class.
        /// </summary>
        private readonly IReflect m_classicalIReflect = typeof(HtmlEventProxy);

        #endregion

        #region Construction

        private HtmlEventProxy(HtmlEvent eventType, HtmlEventHandler handler)
        {
            m_eventType 	= eventType	;
            m_handler 		= handler	;
        }

        /// <summary>
        /// Creates a proxy class to intercept events for some element
        /// </summary>
        public static HtmlEventProxy Create
        (
            HtmlEvent eventType,
            mshtml.IHTMLElement2 element,
            HtmlEventHandler handler
        )
        {
            // Create the proxy instance
            HtmlEventProxy proxy = null;
            // Exactly one of m_element or m_document is set per proxy, which is what Source and
            // Detach rely on.
            proxy = new HtmlEventProxy(eventType, handler)
            {
                m_element = element
            };
            // Hook it up with the event
            element.attachEvent(((object)eventType).ToString(), proxy);
            return proxy;
        }

        /// <summary>
        /// Creates a proxy class to intercept events for some element
        /// </summary>
        public static HtmlEventProxy Create
        (
            HtmlEvent eventType,
            mshtml.IHTMLDocument3 document,
            HtmlEventHandler handler
        )
        {
            // Create the proxy instance
            HtmlEventProxy proxy = null;
            proxy = new HtmlEventProxy(eventType, handler)
            {
                m_document = document
            };
            // Hook it up with the event
            document.attachEvent(((object)eventType).ToString(), proxy);
            return proxy;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The source element of the event.
        /// </summary>
        public object Source
        {
            // Returns the element when the proxy was built for one, otherwise the document.
            get { return m_element != null ? m_element : (object)m_document; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Detaches the event from the element and marks the proxy for garbage collection.
        /// </summary>
        /// <remarks>It is safe to call it more than once. Extra calls have no effect.</remarks>
        public void Detach ()
        {
            // Locking makes a second caller wait until the first has nulled the reference, so
            // detachEvent runs at most once.
            lock ( this )
            {
                // detach the event
                try
                {
                    if(m_element != null)
                    {
                        m_element.detachEvent(((object)m_eventType).ToString(), this);
                        // Clearing the reference turns later calls into no-ops and releases the
                        // COM object.
                        m_element = null;
                    }
                    else if(m_document != null)
                    {
                        m_document.detachEvent(((object)m_eventType).ToString(), this);
                        m_document = null;
                    }
                }
                // Since the element owns the proxy, it may have been garbage collected if the element
                // was discarded from the DOM tree.
                catch(System.Runtime.InteropServices.InvalidComObjectException)
                { }
            }
        }

        #endregion

        #region Private IReflect Implementation

        FieldInfo IReflect.GetField ( string name, BindingFlags bindingAttr )
        {
            return m_classicalIReflect.GetField ( name, bindingAttr );
        }

        FieldInfo[] IReflect.GetFields ( BindingFlags bindingAttr )
        {
            return m_classicalIReflect.GetFields ( bindingAttr );
        }

        MemberInfo[] IReflect.GetMember ( string name, BindingFlags bindingAttr )
        {
            return m_classicalIReflect.GetMember ( name, bindingAttr );
        }

        MemberInfo[] IReflect.GetMembers ( BindingFlags bindingAttr )
        {
            return m_classicalIReflect.GetMembers ( bindingAttr );
        }

        MethodInfo IReflect.GetMethod ( string name, BindingFlags bindingAttr )
        {
            return m_classicalIReflect.GetMethod ( name, bindingAttr );
        }

        MethodInfo IReflect.GetMethod ( string name, BindingFlags bindingAttr, Binder binder, Type[] types, ParameterModifier[] modifiers )
        {
            return m_classicalIReflect.GetMethod ( name, bindingAttr, binder, types, modifiers );
        }

        MethodInfo[] IReflect.GetMethods ( BindingFlags bindingAttr )
        {
            return m_classicalIReflect.GetMethods ( bindingAttr );
        }

        PropertyInfo[] IReflect.GetProperties ( BindingFlags bindingAttr )
        {
            return m_classicalIReflect.GetProperties ( bindingAttr );
        }

        PropertyInfo IReflect.GetProperty ( string name, BindingFlags bindingAttr )
        {
            return m_classicalIReflect.GetProperty ( name, bindingAttr );
        }

        PropertyInfo IReflect.GetProperty ( string name, BindingFlags bindingAttr, Binder binder, Type returnType, Type[] types, ParameterModifier[] modifiers )
        {
            return m_classicalIReflect.GetProperty ( name, bindingAttr, binder, returnType, types, modifiers );
        }

        Object IReflect.InvokeMember ( string name, BindingFlags invokeAttr, Binder binder, object target, object[] args, ParameterModifier[] modifiers, CultureInfo culture, string[] namedParameters )
        {
            // Only the name below is handled; any other member name that MSHTML invokes is ignored
            // and gets null back.
            switch ( name )
            {
                // Its the function that gets called on an event: MSHTML invokes the handler
                // object's default member, which reaches IReflect under the name "[DISPID=0]".
                case "[DISPID=0]":
                    {
                        // Whatever comes first in args is cast to IHTMLEventObj2, so e is null
                        // when args is empty or holds another type.
                        mshtml.IHTMLEventObj2 e = args.Length > 0 ? args[0] as mshtml.IHTMLEventObj2 : null;
                        if ( m_handler != null )
                            m_handler ( Source, e );
                        break;
                    }
            }
            return null;
        }

        Type IReflect.UnderlyingSystemType
        {
            get { return m_classicalIReflect.UnderlyingSystemType; }
        }

        #endregion

        #region IDisposable implementation

        /// <summary>
        /// Since sometimes we don't know when the element is deleted from the DOM,
        /// the only way to make sure there are no leaks is when this wrapper gets
        /// disposed.
        /// </summary>
        public void Dispose ()
        {
            // Dispose has the same effect as Detach, so repeated Dispose calls are harmless.
            Detach ();
        }

        #endregion
    }
}

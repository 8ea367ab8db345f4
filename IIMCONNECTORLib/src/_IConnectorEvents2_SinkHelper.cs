/*
 * Receives callbacks from the connector as an advised sink and passes each one to the managed
 * delegate stored on it. The event provider creates one helper per subscribed handler, sets only
 * one of its two delegates, and stores the Advise cookie in m_dwCookie.
 */
using System;
using System.Runtime.InteropServices;

namespace IIMCONNECTORLib
{
    // Helper to manage coclass event source interface.
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _IConnectorEvents2_SinkHelper : _IConnectorEvents2 
    {
        public int m_dwCookie;
        public _IConnectorEvents2_OnCommandPendingEventHandler m_OnCommandPendingDelegate;
        public _IConnectorEvents2_OnErrorEventHandler m_OnErrorDelegate;

        public void OnCommandPending ( [MarshalAs(UnmanagedType.BStr)] System.String cookie, [MarshalAs(UnmanagedType.BStr)] System.String commandName, [MarshalAs(UnmanagedType.BStr)] System.String param ) 
        {
            // A sink built for the other event has this delegate null, so the callback is ignored.
            if( m_OnCommandPendingDelegate != null ) 
            {
                    m_OnCommandPendingDelegate(cookie, commandName, param);
            }
        }// end of OnCommandPending()
    
        public void OnError ( System.Int32 hres, [MarshalAs(UnmanagedType.BStr)] System.String description, [MarshalAs(UnmanagedType.BStr)] System.String file, System.Int32 line ) 
        {
            if( m_OnErrorDelegate != null ) 
            {
                    m_OnErrorDelegate(hres, description, file, line);
            }
        }// end of OnError()

        /// <summary>
        /// Internal, so only code in this assembly creates sinks; every field starts empty until
        /// the provider fills it.
        /// </summary>
        internal _IConnectorEvents2_SinkHelper ()
        {
            m_dwCookie = 0;
            m_OnCommandPendingDelegate = null;
            m_OnErrorDelegate = null;
        }
    
    } //_IConnectorEvents2_SinkHelper

} //namespace

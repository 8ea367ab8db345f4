/*
 * Creates the connector COM object from its fixed class ID, returning null instead of throwing
 * when activation raises a COMException.
 */
using System;
using System.Runtime.InteropServices;

namespace valdaNia.WinUI.Common.Connector
{
    public class ConnectorFactory
    {
        private static Guid CLSID_connector = new Guid("5afa04b9-a616-4074-af34-09513e11d6d2");

        public static object Create()
        {
            object retval;
            try
            {
                // Exceptions other than COMException reach the caller.
                retval = Activator.CreateInstance(Type.GetTypeFromCLSID(CLSID_connector));
            }
            catch (COMException)
            {
                retval = null;
            }
            return retval;
        }
    }
}

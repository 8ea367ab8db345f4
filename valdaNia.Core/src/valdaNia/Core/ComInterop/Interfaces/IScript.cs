/*
 * Exposes FindProxyForURL as a late-bound IDispatch call, looked up by name and returning an
 * object.
 */
using System.Runtime.InteropServices;

namespace valdaNia.Core.ComInterop.Interfaces
{
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("00020400-0000-0000-C000-000000000046")]
    public interface IScript
    {
        object FindProxyForURL(string url, string host);
    }
}

/*
 * Wraps an MSHTML element collection for interop, giving its length, enumeration, indexed or named
 * lookup, and filtering by tag. Because DefaultMember points at item, late-bound indexing goes
 * through item, and IEnumerable lets foreach use GetEnumerator.
 */
#pragma warning disable 108

namespace mshtml
{
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Collections;

    [ComImport]
    [Guid("3050F21F-98B5-11CF-BB82-00AA00BDCE0B")]
    [DefaultMember("item")]
    public interface IHTMLElementCollection : IEnumerable
    {

        void _VtblGap1_1();


		[DispId(1500)]
		int length { [DispId(1500)]get; [DispId(1500)][param: In]set; }


		[DispId(-4)]
		new IEnumerator GetEnumerator();


		/// <summary>
		/// Both arguments are optional VARIANTs, so callers can pass a name, a numeric index, or a
		/// name together with an index. The result is returned as IDispatch.
		/// </summary>
		[DispId(0)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object item([Optional][MarshalAs(UnmanagedType.Struct)][In] object name, [Optional][MarshalAs(UnmanagedType.Struct)][In] object index);


		[DispId(1502)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object tags([MarshalAs(UnmanagedType.Struct)][In] object tagName);
    }
}

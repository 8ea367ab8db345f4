/*
 * Gives indexed or named access to the controls of a form through item. Twenty-two gap slots skip
 * the form's other members, and DefaultMember makes item the late-bound indexer.
 */
#pragma warning disable 108

namespace mshtml
{
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Collections;

    [ComImport]
    [Guid("3050F1F7-98B5-11CF-BB82-00AA00BDCE0B")]
    [DefaultMember("item")]
    public interface IHTMLFormElement : IEnumerable
    {

		void _VtblGap1_22();


		[DispId(0)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object item([Optional][MarshalAs(UnmanagedType.Struct)][In] object name, [Optional][MarshalAs(UnmanagedType.Struct)][In] object index);
    }
}

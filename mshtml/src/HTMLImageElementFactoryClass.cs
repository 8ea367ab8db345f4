/*
 * Declares a COM-imported class whose only method, create, is carried out by the underlying COM
 * object through runtime interop.
 */
namespace mshtml {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Reflection;

    [ComImport]
    [Guid("3050F38F-98B5-11CF-BB82-00AA00BDCE0B")]
    [ClassInterface(ClassInterfaceType.None)]
    [DefaultMember("create")]
    public class HTMLImageElementFactoryClass : IHTMLImageElementFactory, HTMLImageElementFactory {

        /// <summary>
        /// DISPID 0 makes create the default dispatch member, matching DefaultMember; both
        /// arguments marshal as VARIANTs and may be omitted.
        /// </summary>
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IHTMLImgElement create(
            [MarshalAs(UnmanagedType.Struct), In, Optional] object width, 
            [MarshalAs(UnmanagedType.Struct), In, Optional] object height);
    }
}

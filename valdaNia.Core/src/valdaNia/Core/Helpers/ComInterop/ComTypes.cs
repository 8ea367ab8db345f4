/*
 * Managed mirrors of Windows OLE and GDI structures and enums, plus WinInet error codes, for
 * passing to native or COM calls or comparing with their results. The structs hold only fields and
 * marshaling attributes, with no behavior, and sequential layout keeps their fields in declaration
 * order. The error enum pairs each code with a readable Description that can be looked up by
 * reflection.
 */
using System;
using System.Runtime.InteropServices;

namespace valdaNia.Core.Helpers.ComInterop
{
    /// <summary>
    /// Each value is a distinct power of two, so the values combine with bitwise OR; for example,
    /// EMBEDDINGS | LINKS gives 3.
    /// </summary>
    [Flags]
    public enum tagOLECONTF : int
    {
        OLECONTF_EMBEDDINGS = 1,
        OLECONTF_LINKS = 2,
        OLECONTF_OTHERS = 4,
        OLECONTF_ONLYUSER = 8,
        OLECONTF_ONLYIFRUNNING = 16,
    }

    /// <summary>
    /// Four bytes in declaration order: red, green, blue, then flags.
    /// </summary>
    public struct tagPALETTEENTRY
    {
        public Byte peRed;
        public Byte peGreen;
        public Byte peBlue;
        public Byte peFlags;
    }

    /// <summary>
    /// Represents the size of a rectangular object.
    /// </summary>
    [ComVisible(true)]
    public struct tagSIZEL
    {
        [MarshalAs(UnmanagedType.I4)]
        public int cx;
        [MarshalAs(UnmanagedType.I4)]
        public int cy;
    }

    public struct tagLOGPALETTE
    {
        /// <summary>
        /// Both counts are marshaled as unsigned 16-bit values into signed shorts, so keep them
        /// within 0 to 32767 to read the same on both sides.
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public short palVersion;
        [MarshalAs(UnmanagedType.U2)]
        public short palNumEntries;

        [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0, SizeConst = 1)]
        public tagPALETTEENTRY[] palPalEntry;
    }

    /// <summary>
    /// The Description text on each member can be read by reflection to explain a failed request.
    /// Members are not in numeric order (12168 comes before 12045), so match them by value and
    /// never by position.
    /// </summary>
    public enum WinInetError : int
    {
        [System.ComponentModel.Description("SSL certificate date that was received from the server is bad. The certificate is expired.")]
        ERROR_INTERNET_SEC_CERT_DATE_INVALID = 12037,
        [System.ComponentModel.Description("SSL certificate common name (host name field) is incorrect—for example, if you entered www.server.com and the common name on the certificate says www.different.com.")]
        ERROR_INTERNET_SEC_CERT_CN_INVALID = 12038,
        [System.ComponentModel.Description("The application is moving from a non-SSL to an SSL connection because of a redirect.")]
        ERROR_INTERNET_HTTP_TO_HTTPS_ON_REDIR = 12039,
        [System.ComponentModel.Description("The application is moving from an SSL to an non-SSL connection because of a redirect.")]
        ERROR_INTERNET_HTTPS_TO_HTTP_ON_REDIR = 12040,
        [System.ComponentModel.Description("The redirection requires user confirmation.")]
        ERROR_HTTP_REDIRECT_NEEDS_CONFIRMATION = 12168,
        [System.ComponentModel.Description("The function is unfamiliar with the Certificate Authority that generated the server's certificate.")]
        ERROR_INTERNET_INVALID_CA = 12045,
        [System.ComponentModel.Description("The server is requesting client authentication.")]
        ERROR_INTERNET_CLIENT_AUTH_CERT_NEEDED = 12044
    };
}

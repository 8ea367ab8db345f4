using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace valdaNia.Core.WinAPI.Structs
{
    /// <summary>
    /// A window rectangle in screen or client coordinates.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public int Width => Right - Left;

        public int Height => Bottom - Top;

        public Rectangle GetRectangle()
        {
            return Rectangle.FromLTRB(Left, Top, Right, Bottom);
        }
    }

    /// <summary>
    /// A point in window or screen coordinates.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int x;
        public int y;
    }

    /// <summary>
    /// A window message as the message loop functions hand it over.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MSG
    {
        public IntPtr hwnd;
        public uint message;
        public IntPtr wParam;
        public IntPtr lParam;
        public uint time;
        public int ptX;
        public int ptY;
    }

    /// <summary>
    /// A list view item for LVM_GETITEM / LVM_SETITEMSTATE.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct LVITEM
    {
        public uint mask;
        public int iItem;
        public int iSubItem;
        public uint state;
        public uint stateMask;
        public string pszText;
        public int cchTextMax;
        public int iImage;
        public IntPtr lParam;
    }

    /// <summary>
    /// Show state and positions of a window.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct WINDOWPLACEMENT
    {
        public int Length;
        public int Flags;
        public valdaNia.Core.WinApi.Declarations.ShowWindowFlags ShowCmd;
        public Point MinPosition;
        public Point MaxPosition;
        public RECT NormalPosition;

        /// <summary>A placement with its length set, as GetWindowPlacement requires.</summary>
        public static WINDOWPLACEMENT Default
        {
            get
            {
                var result = new WINDOWPLACEMENT();
                result.Length = Marshal.SizeOf(result);
                return result;
            }
        }
    }

    /// <summary>
    /// The function table IERtUtil.dll hands out for the browser's tab windows; the program only
    /// keeps it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class IETabWindowExports
    {
    }
}

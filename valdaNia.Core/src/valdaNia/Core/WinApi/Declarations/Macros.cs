/*
 * Packs and unpacks the 16-bit halves of 32-bit and pointer-sized values in the manner of the
 * Windows word macros, and reads signed mouse coordinates from an lParam.
 */
using System;


namespace valdaNia.Core.WinApi.Declarations
{
    public static class Macros
    {
		/// <summary>
		/// highPart is sign-extended and then shifted, so only its low 16 bits survive. For
		/// example, MakeLong(1, -1) gives 0xFFFF0001, which is -65535.
		/// </summary>
		public static Int32 MakeLong(Int16 lowPart, Int16 highPart)
		{
			return (Int32)(((UInt16)lowPart) | ((UInt32)((Int16)highPart)) << 16);
		}

		public static Int32 MakeLong(Int32 lowPart, Int32 highPart)
		{
			return (Int32)(((UInt16)lowPart) | ((UInt32)((Int16)highPart)) << 16);
		}

		public static UInt16 LowWord(UInt32 l)
		{
			return ((UInt16)l);
		}

		public static UInt16 HiWord(UInt32 l)
		{
			return (UInt16)((l) >> 16);
		}

		public static UInt16 LoWord(IntPtr l)
		{
			return (UInt16)((Int64)l & 0xffff);
		}

		public static UInt16 HiWord(IntPtr l)
		{
			return (UInt16)(((Int64)l >> 16) & 0xffff);
		}

		/// <summary>
		/// Reading the word as Int16 turns 0xFFFF into -1 rather than 65535.
		/// </summary>
		public static Int32 GET_X_LPARAM(IntPtr lParam) 
		{
			return (Int16)LoWord(lParam);
		}

		public static Int32 GET_Y_LPARAM(IntPtr lParam) 
		{
			return (Int16)HiWord(lParam);
		}
	}
}

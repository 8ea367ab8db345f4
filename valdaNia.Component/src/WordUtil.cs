/*
 * Packs two 16-bit halves into a 32-bit value and splits them apart again, unsigned or
 * sign-extended.
 */
using System;

internal static class WordUtil
{
	public static int MakeLong(short low, short hi)
	{
		// low is zero-extended so a negative low half cannot spill into the high half: low -1 and
		// hi 1 give 0x0001FFFF.
		return (int) ((ushort) low | (int) hi << 16);
	}

	public static int MakeLong(int low, int hi)
	{
		return (ushort) low | hi << 16;
	}

	public static ushort LowWord(uint dword)
	{
		return (ushort) (dword & 65535U);
	}

	public static ushort HighWord(uint dword)
	{
		return (ushort) (dword >> 16);
	}

	public static ushort LowWord(IntPtr dword)
	{
		return (ushort) ((long) dword & 65535L);
	}

	public static ushort HighWord(IntPtr dword)
	{
		return (ushort) ((long) dword >> 16 & 65535L);
	}

	public static int LowShort(IntPtr dword)
	{
		// Sign-extends the low word, so 0xFFFF becomes -1.
		return (short) WordUtil.LowWord(dword);
	}

	public static int HighShort(IntPtr dword)
	{
		return (short) WordUtil.HighWord(dword);
	}
}

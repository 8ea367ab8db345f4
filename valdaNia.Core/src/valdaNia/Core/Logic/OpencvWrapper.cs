/*
 * Declares the native entry point in ImageRecognitionLibrary.dll and the types it exchanges with
 * managed code.
 */
using System.Runtime.InteropServices;

namespace valdaNia.Core.Logic
{
	public class OpencvWrapper
	{
		public const string DllName = "ImageRecognitionLibrary.dll";

		/// <summary>
		/// Laid out sequentially as three ints, so an array of these marshals directly to the
		/// native buffer.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct Match
		{
			public int X;
			public int Y;
			public int Score;

			public Match(int x, int y, int score)
			{
				X = x;
				Y = y;
				Score = score;
			}
		}

		public enum Method : int
		{
			MatchTemplate,
			FastMultiple,
			FastMinMaxLoc
		}
		
		/// <summary>
		/// Uses cdecl and wide-string paths. The matches array is marshalled in and out so that
		/// native writes reach the managed copy, and matchesSize is passed by reference.
		/// </summary>
		[DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern int GetAllMatches([MarshalAs(UnmanagedType.LPWStr)] string imagePath,
											[MarshalAs(UnmanagedType.LPWStr)] string templatePath,
											int confidence,
											[Out][In] Match[] matches,
											ref int matchesSize,
											Method method);
	}
}

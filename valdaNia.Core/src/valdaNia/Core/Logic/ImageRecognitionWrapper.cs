using System.Runtime.InteropServices;

namespace valdaNia.Core.Logic {
	/// <summary>
	/// Wrapper for Image Recognition Engine
	/// </summary>
	public class ImageRecognitionWrapper {
		/// <summary>
		/// Name of unmanaged dll
		/// </summary>
		public const string DllName = "iimIRm.dll";

		/// <summary>
		/// Get last algorithm error from Image Recognition Engine
		/// </summary>
		/// <param name="message">message by pointer</param>
		[DllImport("iimIRm.dll", EntryPoint = "GetLastErr")]
		public static extern int GetLastError(System.IntPtr message);

		/// <summary>
		/// Search image
		/// </summary>
		/// <param name="sourceImageName">Full path to source image</param>
		/// <param name="searchImageName">
		/// Full path to image what source image contain
		/// </param>
		/// <param name="confidenceLevel">
		/// Confidence level what you need to find image
		/// Value is greater than or equal to 0 and 
		/// Value is less than or equal to 255
		/// </param>
		/// <param name="x">X coordinate of matching</param>
		/// <param name="y">Y coordinate of matching</param>
		/// <param name="position">
		/// Start X and Y match from latest X and Y 
		/// (if you want to search only one match, give value -1)
		/// </param>
		/// <returns>
		/// SEARCH_SUCCESS = 1 Search( success )
		/// SEARCH_FAIL = -1 Search( fail )
		/// SEARCH_SMALL = -2 Source image is smaller then query image
		/// SEARCH_ARG = -3 Argument is wrong
		/// </returns>
		[DllImport("iimIRm.dll", EntryPoint = "GetMatch")]
		public static extern int GetMatch(System.IntPtr sourceImageName, System.IntPtr searchImageName,
			out int confidenceLevel, out int x, out int y, int position);

		/// <summary>
		/// Search all match image
		/// </summary>
		/// <param name="sourceImageName">Full path to source image</param>
		/// <param name="searchImageName">
		/// Full path to image what source image contain
		/// </param>
		/// <param name="confidenceLevel">
		/// Confidence level what you need to find image
		/// Value is greater than or equal to 0 and 
		/// Value is less than or equal to 255
		/// </param>
		/// <param name="buf">
		/// Pointer to buffer, which contain X, Y and Confidence level of all match images.
		/// Maximum size 256*3 (byte max count) + 2 (for len of records) = 770 bytes
		/// </param>
		/// <param name="len">Len of all match images</param>
		/// <returns>
		/// return code
		/// SEARCH_SUCCESS	1 Search( success )
		/// SEARCH_FAIL	-1 Search fail
		/// SEARCH_SMALL	-2 Source image is smaller then query image
		/// SEARCH_ARG	-3 Argument is wrong
		/// </returns>
		[DllImport("iimIRm.dll", EntryPoint = "GetMatchAll")]
		public static extern int GetMatchAll(System.IntPtr sourceImageName, System.IntPtr searchImageName,
			int confidenceLevel, System.IntPtr buf, out int len);

		/// <summary>
		/// Change computing image mode
		/// </summary>
		/// <param name="grayScaleMode">
		/// Gray scale mode. 
		/// if grayScaleMode is false then colored image mode.
		/// grayScaleMode is true then gray scale image mode
		/// </param>
		[DllImport("iimIRm.dll", EntryPoint = "Config")]
		public static extern void Config(bool grayScaleMode);
	}
}

/*
 * Declares three static extern entry points into one unmanaged library: one takes two file names
 * and two integers and returns ImageSearchErrorCodes, and two take no arguments and return a
 * short.
 */
using System.Runtime.InteropServices;
using valdaNia.Core.Entities.Enums;

namespace valdaNia.Core.Logic {
	public class ImageRecognitionApi {
		/// <summary>
		/// Declares iimir.dll entry points; ImageRecognitionWrapper calls iimIRm.dll instead.
		/// </summary>
		[DllImport("iimir.dll")]
		public static extern ImageSearchErrorCodes
		 ImageSearchV3(
			string mainImageFile,
			string templateImageFile,
			int confidenceLevel,
			int matchNumber);

		[DllImport("iimir.dll")]
		public static extern short getFinalXV3();

		[DllImport("iimir.dll")]
		public static extern short getFinalYV3();
	}
}

using System;
using System.Drawing;
using System.Threading;
using valdaNia.Core.Entities;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Helpers;

namespace valdaNia.Core.Logic {
	/// <summary>
	/// Image searching helper
	/// </summary>
	public class ImageSearch {
		/// <summary>
		/// Prototype of callback function that will be invoked after image search ended
		/// </summary>
		public delegate void OnSearchComplete(ImageMatchResult result, ImageMatchData[] data);
				
		/// <summary>
		/// Execute search operation and then invoke callback
		/// </summary>
		/// <param name="grayScale">Use Gray mode</param>
		/// <param name="sourceImageName">Source image name</param>
		/// <param name="searchImageName">Image to search</param>
		/// <param name="confidenceLevel">Confidence level</param>
		/// <param name="position">Position to return</param>
		/// <param name="completionCallback">Call back fire when operation is ended</param>
		public static void Execute(bool grayScale,
			string sourceImageName, string searchImageName, int confidenceLevel,
			int position, OnSearchComplete completionCallback) {
			Execute(grayScale, sourceImageName, searchImageName, confidenceLevel, position,
				Rectangle.Empty, completionCallback);
		}
		
		/// <summary>
		/// Execute search operation and then invoke completion callback
		/// </summary>
		/// <param name="grayScale">Use Gray mode</param>
		/// <param name="sourceImageName">Source image name</param>
		/// <param name="searchImageName">Image to search</param>
		/// <param name="confidenceLevel">Confidence level</param>
		/// <param name="position">Position to return, -1 for all results</param>
		/// <param name="subRegion">Search window. Empty for full search.</param>
		/// <param name="completionCallback">Call back fire when operation is ended</param>
		public static void Execute(bool grayScale,
			string sourceImageName, string searchImageName, int confidenceLevel,
			int position, Rectangle subRegion, OnSearchComplete completionCallback) {
			string dbgMsg =
				"ImageSearchHelper.Execute%nThreadId: {0}%n Img1: {1}%n Img2: {2}%n ";
			Logger.WriteDebug(dbgMsg, Thread.CurrentThread.ManagedThreadId,
				sourceImageName, searchImageName);
			// Config is static in the unmanaged engine, so the colour mode applies to every search
			// that follows, not just this one.
			ImageRecognitionWrapper.Config(grayScale);
			var result = new ImageMatchResult();
			ImageMatchData[] dataArray = null;
			using (var imageMatcher = new ImageMatcher()) {
				string errMsg = null;
				// Always searches for all matches; a single position is picked from the sorted
				// result afterwards.
				result.Status = imageMatcher.GetMatchAll(sourceImageName,
					searchImageName, confidenceLevel, subRegion, out dataArray);
				// A negative position keeps every match; otherwise the array is cut down to the
				// one entry at that index.
				if (position >= 0 && dataArray != null) {
					int count = dataArray.Length;
					if (position < count) {
						var buff = new[] { dataArray[position] };
						dataArray = new ImageMatchData[1];
						buff.CopyTo(dataArray, 0);
					} else {
						// An out-of-range position still yields a one-element array holding a
						// default entry, with status NotFound, so callers can index [0].
						dataArray = new ImageMatchData[1];
						dataArray[0] = new ImageMatchData();
						errMsg = string.Format(Strings.E_WrongMatchPositionToFind,
							position, count);
						result.Status = ImageMatchStatus.NotFound;
					}
				}
				// The position error takes precedence over any engine or matcher message.
				result.Message = errMsg ?? imageMatcher.LastError;
				// Read inside the using block, because LastTimeMatch resets the timestamps and the
				// matcher is disposed afterwards.
				result.Duration = imageMatcher.LastTimeMatch;
			}
			// The callback runs synchronously on the calling thread after the matcher is disposed.
			completionCallback(result, dataArray);
		}
	}
}

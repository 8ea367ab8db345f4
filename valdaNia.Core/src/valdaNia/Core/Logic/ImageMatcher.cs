using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using valdaNia.Core.Entities;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Helpers;

namespace valdaNia.Core.Logic {
	/// <summary>
	/// Api for performing image searches
	/// </summary>
	public class ImageMatcher : IDisposable {
		/// <summary>
		/// Constructor
		/// </summary>
		public ImageMatcher() {
		}

		/// <summary>
		/// Process exception from image recognition wrapper and set error
		/// </summary>
		private ImageMatchStatus HandleException(Exception e, string s) {
			// Keeps the message so LastError returns it ahead of the engine's own error until
			// mErrMsg is cleared again.
			mErrMsg = string.Format("{0}: {1}", s, e.Message);
			return ImageMatchStatus.InternalError;
		}

		/// <summary>
		/// Last error from image recognition engine or from manager
		/// </summary>
		public string LastError {
			get {
				// A message set by this class wins over the engine's error; only the region
				// overload of GetMatchAll resets it to empty.
				if (mErrMsg != string.Empty) {
					return mErrMsg;
				}
				string result;
				try {
					// The engine writes its message into the 256-byte buffer allocated for
					// mpLastError, which is read back below as a UTF-16 string.
					ImageRecognitionWrapper.GetLastError(mpLastError);
				} catch (Exception e) {
					HandleException(e, "Couldn't execute GetLastError");
					result = mErrMsg;
					return result;
				}
				result = Marshal.PtrToStringUni(mpLastError);
				return result;
			}
		}

		/// <summary>
		/// Make marshal image name and reset time
		/// </summary>
		private void InitializeImageMatch(string sourceImage, string searchImage) {
			mTurnOnTime = DateTime.Now;
			// Appends a terminator so the unmanaged side sees a null-terminated wide string.
			sourceImage += '\0';
			searchImage += '\0';
			// Two bytes per UTF-16 char plus one spare byte; e.g. "a.bmp" plus terminator is 6
			// chars, so 13 bytes are allocated and 12 are written.
			this.mpSourceImageName = Marshal.AllocHGlobal(sourceImage.Length * 2 + 1);
			this.mpSearchImageName = Marshal.AllocHGlobal(searchImage.Length * 2 + 1);
			Marshal.Copy(sourceImage.ToCharArray(), 0, mpSourceImageName, sourceImage.Length);
			Marshal.Copy(searchImage.ToCharArray(), 0, mpSearchImageName, searchImage.Length);
		}

		/// <summary>
		/// Search image. Find compare image
		/// </summary>
		/// <param name="sourceImage">Full path to source image</param>
		/// <param name="searchImage">Full path to image what source image contains</param>
		/// <param name="x">X coordinate of matching</param>
		/// <param name="y">Y coordinate of matching</param>
		/// <param name="confidenceLevel">
		/// Returns confidence level of matching
		/// </param>
		/// <param name="index">
		/// The index of image which will be inside returned buffer. 
		/// </param>
		/// <returns>Operation status <see cref="ImageMatchStatus"/></returns>
		public ImageMatchStatus GetMatch(string sourceImage, string searchImage, out int x, out int y,
			out int confidenceLevel, int index) {
			x = 0;
			y = 0;
			// Allocates both name buffers and records the start time; ReleaseResourceImageMatch
			// must follow on every path or the buffers leak.
			InitializeImageMatch(sourceImage, searchImage);
			ImageMatchStatus result;
			try {
				result = (ImageMatchStatus) ImageRecognitionWrapper.GetMatch(mpSourceImageName,
					mpSearchImageName, out confidenceLevel, out x, out y, index);
			} catch (Exception e) {
				confidenceLevel = 0;
				result = HandleException(e, "Couldn't execute GetMatch");
			}
			// Runs after the catch, so the name buffers are freed whether or not the call threw.
			ReleaseResourceImageMatch();
			mTurnOffTime = DateTime.Now;
			return result;
		}

		/// <summary>
		/// Search image. Find compare image
		/// </summary>
		/// <param name="imageSourceName">Full path to source image</param>
		/// <param name="imageSearchName">Full path to image what source image contains</param>
		/// <param name="confidenceLevel">
		/// Returns confidence level of matching
		/// </param>
		/// <param name="data">
		/// Returns collection of all match verify
		/// </param>
		/// <returns>Operation status <see cref="ImageMatchStatus"/></returns>
		public ImageMatchStatus GetMatchAll(string imageSourceName, string imageSearchName,
			int confidenceLevel, out ImageMatchData[] data) {
			InitializeImageMatch(imageSourceName, imageSearchName);
			data = null;
			// Allocate ideal size because if buffer size wasn't enough - an exception will be arosen
			this.mpBuffer = Marshal.AllocHGlobal(770);
			int bufferSize = 0;
			ImageMatchStatus result;
			try {
				result = (ImageMatchStatus) ImageRecognitionWrapper.GetMatchAll(mpSourceImageName,
					mpSearchImageName, confidenceLevel, mpBuffer, out bufferSize);
			} catch (Exception e) {
				result = HandleException(e, "Couldn't execute Get---MatchAll");
			}
			// Only a Found result has a filled buffer; for any other status data stays null.
			if (result == ImageMatchStatus.Found) {
				// Copy bytes from unmanaged buffer to managed
				var bytesArray = new byte[bufferSize];
				Marshal.Copy(mpBuffer, bytesArray, 0, bufferSize);
				using (var memStream =
					new MemoryStream(bytesArray)) {
					bytesArray = null;
					using (var reader = new BinaryReader(memStream)) {
						// The first byte is the record count, so at most 255 records are read,
						// each as three Int32 values.
						int s = reader.ReadByte();
						data = new ImageMatchData[s];
						for (int i = 0; i < s; i++) {
							data[i] = new ImageMatchData(
								reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32());
						}
						// Sort order comes from ImageMatchData's comparison, so callers that index
						// into data depend on it.
						Array.Sort(data);
					}
				}
			}
			ReleaseResourceImageMatch();
			mTurnOffTime = DateTime.Now;
			return result;
		}

		/// <summary>
		/// Search image. Find compare image
		/// </summary>
		/// <param name="imageSourceName">Full path to source image</param>
		/// <param name="imageSearchName">Full path to image what source image contains</param>
		/// <param name="confidenceLevel">
		/// Returns confidence level of matching
		/// </param>
		/// <param name="subRegion">Image sub region</param>
		/// <param name="data">
		/// Returns collection of all match verify
		/// </param>
		/// <returns>Operation status <see cref="ImageMatchStatus"/></returns>
		public ImageMatchStatus GetMatchAll(string imageSourceName, string imageSearchName,
			int confidenceLevel, Rectangle subRegion, out ImageMatchData[] data) {
			// An empty rectangle means search the whole image, so the plain overload is used
			// without cropping.
			if (subRegion == Rectangle.Empty) {
				return GetMatchAll(imageSourceName, imageSearchName, confidenceLevel, out data);
			}
			data = null;
			var status = ImageMatchStatus.Found;
			// Clears any earlier message so LastError reflects only this call.
			mErrMsg = string.Empty;
			string tempFileName;
			// Crop image
			using (var baseImage = new Bitmap(imageSourceName)) {
				Bitmap croppedImage;
				var pos = new Rectangle(0, 0, baseImage.Width, baseImage.Height);
				try {
					// The region must lie wholly inside the image; a region partly outside is
					// refused before Clone is called.
					if (!pos.Contains(subRegion) || !pos.IntersectsWith(subRegion)) {
						return ImageMatchStatus.RegionMoreImage;
					}
					croppedImage = baseImage.Clone(subRegion, baseImage.PixelFormat);
				} catch (OutOfMemoryException
				ex) {
					mErrMsg = ex.Message;
					// Clone throws OutOfMemoryException for some regions that do not fit the
					// bitmap, reported here as RegionMoreImage.
					return ImageMatchStatus.RegionMoreImage;
				} catch (ArgumentException
				ex2) {
					mErrMsg = ex2.Message;
					return ImageMatchStatus.RegionLessQuery;
				}
				// A random name keeps concurrent searches from writing to the same temp file.
				tempFileName = Path.ChangeExtension("valdaNiaRegion" + Path.GetRandomFileName(), "bmp");
				tempFileName = Path.Combine(Path.GetTempPath(), tempFileName);
				try {
					croppedImage.Save(tempFileName);
				} catch (Exception) {
					mErrMsg = string.Format("'{0}' was not saved", Path.GetFileName(tempFileName));
					status = ImageMatchStatus.InternalError;
				} finally {
					croppedImage.Dispose();
				}
			}
			if (status != ImageMatchStatus.InternalError) {
				// Search cropped image
				status = GetMatchAll(tempFileName, imageSearchName, confidenceLevel, out data);
				if (data != null) {
					foreach (ImageMatchData match in data) {
						// Matches were found in the cropped image, so the region's offset is added
						// back; e.g. a match at (5,7) in a region starting at (100,50) becomes
						// (105,57).
						match.X += subRegion.Left;
						match.Y += subRegion.Top;
					}
				}
				// Delete temp image
				try {
					// Deletion failures are ignored; the search result is returned regardless.
					File.Delete(tempFileName);
				} catch (Exception) {}
			}
			return status;
		}

		/// <summary>
		/// Get time last search image
		/// </summary>
		public TimeSpan LastTimeMatch {
			get {
				DateTime turnOffTime = mTurnOffTime;
				var result = turnOffTime - mTurnOnTime;
				// Reading resets both timestamps, so a second read without a new search returns a
				// near-zero span.
				mTurnOffTime = DateTime.Now;
				mTurnOnTime = DateTime.Now;
				return result;
			}
		}

		/// <summary>
		/// Release all memory which using when make image search
		/// </summary>
		private void ReleaseResourceImageMatch() {
			if (this.mpBuffer != IntPtr.Zero) {
				Marshal.FreeHGlobal(this.mpBuffer);
				this.mpBuffer = IntPtr.Zero;
			}
			if (mpSourceImageName != IntPtr.Zero) {
				Marshal.FreeHGlobal(this.mpSourceImageName);
				this.mpSourceImageName = IntPtr.Zero;
			}
			if (mpSearchImageName != IntPtr.Zero) {
				Marshal.FreeHGlobal(this.mpSearchImageName);
				this.mpSearchImageName = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Release all resource this object
		/// </summary>
		public void Dispose() {
			ReleaseResourceImageMatch();
			// mpLastError is allocated once per instance and freed only here, so the instance must
			// not be used after Dispose.
			Marshal.FreeHGlobal(this.mpLastError);
		}

		#region Data

		/// <summary>
		/// Marshal image source image name 
		/// </summary>
		private IntPtr mpSourceImageName = IntPtr.Zero;

		/// <summary>
		/// Marshal image search image name 
		/// </summary>
		private IntPtr mpSearchImageName = IntPtr.Zero;

		/// <summary>
		/// Buffer with all match images (image match data like a X, Y, ConfidenceLevel)
		/// </summary>
		private IntPtr mpBuffer = IntPtr.Zero;

		/// <summary>
		/// Last error from image recognition engine
		/// </summary>
		private IntPtr mpLastError = Marshal.AllocHGlobal(256);

		/// <summary>
		/// Error message (from image recognition and from valdaNia)
		/// </summary>
		private string mErrMsg = String.Empty;

		/// <summary>
		/// Turn on image searching
		/// </summary>
		private DateTime mTurnOnTime = DateTime.Now;

		/// <summary>
		/// Turn off image searching
		/// </summary>
		private DateTime mTurnOffTime = DateTime.Now;

		#endregion
	}
}

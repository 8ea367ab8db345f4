/*
 * Finds every occurrence of a template image in a source image through the native GetAllMatches
 * call. It converts the result into an ImageMatchStatus and an ImageMatchData array. The
 * sub-region overload crops the source into a temporary bitmap, runs the plain overload on that
 * file, then shifts the found coordinates back into source-image space. Error text is kept in
 * LastError for the caller to read after either call.
 */
using System;
using System.Collections.Generic;

using valdaNia.Core.Entities;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Helpers;
using System.Drawing;
using System.IO;

	namespace valdaNia.Core.Logic
{
	public class OpencvMatcher : IDisposable
	{
		private string _lastError;

		private DateTime _beforeTimeMatch = DateTime.Now;
		private DateTime _afterTimeMatch = DateTime.Now;
		private bool disposed = false;

		public OpencvMatcher()
		{
		}

		/// <summary>
		/// Returns the time between the two stamps and resets both to now. After a read at t0 and a
		/// match ending at t0 + 300 ms, the next read returns 300 ms, and an immediate second read
		/// returns zero.
		/// </summary>
		public TimeSpan LastTimeMatch {
			get {
				var diff = _afterTimeMatch - _beforeTimeMatch;
				_beforeTimeMatch = _afterTimeMatch = DateTime.Now;
				return diff;
			}
		}

		/// <summary>
		/// Null until something is first recorded; a successful native match sets it to empty, and
		/// a failure sets it to the error text.
		/// </summary>
		public string LastError
		{
			get
			{
				return _lastError;
			}
		}

		private void SetLastError(string value)
		{
			_lastError = value;
		}

		public ImageMatchStatus GetMatchAll(string imageSourceName, string imageSearchName, int confidenceLevel, Rectangle subRegion, out ImageMatchData[] data, ImageSearchAlgorithm algorithm)
		{
			ImageMatchStatus status = ImageMatchStatus.NotFound;
			data = null;
			string sourceImageName = imageSourceName;
			// Rectangle.Empty skips cropping and searches the whole image; any other region must
			// lie wholly inside the source bitmap.
			if (subRegion != Rectangle.Empty)
			{
				using (var sourceImage = new Bitmap(imageSourceName))
				{
					Bitmap subImage;
					try
					{
						var sourceImageRect = new Rectangle(0, 0, sourceImage.Width, sourceImage.Height);
						if (!sourceImageRect.Contains(subRegion) || !sourceImageRect.IntersectsWith(subRegion))
						{
							return ImageMatchStatus.RegionOutside;
						}
						// Clone failures map to distinct statuses: OutOfMemoryException to
						// RegionMoreImage and ArgumentException to RegionLessQuery.
						subImage = sourceImage.Clone(subRegion, sourceImage.PixelFormat);
					}
					catch (OutOfMemoryException exc)
					{
						SetLastError(exc.Message);
						return ImageMatchStatus.RegionMoreImage;
					}
					catch (ArgumentException exc)
					{
						SetLastError(exc.Message);
						return ImageMatchStatus.RegionLessQuery;
					}

					// A random name under the temp directory, with the ML_sub_ prefix and a .bmp
					// extension, holds the cropped image for the search.
					sourceImageName = Path.ChangeExtension("ML_sub_" + Path.GetRandomFileName(), ".bmp");
					sourceImageName = Path.Combine(Path.GetTempPath(), sourceImageName);
					try
					{
						subImage.Save(sourceImageName);
					}
					catch (Exception exc)
					{
						SetLastError(exc.Message);
						status = ImageMatchStatus.InternalError;
					}
					finally
					{
						subImage.Dispose();
					}
				}
			}

			// A failed save of the crop skips the search, and the call returns InternalError.
			if (status != ImageMatchStatus.InternalError)
			{
				status = GetMatchAll(sourceImageName, imageSearchName, confidenceLevel, out data, algorithm);
				if (data != null)
				{
					// Adding the region's corner maps crop coordinates back to the source image.
					// For example, a region at (100, 50) and a match at (10, 20) give (110, 70).
					// The placeholder item returned on failure is shifted too.
					foreach (var item in data)
					{
						item.X = item.X + subRegion.Left;
						item.Y = item.Y + subRegion.Top;
					}
				}
				// A failed delete only overwrites LastError; the search status is returned
				// unchanged.
				try
				{
					File.Delete(sourceImageName);
				}
				catch (Exception exc)
				{
					SetLastError(exc.Message);
				}
			}

			return status;
		}

		public ImageMatchStatus GetMatchAll(string imageSourceName, string imageSearchName, int confidenceLevel, out ImageMatchData[] data, ImageSearchAlgorithm algorithm)
		{
			ImageMatchStatus status;
			int i;
			ImageSearchErrorCodes errorCode = ImageSearchErrorCodes.IR_STATUS_MATCH_NOT_FOUND;
			// matchesCount goes to the native call as the capacity of this 16-entry buffer and is
			// read back as the number of entries filled.
			OpencvWrapper.Match[] matches = new OpencvWrapper.Match[16];
			int matchesCount = 16;
			try
			{
				status = ImageMatchStatus.NotFound;
				// ImageSearchAlgorithm values sit one above the native Method values, so an
				// algorithm whose integer value is 1 maps to MatchTemplate (0).
				var method = (OpencvWrapper.Method)((int)algorithm - 1);
				errorCode = (ImageSearchErrorCodes)OpencvWrapper.GetAllMatches(imageSourceName, imageSearchName, confidenceLevel, matches, ref matchesCount, method);
			}
			catch (Exception ex)
			{
				SetLastError(ex.Message);
				status = ImageMatchStatus.InternalError;
				errorCode = ImageSearchErrorCodes.IR_STATUS_INTERNAL_ERROR;
			}
			// errorCode is set to the internal error code if the native call throws, so an
			// exception still takes the failure branch.
			if ((int)errorCode == 0)
			{
				// Zero means success. Each Match is converted by ImageMatchData's explicit cast,
				// and the array is sorted by that type's own ordering.
				data = new ImageMatchData[matchesCount];
				for (i = 0; i < matchesCount; i++)
				{
					data[i] = (ImageMatchData)matches[i];
				}
				Array.Sort(data);
				status = ImageMatchStatus.Found;
				SetLastError(string.Empty);
			}
			else
			{
				SetLastError(EnumUtils.GetEnumDescription(errorCode));
				// On failure, callers of this overload get a one-element array holding a default
				// ImageMatchData, never null.
				data = new ImageMatchData[] { new ImageMatchData() };
				// Codes not listed keep the status set earlier, which is NotFound; an exception
				// maps to InternalError through its error code.
				switch (errorCode)
				{
					case ImageSearchErrorCodes.IR_STATUS_MATCH_NOT_FOUND:
						status = ImageMatchStatus.NotFound;
						break;
					case ImageSearchErrorCodes.IR_STATUS_FILE_IMAGE_NOT_FOUND:
						status = ImageMatchStatus.FileNotFound;
						break;
					case ImageSearchErrorCodes.IR_STATUS_IMAGE_ILLEGAL_SIZE:
						status = ImageMatchStatus.IllegalImageSize;
						break;
					case ImageSearchErrorCodes.IR_STATUS_INTERNAL_ERROR:
						status = ImageMatchStatus.InternalError;
						break;
				}
			}

			_afterTimeMatch = DateTime.Now;
			return status;
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				this.disposed = true;
			}
		}

		void IDisposable.Dispose()
		{
			this.Dispose(true);
		}

		private sealed class MatchComparer : IComparer<OpencvWrapper.Match>
		{
			public int Compare(OpencvWrapper.Match first, OpencvWrapper.Match second)
			{
				if (first.Y == second.Y)
				{
					return first.X - second.X;
				}
				return first.Y - second.Y;
			}
		}
	}
}

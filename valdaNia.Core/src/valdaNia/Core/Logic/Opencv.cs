/*
 * Runs one image search synchronously and hands the outcome to a callback. It times
 * OpencvMatcher.GetMatchAll and copies the status, the LastError text and the elapsed time into an
 * ImageMatchResult. It then disposes the matcher, attaches the match data and invokes the callback
 * before returning.
 */
using System;
using System.Diagnostics;
using System.Drawing;

using valdaNia.Core.Entities;
using valdaNia.Core.Entities.Enums;

namespace valdaNia.Core.Logic
{
	public class Opencv
	{
		public delegate void OnSearchComplete(ImageMatchResult result);

		public static void Execute(string sourceImageName, string searchImageName, int confidenceLevel, Rectangle subRegion, ImageSearchAlgorithm algorithm, OnSearchComplete completionCallback)
		{
			ImageMatchResult imageMatchResult = new ImageMatchResult();
			ImageMatchData[] dataset = null;
			OpencvMatcher opencvMatcher = new OpencvMatcher();
			try
			{
				var sw = new Stopwatch();
				sw.Start();
				imageMatchResult.Status = opencvMatcher.GetMatchAll(sourceImageName, searchImageName, confidenceLevel, subRegion, out dataset, algorithm);
				sw.Stop();
				imageMatchResult.Message = opencvMatcher.LastError;
				imageMatchResult.Duration = sw.Elapsed;
			}
			finally
			{
				((IDisposable)opencvMatcher).Dispose();
			}
			imageMatchResult.Data = dataset;
			// If anything in the try block throws, the matcher is still disposed, but this
			// callback is never reached.
			completionCallback(imageMatchResult);
		}
	}
}

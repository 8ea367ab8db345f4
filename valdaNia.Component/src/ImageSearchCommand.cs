/*
 * Searches a freshly captured screenshot for a template image and stores the found point in the
 * execution context through amo, or (-1, -1) on failure. Search parameters come lazily from the
 * regex match groups, pass through akc().afp, are validated and cached in nullable fields, and
 * each has a setter that overrides parsing. ExecuteCore reads them on the calling thread and
 * derives an optional search rectangle. It then runs the search on a BackgroundWorker whose
 * OnDoWork picks the native finder or the result dispatcher by search mode, and it deletes the
 * screenshot once the worker step ends.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using valdaNia.Core.Common;
using valdaNia.Core.WindowManager;
using valdaNia.Core.WindowManager.Bitmaps;
using valdaNia.Core.WindowManager.Logic;

internal class ImageSearchCommand : PageStep
{
	private sealed class SearchWorkerState
	{
		public BackgroundWorker worker;

		public bool IsWorkerNotBusy()
		{
			return !worker.IsBusy;
		}
	}

	private sealed class WorkerResultHolder
	{
		public SearchWorkerState state;
		public object result;

		public void OnWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			result = e.Result;
		}
	}

	private sealed class SearchParameters
	{
		public ResultInfo report;
		public VersionTriple match;
		public ImageSearchCommand owner;
		public string targetImagePath;
		public int searchTolerance;
		public int searchOccurrence;

		/// <summary>
		/// Callback for RunAndDispatch; occurrence is 1-based, so occurrence 2 with three matches
		/// keeps matches[1], while occurrence 4 with three matches throws ImageNotFound. The report
		/// is stored even when matches is null.
		/// </summary>
		public void OnImageFound(ResultInfo result, VersionTriple[] matches)
		{
			if (matches != null)
			{
				if (searchOccurrence > matches.Length)
				{
					string format = StringTable.act(-1313112911);
					object[] obj = new object[4]
					{
						searchOccurrence,
						matches.Length,
						targetImagePath,
						searchTolerance
					};
					throw new SaveAsException(owner, string.Format(format, obj), ErrorCode.ImageNotFound);
				}
				match = matches[searchOccurrence - 1];
			}
			report = result;
		}
	}

	private static Regex pattern;

	private int? occurrence;

	private string imagePath;

	private int? tolerance;

	private SearchMode? searchMode;

	private Rectangle searchArea;

	private string screenshotPath;

	public override string GetName()
	{
		return StringTable.act(-1313113042);
	}

	protected override Regex CreatePattern()
	{
		if (pattern == null)
		{
			pattern = new Regex(StringTable.act(-1313113028), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
		}
		return pattern;
	}

	protected string GetScreenshotPath()
	{
		return screenshotPath;
	}

	protected void SetScreenshotPath(string file)
	{
		screenshotPath = file;
	}

	public int GetOccurrence()
	{
		if (occurrence == null)
		{
			string input = GetMatchGroups()[StringTable.act(-1313112244)].Value ?? string.Empty;
			input = MacroHost.GetInstance().GetAutomationHost().akc().afp(input, false);
			// Only positive integers are accepted; empty or non-numeric text throws
			// ScriptException.
			if (!int.TryParse(input, out var result) || result <= 0)
			{
				throw new ScriptException(StringTable.act(-1313112254));
			}
			occurrence = result;
		}
		if (occurrence == null)
		{
			return 1;
		}
		return occurrence.Value;
	}

	public void SetOccurrence(int value)
	{
		occurrence = value;
	}

	public string GetImagePath()
	{
		// An empty result is not cached, so an empty group is re-read on every call.
		if (string.IsNullOrEmpty(imagePath))
		{
			imagePath = GetMatchGroups()[StringTable.act(-1313112306)].Value ?? string.Empty;
			imagePath = StringExtensions.DecodeRegexPattern(imagePath, false);
			imagePath = MacroHost.GetInstance().GetAutomationHost().akc().afp(imagePath, false);
		}
		// A relative path is joined to the folder from bgm(); the stored path is then rooted, so
		// later calls leave it unchanged.
		if (!Path.IsPathRooted(imagePath))
		{
			imagePath = Path.Combine(MacroHost.GetInstance().GetEventLog().bgm(), imagePath);
		}
		return imagePath;
	}

	public void SetImagePath(string value)
	{
		imagePath = value;
	}

	public int GetTolerance()
	{
		if (!tolerance.HasValue)
		{
			string input = GetMatchGroups()[StringTable.act(-1313112318)].Value ?? string.Empty;
			input = MacroHost.GetInstance().GetAutomationHost().akc().afp(input, false);
			// Tolerance must be in 1..100, so 0, 101 or a non-number throws ScriptException.
			if (!int.TryParse(input, out var result) || result <= 0 || result > 100)
			{
				throw new ScriptException(StringTable.act(-1313112301));
			}
			tolerance = result;
		}
		if (!tolerance.HasValue)
		{
			return 0;
		}
		return tolerance.Value;
	}

	public void SetTolerance(int value)
	{
		tolerance = value;
	}

	public SearchMode GetSearchMode()
	{
		if (!searchMode.HasValue)
		{
			string text = GetMatchGroups()[StringTable.act(-1313112378)].Value ?? string.Empty;
			text = MacroHost.GetInstance().GetAutomationHost().akc().afp(text, false);
			// Only text equal to the table string after upper-casing selects Native; anything
			// else, including an empty group, selects Standard.
			searchMode = ((text.ToUpperInvariant() == StringTable.act(-1313121634)) ? SearchMode.Native : SearchMode.Standard);
		}
		if (!searchMode.HasValue)
		{
			return SearchMode.Standard;
		}
		return searchMode.Value;
	}

	public void SetSearchMode(SearchMode value)
	{
		searchMode = value;
	}

	private Point FindWithNativeFinder(string desktopPath, string imagePath, int matchLevel, int task)
	{
		if (!File.Exists(desktopPath))
		{
			throw new FileNotFoundException(string.Format(StringTable.act(-1313112362), desktopPath));
		}
		if (!File.Exists(imagePath))
		{
			throw new FileNotFoundException(string.Format(StringTable.act(-1313112362), imagePath));
		}
		Stopwatch stopwatch = new Stopwatch();
		stopwatch.Start();
		NativeSearchResult result = NativeImageFinder.bws(desktopPath, imagePath, matchLevel, task);
		stopwatch.Stop();
		// Coordinates are read from bwt and bwu after the call but returned only for Found; every
		// other result code maps to an exception.
		Point point = new Point((int)NativeImageFinder.bwt(), (int)NativeImageFinder.bwu());
		switch (result)
		{
		case NativeSearchResult.Found:
			return point;
		case NativeSearchResult.NotFound:
			throw new SaveAsException(this, string.Format(StringTable.act(-1313112437), matchLevel), -1800);
		case NativeSearchResult.InvalidImage:
			throw new EngineException(StringTable.act(-1313112457));
		case NativeSearchResult.InvalidScreenshot:
			throw new EngineException(StringTable.act(-1313112534));
		case NativeSearchResult.OutOfMemory:
			throw new EngineException(StringTable.act(-1313112527));
		case NativeSearchResult.UnknownError:
			throw new EngineException(StringTable.act(-1313113618));
		default:
			throw new ArgumentException();
		}
	}

	private Point FindWithDispatcher(string desktopPath, string imagePath, int minSimilarity, int taskNumber, Rectangle screenArea)
	{
		SearchParameters parameters = default(SearchParameters);
		parameters = new SearchParameters();
		parameters.targetImagePath = imagePath;
		parameters.searchTolerance = minSimilarity;
		parameters.searchOccurrence = taskNumber;
		parameters.owner = this;
		if (!File.Exists(desktopPath))
		{
			throw new FileNotFoundException(string.Format(StringTable.act(-1313112362), desktopPath));
		}
		if (!File.Exists(parameters.targetImagePath))
		{
			throw new FileNotFoundException(string.Format(StringTable.act(-1313112362), parameters.targetImagePath));
		}
		parameters.report = null;
		parameters.match = new VersionTriple();
		// The first argument is true for tolerances of 90 or less; the switch below reads the
		// report and match that OnImageFound stored.
		ResultDispatcher.RunAndDispatch(minSimilarity <= 90, desktopPath, parameters.targetImagePath, parameters.searchTolerance, -1, screenArea, parameters.OnImageFound);
		switch (parameters.report.acd)
		{
		case ResultKind.Found:
			// The chosen match's Major and Minor become the point's X and Y.
			return new Point(parameters.match.Major, parameters.match.Minor);
		case ResultKind.NotFound:
			throw new SaveAsException(this, string.Format(StringTable.act(-1313113609), parameters.targetImagePath, parameters.searchTolerance), ErrorCode.ImageNotFound);
		case ResultKind.LoadFailed:
			throw new SaveAsException(this, string.Format(StringTable.act(-1313113675), parameters.report.ace), -1820, false);
		case ResultKind.CaptureFailed:
		case ResultKind.CaptureTimeout:
		case ResultKind.CaptureDenied:
			throw new SaveAsException(this, string.Format(StringTable.act(-1313113749), parameters.report.ace), -1830, false);
		case ResultKind.EngineUnavailable:
			throw new EngineException(StringTable.act(-1313113766));
		case ResultKind.Cancelled:
			throw new SaveAsException(this, StringTable.act(-1313113849), -1840, false);
		case ResultKind.EngineError:
			throw new EngineException(string.Format(StringTable.act(-1313113862), parameters.report.ace));
		default:
			throw new ArgumentException();
		}
	}

	protected override void Execute()
	{
		// ExecuteCore receives true only for the valdaNia browser and component product kinds and
		// passes it on to CaptureScreenshotFile.
		bool e = MacroHost.GetProductKind() == BrowserKind.valdaNiaBrowser || MacroHost.GetProductKind() == BrowserKind.valdaNiaComponent;
		ExecuteCore(e);
	}

	protected virtual void ExecuteCore(bool bmpFile)
	{
		ExecutionContext context = MacroHost.GetInstance().GetAutomationHost();
		SetScreenshotPath(BrowserScreenshots.CaptureScreenshotFile(bmpFile));
		// Calling the getters here parses, validates and caches the parameters on the calling
		// thread, so bad input throws before any worker starts and OnDoWork reads cached values.
		GetImagePath();
		GetOccurrence();
		GetSearchMode();
		GetTolerance();
		// When both corner points are empty, Rectangle.Empty is passed on as the search area.
		if (context.ahn == Point.Empty && context.aho == Point.Empty)
		{
			searchArea = Rectangle.Empty;
		}
		else
		{
			// The bitmap is disposed right after its size is read, so the screenshot file is not
			// held open during the search or the final delete.
			using (Bitmap bitmap = new Bitmap(GetScreenshotPath()))
			{
				searchArea = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
			}
			// A zero coordinate falls back to the screenshot edge; for example, a 1920x1080
			// screenshot with ahn (100, 0) and aho (0, 500) gives X 100, Y 0, width 1820, height
			// 500.
			int left = ((context.ahn.X == 0) ? searchArea.Left : context.ahn.X);
			int top = ((context.ahn.Y == 0) ? searchArea.Top : context.ahn.Y);
			int right = ((context.aho.X == 0) ? searchArea.Right : context.aho.X);
			int bottom = ((context.aho.Y == 0) ? searchArea.Bottom : context.aho.Y);
			searchArea.X = left;
			searchArea.Y = top;
			if (right < left || bottom < top)
			{
				throw new ScriptException(StringTable.act(-1313113896));
			}
			searchArea.Width = right - left;
			searchArea.Height = bottom - top;
		}
		try
		{
			SearchWorkerState workerState = default(SearchWorkerState);
			workerState = new SearchWorkerState();
			workerState.worker = new BackgroundWorker();
			try
			{
				WorkerResultHolder holder = default(WorkerResultHolder);
				holder = new WorkerResultHolder();
				holder.state = workerState;
				holder.result = null;
				workerState.worker.WorkerSupportsCancellation = true;
				workerState.worker.DoWork += OnDoWork;
				workerState.worker.RunWorkerCompleted += holder.OnWorkerCompleted;
				// The command itself is the worker argument, which is how the static OnDoWork
				// reaches it.
				workerState.worker.RunWorkerAsync(this);
				// Waits with 10000.0 as the limit; if the worker is still busy afterwards, it is
				// asked to cancel, and the checks below use whatever result has arrived.
				MacroHost.GetInstance().GetEventRouter().WaitUntil(() => !workerState.worker.IsBusy, 10000.0, true, true);
				if (workerState.worker.IsBusy)
				{
					workerState.worker.CancelAsync();
				}
				// The worker hands back failures as its Result, so a search exception is rethrown
				// here after the point is set to (-1, -1).
				if (holder.result is Exception error)
				{
					context.amo(new Point(-1, -1));
					throw error;
				}
				// No result means the worker did not complete in time or neither mode branch ran,
				// and this is reported like a failed search with code -1800.
				if (holder.result == null)
				{
					context.amo(new Point(-1, -1));
					throw new SaveAsException(this, StringTable.act(-1313114043), -1800);
				}
				context.amo((Point)holder.result);
			}
			finally
			{
				if (workerState.worker != null)
				{
					workerState.worker.Dispose();
				}
			}
		}
		finally
		{
			// The screenshot is deleted whether the worker step succeeds or throws.
			File.Delete(GetScreenshotPath());
		}
	}

	/// <summary>
	/// Runs on the worker thread. Every exception is caught and stored as e.Result, so Error stays
	/// null and the completion handler can read Result without it throwing.
	/// </summary>
	private static void OnDoWork(object sender, DoWorkEventArgs e)
	{
		ImageSearchCommand command = e.Argument as ImageSearchCommand;
		if (command == null)
		{
			e.Result = new ArgumentNullException(StringTable.act(-1313114231));
			return;
		}
		try
		{
			switch (command.GetSearchMode())
			{
			case SearchMode.Native:
				e.Result = command.FindWithNativeFinder(command.GetScreenshotPath(), command.GetImagePath(), command.GetTolerance(), command.GetOccurrence());
				break;
			case SearchMode.Standard:
				e.Result = command.FindWithDispatcher(command.GetScreenshotPath(), command.GetImagePath(), command.GetTolerance(), command.GetOccurrence(), command.searchArea);
				break;
			}
		}
		catch (Exception ex)
		{
			e.Result = ex;
		}
	}
}

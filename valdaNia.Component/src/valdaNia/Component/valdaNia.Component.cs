/*
 * Hosts a browser-driven macro player as a WinForms control and relays the shared MacroManager
 * singleton's activity to the host as its own events. Instances come only from Create, which
 * checks a license key before the private constructor builds the tabbed browser and subscribes to
 * the manager's mode and download events. Play resolves a macro from inline code or a file path,
 * attaches the player handlers for that run only, and plays it through PlayLoopM. After the run it
 * copies timing data into PerformanceData. Status, mode and error values are cached in properties
 * before each event fires, so handlers can read them from the sender.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using valdaNia.Component.EventHelpers;
using valdaNia.Core.Entities;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;
using valdaNia.Core.Logic;
using valdaNia.Core.Logic.MacroCommands;
using valdaNia.Core.Properties;
using valdaNia.TabbedBrowser.WinUI;

namespace valdaNia.Component
{
	public sealed class valdaNiaControl : UserControl
	{
		/// <summary>
		/// Tabbed browser docked over the whole control; macros act on its active tab.
		/// </summary>
		private TabBrowserControl BrowserControl;

		/// <summary>
		/// Macro resolved by the latest Play call, replaced on each call.
		/// </summary>
		private Macro Macro;

		/// <summary>
		/// Counts PlayLoopM calls over this control's lifetime, and InvalidMacro uses it to decide
		/// when to navigate.
		/// </summary>
		private int playerCounter;

		private IContainer components;

		public event MacroErrorOccurredEventHandler MacroErrorOccurred;

		public event MasterPasswordRequestedEventHandler MasterPasswordRequested;

		public event BrowserStatusUpdatedEventHandler BrowserStatusUpdated;

		public event PlayerStatusUpdatedEventHandler PlayerStatusUpdated;

		public event BrowserResizeEventHandler BrowserResize;

		public event PlayerModeChangedEventHandler PlayerModeChanged;

		public event TopMostRequiredEventHandler TopMostRequired;

		public event FileDownloadEventHandler FileDownload;

		public event PromptEventHandler Prompt;

		/// <summary>
		/// Filled by Play after each run, keyed by timer name; GetPerformanceData reads entries by
		/// position.
		/// </summary>
		public Dictionary<string, TimeSpan> PerformanceData
		{
			get;
			private set;
		}

		/// <summary>
		/// These three read through to the shared player, so they hold the latest run's results,
		/// including errors set by OnMacroErrorOccurred.
		/// </summary>
		public List<string> ExtractedValues => MacroManager.Instance.Player.ExtractedValues;

		public int ErrorCode => MacroManager.Instance.Player.ErrorCode;

		public string ErrorText => MacroManager.Instance.Player.ErrorText;

		public string BrowserStatus
		{
			get;
			private set;
		}


		public string PlayerStatus
		{
			get;
			private set;
		}


		public PlaybackModes PlayerMode
		{
			get;
			private set;
		}

		/// <summary>
		/// Stores the message and code on the player before raising the event, so a handler reading
		/// ErrorText or ErrorCode sees this error.
		/// </summary>
		private void OnMacroErrorOccurred(string message, int errorCode)
		{
			MacroManager.Instance.Player.ErrorText = message;
			MacroManager.Instance.Player.ErrorCode = errorCode;
			this.MacroErrorOccurred?.Invoke(this, EventArgs.Empty);
		}

		private void OnMasterPasswordRequested(MasterPasswordEventArgs e)
		{
			this.MasterPasswordRequested?.Invoke(this, e);
		}

		private void OnBrowserStatusUpdated(string browserStatus)
		{
			BrowserStatus = browserStatus;
			this.BrowserStatusUpdated?.Invoke(this, EventArgs.Empty);
		}

		private void OnBrowserResize(Size browserSize)
		{
			this.BrowserResize?.Invoke(this, new BrowserResizeEventArgs(browserSize));
		}

		private void OnBrowserTopMost(bool browserTopMost)
		{
			this.TopMostRequired?.Invoke(this, new BrowserTopMostEventArgs(browserTopMost));
		}

		private void OnPlayerStatusUpdated(string playerStatus)
		{
			PlayerStatus = playerStatus;
			this.PlayerStatusUpdated?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Only Play and Pause have their own states; any other manager mode is reported as Idle.
		/// </summary>
		private void OnPlayerModeChanged(PlayRecordMode mode)
		{
			switch (mode)
			{
				case PlayRecordMode.Play:
					PlayerMode = PlaybackModes.Playing;
					break;
				case PlayRecordMode.Pause:
					PlayerMode = PlaybackModes.Paused;
					break;
				default:
					PlayerMode = PlaybackModes.Idle;
					break;
			}
			this.PlayerModeChanged?.Invoke(this, EventArgs.Empty);
		}

		private void OnFileDownload(long downloadSize, long downloadedBytes, DownloadStatus downloadStatus)
		{
			this.FileDownload?.Invoke(this, new FileDownloadEventArgs(downloadSize, downloadedBytes, downloadStatus));
		}

		/// <summary>
		/// With no host handler there is no way to answer a prompt, so this throws, naming the
		/// command and its 1-based position (Index 0 is shown as 1).
		/// </summary>
		private void OnPrompt(object sender, PromptEventArgs e)
		{
			if (this.Prompt != null)
			{
				this.Prompt(sender, e);
				return;
			}
			Command command = sender as Command;
			throw new NotImplementedException(string.Format(Resources.OnPrompt_NoSubscribersException, command?.ToString(), command?.Index + 1));
		}

		/// <summary>
		/// Private, so Create and its license check are the only way to build the control.
		/// </summary>
		private valdaNiaControl()
		{
			InitializeComponent();
			FrameworkInit();
		}

		/// <summary>
		/// The manager event subscriptions are added for each constructed control on the shared
		/// singleton; each handler bails out once the handle is gone or the control is disposed.
		/// </summary>
		private void FrameworkInit()
		{
			Dock = DockStyle.Fill;
			PerformanceData = new Dictionary<string, TimeSpan>();
			BrowserControl = new TabBrowserControl
			{
				Parent = this,
				Dock = DockStyle.Fill
			};
			// Ensure handle is created before Invoke
			if (!IsHandleCreated)
			{
				_ = Handle;
			}
			// The download handlers below marshal to the UI thread through InvokeHelper, which
			// needs the handle created above.
			UserAgentHelper.SetDefaultUserAgent(false);
			MacroManager.Instance.Player.SilentMode = true;
			BrowserControl.UpdateBrowserStatus += BrowserControl_UpdateBrowserStatus;
			MacroManager.Instance.ModeChanged += delegate (object sender, ModeChangedEventArgs e)
			{
				if (!IsHandleCreated || IsDisposed)
				{
					return;
				}
				OnPlayerModeChanged(e.Mode);
			};
			MacroManager.Instance.DownloadManager.StartingDownloads += delegate
			{
				if (!IsHandleCreated || IsDisposed)
				{
					return;
				}
				InvokeHelper.InvokeIfRequired(this, delegate
				{
					OnFileDownload(0L, 0L, DownloadStatus.Starting);
				});
			};
			MacroManager.Instance.DownloadManager.FinishedDownloads += delegate
			{
				if (!IsHandleCreated || IsDisposed)
				{
					return;
				}
				InvokeHelper.InvokeIfRequired(this, FinishedDownloads_InvokeIfRequired);
			};
			MacroManager.Instance.DownloadManager.DownloadProgress += delegate (object sender, Core.Helpers.DownloadProgressEventArgs e)
			{
				if (!IsHandleCreated || IsDisposed)
				{
					return;
				}
				InvokeHelper.InvokeIfRequired(this, delegate
				{
					OnFileDownload(e.DownloadSize, e.DownloadedBytes, DownloadStatus.InProgress);
				});
			};
		}

		/// <summary>
		/// Builds the macro through the supplied delegate only after InvalidMacro runs, then
		/// reloads it and starts a single play; returns the player's code, or -1100 when a
		/// MacroLoadException is thrown while building or reloading.
		/// </summary>
		private int PlayLoopM(Func<Macro> MacroPlayCode, int repeatCount)
		{
			MacroPlayer player = MacroManager.Instance.Player;
			try
			{
				InvalidMacro();
				Macro = MacroPlayCode();
				Macro.Reload();
				MacroManager.Instance.Mode = PlayRecordMode.Play;
				player.RepeatCount = repeatCount;
				return player.Play(Macro, false);
			}
			catch (MacroLoadException ex)
			{
				player.ErrorText = ex.Message;
				OnMacroErrorOccurred(ex.Message, -1100);
				return player.ErrorCode = -1100;
			}
		}

		/// <summary>
		/// Navigates the active tab on some calls before playback. With calls counted from 1, call
		/// 1 waits 5000 via WaitHelper, call 25 waits 10000 then steps back, and every multiple of
		/// 50 (50, 100, …) waits 15000 then steps back.
		/// </summary>
		private void InvalidMacro()
		{
			playerCounter++;
			CustomWebBrowser activeWebBrowser = BrowserControl.ActiveWebBrowser;
			if (playerCounter == 1)
			{
				activeWebBrowser.Navigate("http://www.vendor.example");
				MacroManager.Instance.WaitHelper.Wait(5000.0, false);
			}
			if (playerCounter == 25)
			{
				activeWebBrowser.Navigate("http://www.vendor.example");
				MacroManager.Instance.WaitHelper.Wait(10000.0, false);
				if (activeWebBrowser.CanGoBack)
				{
					activeWebBrowser.GoBack();
				}
			}
			if (playerCounter % 50 == 0)
			{
				activeWebBrowser.Navigate("http://www.vendor.example");
				MacroManager.Instance.WaitHelper.Wait(15000.0, false);
				if (activeWebBrowser.CanGoBack)
				{
					activeWebBrowser.GoBack();
				}
			}
		}
	
		private void MacroManager_StatusChanged(object sender, EventArgs e)
		{
			if (!IsHandleCreated || IsDisposed)
			{
				return;
			}
			OnPlayerStatusUpdated(MacroManager.Instance.StatusText);
		}

		private void MacroManager_MacroExceptionOccurred(object sender, MacroExceptionOccurredEventArgs e)
		{
			if (!IsHandleCreated || IsDisposed)
			{
				return;
			}
			OnMacroErrorOccurred(e.ErrorMessage, (int)e.ErrorCode);
		}

		/// <summary>
		/// The host handler runs synchronously and fills the args, so the password is read straight
		/// after the event returns.
		/// </summary>
		private void MacroManager_MasterPasswordRequested(object sender, EventArgs e)
		{
			if (!IsHandleCreated || IsDisposed)
			{
				return;
			}
			MasterPasswordEventArgs masterPasswordEventArgs = new MasterPasswordEventArgs();
			OnMasterPasswordRequested(masterPasswordEventArgs);
			MacroManager.Instance.Player.EncryptionPassword = masterPasswordEventArgs.GetMasterPassword();
		}

		/// <summary>
		/// Ignores senders other than a TabBrowserControl, and skips the update if reading
		/// StatusText throws UnauthorizedAccessException.
		/// </summary>
		private void BrowserControl_UpdateBrowserStatus(object sender, EventArgs e)
		{
			if (!IsHandleCreated || IsDisposed)
			{
				return;
			}
			if (!(sender is TabBrowserControl tabBrowserControl))
			{
				return;
			}
			try
			{
				string statusText = tabBrowserControl.StatusText;
				OnBrowserStatusUpdated(statusText);
			}
			catch (UnauthorizedAccessException)
			{
				return;
			}
		}

		private void MacroManager_HostAppTopMost(object sender, TopMostEventArgs e)
		{
			if (!IsHandleCreated || IsDisposed)
			{
				return;
			}
			OnBrowserTopMost(e.TopMost);
		}

		/// <summary>
		/// Grows or shrinks the control by the gap between the requested size and the active
		/// browser's size, keeping the space around the browser. Example: control 800x600, browser
		/// 780x550, request 1024x768 gives a delta of 244x218 and reports 1044x818.
		/// </summary>
		private void MacroManager_HostAppResize(object sender, ResizeEventArgs e)
		{
			if (!IsHandleCreated || IsDisposed)
			{
				return;
			}
			Size size = new Size(BrowserControl.ActiveWebBrowser.Width, BrowserControl.ActiveWebBrowser.Height);
			Size size2 = Size;
			if (e.Size != size)
			{
				int num = e.Size.Width - size.Width;
				int num2 = e.Size.Height - size.Height;
				size2.Width += num;
				size2.Height += num2;
			}
			OnBrowserResize(size2);
		}

		private void MacroManager_Player_PlayFinished(object sender, PlayEventArgs e)
		{
			if (!IsHandleCreated || IsDisposed)
			{
				return;
			}
			MacroManager.Instance.Mode = PlayRecordMode.Idle;
		}

		/// <summary>
		/// Copies the player's prompt into host args. The answer is returned only when input was
		/// needed and the host completed the prompt; otherwise the value is the empty string.
		/// </summary>
		private void MacroManager_PromptRequested(object sender, PromptRequestedEventArgs e)
		{
			if (!IsHandleCreated || IsDisposed)
			{
				return;
			}
			PromptEventArgs promptEventArgs = new PromptEventArgs();
			promptEventArgs.SetMessage(e.Text);
			promptEventArgs.SetDefaultResponse(e.DefaultResponse);
			promptEventArgs.SetNeedsInput(e.NeedsInput);
			promptEventArgs.Handled = false;
			OnPrompt(sender, promptEventArgs);
			if (!e.NeedsInput || !promptEventArgs.IsComplete())
			{
				e.Value = string.Empty;
			}
			else
			{
				e.Value = promptEventArgs.Value;
			}
		}

		/// <summary>
		/// Closes the browser and disposes the shared MacroManager instance on every call;
		/// BrowserClosed is flagged only on the disposing path with components present.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				MacroManager.Instance.Player.BrowserClosed = true;
				components.Dispose();
			}
			BrowserControl.Dispose();
			MacroManager.Instance.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Throws LicenseException when the key fails the hash check; no control is created in that
		/// case.
		/// </summary>
		public static valdaNiaControl Create(string licenseKey)
		{
			if (!LicenseChecks.IsHashMatch(licenseKey))
			{
                throw new LicenseException(typeof(valdaNiaControl));
			}
			return new valdaNiaControl
			{
				Dock = DockStyle.Fill
			};
		}

		/// <summary>
		/// Walks the dictionary's enumeration to the given position. An index below zero or past
		/// the end leaves the label empty and the time at TimeSpan.Zero.
		/// </summary>
		public void GetPerformanceData(int index, out string label, out TimeSpan elapsedTime)
		{
			int num = 0;
			label = string.Empty;
			elapsedTime = TimeSpan.Zero;
			Dictionary<string, TimeSpan>.Enumerator enumerator = PerformanceData.GetEnumerator();
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, TimeSpan> current = enumerator.Current;
				if (num == index)
				{
					label = current.Key;
					elapsedTime = current.Value;
					break;
				}
				num++;
			}
		}

		/// <summary>
		/// Returns -99 without playing while a run is active or paused. Input starting with
		/// "!MACRO:" (any case) is macro text, which is built later inside PlayLoopM. Anything else
		/// is a file name: a default extension is added if its extension is not a known one, a
		/// rooted path is loaded directly, and a relative one is looked up in the macro tree.
		/// </summary>
		public int Play(string macroCodeOrPath)
		{
			if (MacroManager.Instance.IsPlayingOrPaused())
			{
				return -99;
			}
			MacroPlayer player = MacroManager.Instance.Player;
			Macro macro = null;
			Func<Macro> macroPlayCode = () => macro;
			if (macroCodeOrPath.StartsWith("!MACRO:", StringComparison.InvariantCultureIgnoreCase))
			{
				Macro = new Macro();
				macroCodeOrPath = macroCodeOrPath.Remove(0, "!MACRO:".Length);
				macroCodeOrPath = StringUtils.RestoreReservedCharacters(macroCodeOrPath, true);
				macro = Macro;
				macroPlayCode = () => Macro.FromString(macroCodeOrPath);
			}
			else
			{
				if (!Path.GetExtension(macroCodeOrPath).MatchesOneOf(MacroNode.Constants.MacroExtensions))
				{
					macroCodeOrPath += MacroNode.Constants.DefaultMacroExtension;
				}
				if (Path.IsPathRooted(macroCodeOrPath))
				{
					macro = new Macro(macroCodeOrPath);
				}
				else
				{
					macro = MacroManager.Instance.RootMacroNode.Find(macroCodeOrPath) as Macro;
				}
				Macro = macro;
			}
			// Reached when a file lookup finds nothing or finds a node that is not a Macro;
			// reports -1110.
			if (macro == null)
			{
				string message = string.Format(Resources.Macro___0___not_found_MACRO_EXCEPTION_MESSAGE, Macro?.ToString() ?? macroCodeOrPath);
				player.ErrorText = message;
				OnMacroErrorOccurred(message, -1110);
				return player.ErrorCode = -1110;
			}
			// Player events are wired per call, once the macro is found, and unwired after playback,
			// also when it throws, so the host only sees them during Play.
			MacroManager.Instance.Player.HostAppTopMost += MacroManager_HostAppTopMost;
			MacroManager.Instance.Player.HostAppResize += MacroManager_HostAppResize;
			MacroManager.Instance.Player.MacroExceptionOccurred += MacroManager_MacroExceptionOccurred;
			MacroManager.Instance.Player.MasterPasswordRequested += MacroManager_MasterPasswordRequested;
			MacroManager.Instance.Player.PromptRequested += MacroManager_PromptRequested;
			MacroManager.Instance.StatusChanged += MacroManager_StatusChanged;
			MacroManager.Instance.Player.PlayFinished += MacroManager_Player_PlayFinished;
			int result;
			try
			{
				result = PlayLoopM(macroPlayCode, 0);
			}
			catch
			{
				DetachPlayerHandlers();
				throw;
			}
			// Measures the loop from the player's start time; if no start time was recorded, the
			// time is zero.
			TimeSpan timeSpan = player.PlayLoopStartTime.HasValue ? (DateTime.UtcNow - player.PlayLoopStartTime.Value) : TimeSpan.Zero;
			PerformanceData.Clear();
			string text2 = "PLAYLOOP";
			// A user timer named PLAYLOOP would clash with this entry, so the built-in one gets
			// the milliseconds part appended, e.g. "PLAYLOOP (250)".
			if (player.StopwatchTimers.ContainsKey(text2))
			{
				text2 = $"{text2} ({timeSpan.Milliseconds.ToString()})";
			}
			PerformanceData.Add(text2, timeSpan);
			foreach (KeyValuePair<string, StopwatchTimer> stopwatchTimer in player.StopwatchTimers)
			{
				try
				{
					// Add throws on a duplicate key; that timer is logged and skipped so the rest
					// are still recorded.
					PerformanceData.Add(stopwatchTimer.Key, stopwatchTimer.Value.ElapsedTime);
				}
				catch
				{
					Logger.WriteLog("MacroPlayer already has a Stopwatch with key {0}", stopwatchTimer.Key);
				}
			}
			DetachPlayerHandlers();
			return result;
		}

		/// <summary>
		/// Must remove exactly the handlers Play adds; otherwise a later Play would attach them a
		/// second time.
		/// </summary>
		private void DetachPlayerHandlers()
		{
			MacroManager.Instance.Player.HostAppTopMost -= MacroManager_HostAppTopMost;
			MacroManager.Instance.Player.HostAppResize -= MacroManager_HostAppResize;
			MacroManager.Instance.Player.MacroExceptionOccurred -= MacroManager_MacroExceptionOccurred;
			MacroManager.Instance.Player.MasterPasswordRequested -= MacroManager_MasterPasswordRequested;
			MacroManager.Instance.Player.PromptRequested -= MacroManager_PromptRequested;
			MacroManager.Instance.StatusChanged -= MacroManager_StatusChanged;
			MacroManager.Instance.Player.PlayFinished -= MacroManager_Player_PlayFinished;
		}

		/// <summary>
		/// Does nothing when idle; otherwise stops the player and sets the mode back to Idle.
		/// </summary>
		public void Stop()
		{
			if (MacroManager.Instance.Mode == PlayRecordMode.Play || MacroManager.Instance.Mode == PlayRecordMode.Pause)
			{
				MacroManager.Instance.Player.PlayStop();
				MacroManager.Instance.Mode = PlayRecordMode.Idle;
			}
		}

		public void PauseOrContinue()
		{
			switch (MacroManager.Instance.Mode)
			{
				case PlayRecordMode.Play:
					MacroManager.Instance.Player.PausePlayback();
					break;
				case PlayRecordMode.Pause:
					MacroManager.Instance.Player.ContinuePlayback();
					break;
			}
		}

		/// <summary>
		/// Names starting with "!VAR" go to the numbered slots by their first digit, e.g. "!VAR3"
		/// sets Vars[3] and "!VAR12" sets Vars[1]. A "!VAR" name with no digit is ignored. Other
		/// names are stored with reserved characters restored in the value.
		/// </summary>
		public void SetVariable(string varName, string varValue)
		{
			if (varName.StartsWith("!VAR"))
			{
				Match match = Regex.Match(varName, "^!VAR(?<index>[0-9])", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
				if (match.Success && int.TryParse(match.Groups[1].Value, out int result) && result >= 0 && result < 10)
				{
					MacroManager.Instance.Player.Variables.Vars[result] = varValue;
				}
			}
			else
			{
				MacroManager.Instance.Player.Variables[varName] = varValue.RestoreReservedCharacters(true);
			}
		}

		public int GetBrowserEmulationMode()
		{
			return (int)IEUtils.GetEmulationMode();
		}

		/// <summary>
		/// Accepts only values defined in BrowserEmulationMode, and throws valdaNiaException if the
		/// value is undefined or IEUtils cannot apply it.
		/// </summary>
		public void SetBrowserEmulationMode(int mode)
		{
			if (!Enum.IsDefined(typeof(BrowserEmulationMode), mode))
			{
				throw new valdaNiaException(string.Format(Resources.valdaNiaControl_SetBrowserEmulationMode_CannotFindEmulationMode, mode));
			}
			if (!IEUtils.SetEmulationMode((BrowserEmulationMode)mode))
			{
				throw new valdaNiaException(string.Format(Resources.valdaNiaControl_SetBrowserEmulationMode_CannotSetEmulationMode));
			}
		}

		private void InitializeComponent()
		{
			components = new Container();
			base.AutoScaleMode = AutoScaleMode.Font;
		}

		/// <summary>
		/// Reports the download manager's total size and downloaded bytes as completed.
		/// </summary>
		private void FinishedDownloads_InvokeIfRequired(ISynchronizeInvoke sender)
		{
			OnFileDownload(MacroManager.Instance.DownloadManager.TotalDownloadSize, MacroManager.Instance.DownloadManager.TotalDownloadedBytes, DownloadStatus.Completed);
		}
	}
}

/*
 * Arranges automatic handling of a file download dialog from an ONDOWNLOAD line. The line gives a
 * target folder and file name, whether to wait for the download, and an optional MD5 or SHA1
 * checksum to verify. DoPlay fills the hook's shared DownloadDialogParams and its child save
 * dialog parameters; when WAIT=YES it also subscribes to the hook's DialogShow event. On a
 * download dialog, that handler clears DownloadPending and polls DownloadingCompleted until no
 * dialog hook threads remain. At that point CompareChecksum hashes the saved file and compares the
 * hash with the expected value, and the handled field keeps that check to one run per command
 * instance.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using valdaNia.DialogManager.Entities.DialogParams;
using valdaNia.DialogManager.Entities.Enums;
using valdaNia.DialogManager.Logic;
using valdaNia.Engine.Exceptions;
using valdaNia.Engine.Helpers;
using valdaNia.Utils.Helpers;

namespace valdaNia.Engine.Logic.MacroCommands
{
	public class OnDownloadCommand : Command
	{
		public static class Constants
		{
			public const string CommandName = "ONDOWNLOAD";

			public const string MsgInvalidFileParam = "File name {0} contains character that is not allowed";

			public const string MsgCannotOpenDownloadFolder = "Cannot open download folder {0}";

			public const string MsgFailedCalculateChecksum = "Failed to calculate checksum of download file {0}";

			public const string MsgChecksumNotVerified = "Checksum of downloaded file {0}:{1} doesn't match specified";

			public const string MsgDownloadFailed = "Cannot find downloaded file {0} to calculate checksum";
		}

		#region Fields

		private bool handled;
		private string folderValue;
		private string fileNameValue;
		private string algorithmValue;
		private string checkSumValue;

		#endregion

		#region Constructors

		public OnDownloadCommand() { }

		public OnDownloadCommand(string arguments) : base(arguments) { }

		#endregion

		#region Parameters

		public override string Name
		{
			get { return Constants.CommandName; }
		}

		protected override Regex Regex
		{
			get
			{
				// FOLDER and FILE are required and must come in that order; WAIT, ALGORITHM and
				// CHECKSUM are optional groups that follow FILE.
				return new Regex(@"^\s*(?<name>ONDOWNLOAD)" +
								 // FOLDER parameter
								 @"\s+FOLDER=" +
								 @"(?<folder>(?<folderParam>[-\w$%{}]+))" +
								 // FILE parameter
								 @"\s+FILE=" +
								 @"(?<fileName>(?<fileParam>[-\w$%{}#/.;:\\]+))(?#!!!IMPORTANT!!! FILE must be last parameter" +
								 @"             when WAIT and hash are not set) *" +
								 // WAIT parameter
								 @"(?<wait>(\s+WAIT=" +
								 @"(?<waitParam>YES|NO))?)" +
								 // ALGORITHM parameter
								 @"*(?<algorithm>(\s+ALGORITHM=" +
								 @"(?<algParam>(MD5|SHA1)))?)" +
								 // CHECKSUM parameter
								 @"*(?<checkSum>(\s+CHECKSUM=" +
								 @"(?<sumParam>[\dABCDEF]{32}|[a-f0-9]{40}))?)$",
								 RegexOptions.IgnoreCase | RegexOptions.Compiled);
			} // get
		} // Regex

		public string Folder
		{
			get
			{
				// Here the cache test is IsNullOrEmpty, so an empty result is computed again on
				// every read.
				if (String.IsNullOrEmpty(folderValue))
				{
					folderValue = Parameters["folder"].Value ?? String.Empty;
					folderValue = StringUtils.RestoreReservedCharacters(folderValue, false);
					folderValue = MacroManager.Instance.Player.Variables.ExpandVariables(folderValue);
				}
				return folderValue;
			}
		} // Folder

		public string FileName
		{
			get
			{
				if (String.IsNullOrEmpty(fileNameValue))
				{
					fileNameValue = Parameters["fileName"].Value ?? String.Empty;
					fileNameValue = StringUtils.RestoreReservedCharacters(fileNameValue, false);
					fileNameValue = MacroManager.Instance.Player.Variables.ExpandVariables(fileNameValue);

					// A name that begins with the directory or volume separator is refused, which
					// keeps FILE relative to the chosen folder.
					if (fileNameValue.StartsWith(Path.DirectorySeparatorChar.ToString()) ||
						fileNameValue.StartsWith(Path.VolumeSeparatorChar.ToString()))
					{
						throw new Exceptions.BadParameterException(
							String.Format(Constants.MsgInvalidFileParam, fileNameValue));
					}
				} // if
				return fileNameValue;
			}
		} // FileName

		public bool Wait
		{
			// Only YES, in any case, turns waiting on; a missing WAIT or NO gives false.
			get { return (Parameters["waitParam"].Value ?? String.Empty).EqualsNoCase("YES"); }
		}

		public string Algorithm
		{
			get
			{
				if (String.IsNullOrEmpty(algorithmValue))
				{
					algorithmValue = Parameters["algParam"].Value ?? String.Empty;
				}
				// The value is upper-cased on every read, so the switch on "MD5" or "SHA1" in
				// CompareChecksum matches whatever case the macro used.
				return algorithmValue.ToUpperInvariant();
			}
		} // Algorithm

		public string CheckSum
		{
			get
			{
				if (String.IsNullOrEmpty(checkSumValue))
				{
					checkSumValue = Parameters["sumParam"].Value ?? String.Empty;
				}
				return checkSumValue.ToUpperInvariant();
			}
		} // CheckSum

		#endregion

		#region DoPlay

		protected override void DoPlay()
		{
			var dialogHook = MacroManager.Instance.DialogHook;

			var parameters = dialogHook.DialogSettings.DownloadDialogParams;

			#region Save dialog parameters

			parameters.EnablePlayback = true;
			parameters.AutoCloseDialog = true;
			parameters.Wait = Wait;
			parameters.Algorithm = Algorithm;
			parameters.Checksum = CheckSum;
			parameters.DialogResult = DialogResult.OK;

			// Verification only runs from the WAIT handler, so an ALGORITHM without WAIT=YES is
			// rejected.
			if (!String.IsNullOrEmpty(Algorithm)&&!Wait)
			{
				throw new BadParameterException("ALGORITHM and CHECKSUM parameters require WAIT=YES");
			}

			// Set SaveDialog parameters

			var saveParams = parameters.ChildSaveDialogParams;
			saveParams.EnablePlayback = true;

    #region directory

			// "*" selects the player's downloads folder. Any other folder is created if it is
			// missing, and a failure to create it becomes a bad-parameter error carrying the
			// exception message.
			if (Folder!="*")
			{
				saveParams.Directory = Folder;
				// Create folder if it does not exist
				try
				{
					Directory.CreateDirectory(Folder);
					saveParams.Directory = Folder;
				}
				catch (Exception ex)
				{
					throw new BadParameterException(String.Format(Constants.MsgCannotOpenDownloadFolder, ex.Message));
				}
			}
			else
			{
				saveParams.Directory = MacroManager.Instance.Directories.FolderDownloads;
			}

    #endregion

			saveParams.FileName = FileName;
			// The child save dialog is always answered with OK and the HTMLCompleted format.
			saveParams.FileFormat = SaveAsFormat.HTMLCompleted;
			saveParams.DialogResult = DialogResult.OK;

			// Set OnDownload parameters
			if (Wait)
			{
				// DownloadPending stays true until a download dialog is shown; the handler returns
				// early for every other dialog subtype.
				parameters.DownloadPending = true;
				dialogHook.DialogShow += delegate(object sender, DialogShowEventArgs args)
				{
					if (args.DialogSubType != DialogSubType.Download) return;
				    MacroManager.Instance.DialogHook.DialogSettings.DownloadDialogParams.DownloadPending = false;

					// wait for downloading to complete
				    WebBrowserWaitHelper.WaitUntil(DownloadingCompleted, MacroManager.Instance.Player.TimeoutPage, true);
				}
				; // event handler
			}// if

    #endregion
		} // DoPlay

		/// <summary>
		/// Returns true once no dialog hook threads remain. The first such call runs the checksum
		/// comparison through the player's exception handler, if an algorithm was given, and sets
		/// handled so later polls return true without repeating it.
		/// </summary>
		private bool DownloadingCompleted()
		{
			// wait until there are no more threads (for dialogs)
			if (DialogHookThread.ThreadCount == 0 && !handled)
			{
				var downloadResults = MacroManager.Instance.DialogHook.DialogSettings.DownloadDialogParams;

				if(!String.IsNullOrEmpty(downloadResults.Algorithm))
				{
					MacroManager.Instance.Player.HandleMacroExceptions(()=>CompareChecksum(downloadResults), false, true);
				}
				handled = true;
			} // if

			return handled;
		}// DownloadingCompleted

		/// <summary>
		/// Hashes the file at Directory combined with FileName and compares its hex text with the
		/// expected checksum. A missing file, a read or hash failure, or a mismatch each throws
		/// MacroPlaybackException with code -1420.
		/// </summary>
		public void CompareChecksum(DownloadDialogParams parameters)
		{
            var algorithm = parameters.Algorithm;
            var checksum = parameters.Checksum;

			string dest = Path.Combine(parameters.ChildSaveDialogParams.Directory,
					parameters.ChildSaveDialogParams.FileName);

			byte[] hash = null;
			string checkSum = null;

			if (File.Exists(dest))
			{
				try
				{
					using (FileStream inFile = new FileStream(dest, FileMode.Open))
					{
						switch (algorithm)
						{
						case "MD5":
							hash =
								new MD5CryptoServiceProvider().ComputeHash(inFile);
							break;
						case "SHA1":
							hash = new SHA1CryptoServiceProvider().ComputeHash(inFile);
							break;
						default:
							break;
						} // switch
						// BitConverter gives uppercase text such as "AB-CD-EF"; removing the
						// dashes leaves "ABCDEF", the same form as the upper-cased CheckSum.
						checkSum = BitConverter.ToString(hash).Replace("-", string.Empty);
					} // using
				} // try
				catch (Exception)
				{
					throw new MacroPlaybackException(this, string.Format(Constants.MsgFailedCalculateChecksum, dest), -1420, false);
				}

				// The comparison is ordinal and case-sensitive, so it depends on both sides being
				// uppercase hex.
				if (checkSum != checksum)
				{
					throw new MacroPlaybackException(this,
						string.Format(Constants.MsgChecksumNotVerified, dest, checkSum), -1420, false);
				}
			} // if
			else
			{
				throw new MacroPlaybackException(this, string.Format(Constants.MsgDownloadFailed, dest), -1420, false);
			}
		}

		#endregion
	}
	// OnDownloadCommand
}

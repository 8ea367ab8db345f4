/*
 * Serializable parameter objects that carry the settings and outcome of one dialog. Each class
 * keeps private fields behind plain Get/Set method pairs that store and return values unchanged,
 * with no validation or events. BaseDialogParams holds the handled, persistent and DialogResult
 * state that every dialog shares, and each sealed subclass adds the fields for one kind of dialog.
 * DownloadDialogParams also links to a SaveDialogParams object, so serializing a download also
 * serializes its save settings.
 */
using System;
using System.Windows.Forms;
using valdaNia.Core.DialogManager.Entities.Enums;

namespace valdaNia.Core.DialogManager.Entities.DialogParams
{
	/// <summary>
	/// No field is marked NonSerialized, so every field of a derived object is written when it is
	/// serialized, including nested objects and the login password.
	/// </summary>
	[Serializable]
	public class BaseDialogParams
	{
		/// <summary>
		/// Starts false, as do all bool fields here, until SetHandled is called.
		/// </summary>
		private bool handled;

		private bool persistent;

		/// <summary>
		/// Starts as DialogResult.None, the enum's zero value, until SetResult is called.
		/// </summary>
		private DialogResult result;

		public bool GetHandled()
		{
			return this.handled;
		}

		public void SetHandled(bool value)
		{
			this.handled = value;
		}

		public bool GetPersistent()
		{
			return this.persistent;
		}

		public void SetPersistent(bool value)
		{
			this.persistent = value;
		}

		public DialogResult GetResult()
		{
			return this.result;
		}

		public void SetResult(DialogResult value)
		{
			this.result = value;
		}
	}

	[Serializable]
	public sealed class DownloadDialogParams : BaseDialogParams
	{
		/// <summary>
		/// Null until SetSaveParams is called, so callers must check it before reading its members.
		/// </summary>
		private SaveDialogParams saveParams;

		private bool autoConfirm;

		private bool keepOpen;

		private string fileName;

		private string url;

		private bool elevated;

		/// <summary>
		/// Returns the stored reference, not a copy, so changes made through it show up in this
		/// object.
		/// </summary>
		public SaveDialogParams GetSaveParams()
		{
			return this.saveParams;
		}

		public void SetSaveParams(SaveDialogParams value)
		{
			this.saveParams = value;
		}

		public bool GetAutoConfirm()
		{
			return this.autoConfirm;
		}

		public void SetAutoConfirm(bool value)
		{
			this.autoConfirm = value;
		}

		public bool GetKeepOpen()
		{
			return this.keepOpen;
		}

		public void SetKeepOpen(bool value)
		{
			this.keepOpen = value;
		}

		public string GetFileName()
		{
			return this.fileName;
		}

		public void SetFileName(string value)
		{
			this.fileName = value;
		}

		public string GetUrl()
		{
			return this.url;
		}

		public void SetUrl(string value)
		{
			this.url = value;
		}

		public bool GetElevated()
		{
			return this.elevated;
		}

		public void SetElevated(bool value)
		{
			this.elevated = value;
		}
	}

	[Serializable]
	public sealed class ErrorDialogParams : BaseDialogParams
	{
		/// <summary>
		/// A public field with no Get/Set pair, unlike every other field in this file, so callers
		/// read and write it directly.
		/// </summary>
		public bool Continue;

		private string message;

		public string GetMessage()
		{
			return this.message;
		}

		public void SetMessage(string value)
		{
			this.message = value;
		}
	}

	[Serializable]
	public sealed class JSDialogParams : BaseDialogParams
	{
		private string script;

		private string scriptName;

		/// <summary>
		/// Starts at 0 and accepts any int, including negative values.
		/// </summary>
		private int scriptLine;

		public string GetScript()
		{
			return this.script;
		}

		public void SetScript(string value)
		{
			this.script = value;
		}

		public string GetScriptName()
		{
			return this.scriptName;
		}

		public void SetScriptName(string value)
		{
			this.scriptName = value;
		}

		public int GetScriptLine()
		{
			return this.scriptLine;
		}

		public void SetScriptLine(int value)
		{
			this.scriptLine = value;
		}
	}

	[Serializable]
	public sealed class LoginDialogParams : BaseDialogParams
	{
		private string user;

		private string password;

		private bool savePassword;

		public string GetUser()
		{
			return this.user;
		}

		public void SetUser(string value)
		{
			this.user = value;
		}

		public string GetPassword()
		{
			return this.password;
		}

		public void SetPassword(string value)
		{
			this.password = value;
		}

		public bool GetSavePassword()
		{
			return this.savePassword;
		}

		public void SetSavePassword(bool value)
		{
			this.savePassword = value;
		}
	}

	[Serializable]
	public sealed class PrintDialogParams : BaseDialogParams
	{
		/// <summary>
		/// SetCopies stores any int without a range check, so SetCopies(0) or SetCopies(-1) is kept
		/// exactly as given.
		/// </summary>
		private int copies;

		public int GetCopies()
		{
			return this.copies;
		}

		public void SetCopies(int value)
		{
			this.copies = value;
		}
	}

	[Serializable]
	public sealed class ProgressDialogParams : BaseDialogParams
	{
		/// <summary>
		/// No range is enforced, so a value such as 150 is stored as it is, not clamped to 0 to
		/// 100.
		/// </summary>
		private int percent;

		private bool isCancelled;

		public int GetPercent()
		{
			return this.percent;
		}

		public void SetPercent(int value)
		{
			this.percent = value;
		}

		public bool GetIsCancelled()
		{
			return this.isCancelled;
		}

		public void SetIsCancelled(bool value)
		{
			this.isCancelled = value;
		}
	}

	[Serializable]
	public sealed class SaveDialogParams : BaseDialogParams
	{
		/// <summary>
		/// Starts as the SaveAsFormat member whose value is 0 until SetFormat is called.
		/// </summary>
		private SaveAsFormat format;

		private string fileName;

		private string folder;

		/// <summary>
		/// Only stored here; nothing in this class changes fileName based on this flag.
		/// </summary>
		private bool appendExtension;

		public SaveAsFormat GetFormat()
		{
			return this.format;
		}

		public void SetFormat(SaveAsFormat value)
		{
			this.format = value;
		}

		public string GetFileName()
		{
			return this.fileName;
		}

		public void SetFileName(string value)
		{
			this.fileName = value;
		}

		public string GetFolder()
		{
			return this.folder;
		}

		public void SetFolder(string value)
		{
			this.folder = value;
		}

		public bool GetAppendExtension()
		{
			return this.appendExtension;
		}

		public void SetAppendExtension(bool value)
		{
			this.appendExtension = value;
		}
	}

	[Serializable]
	public sealed class SecurityDialogParams : BaseDialogParams
	{
		/// <summary>
		/// Stored as a raw int with no mapping or check.
		/// </summary>
		private int zone;

		public int GetZone()
		{
			return this.zone;
		}

		public void SetZone(int value)
		{
			this.zone = value;
		}
	}

	[Serializable]
	public sealed class WebPageDialogParams : BaseDialogParams
	{
		private string address;

		private string title;

		public string GetAddress()
		{
			return this.address;
		}

		public void SetAddress(string value)
		{
			this.address = value;
		}

		public string GetTitle()
		{
			return this.title;
		}

		public void SetTitle(string value)
		{
			this.title = value;
		}
	}
}

using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Entities.Enums;
using valdaNia.Core.DialogManager.Exceptions;
using valdaNia.Core.DialogManager.WinUI;
using valdaNia.Core.ComInterop;
using valdaNia.Core.Helpers;

namespace valdaNia.Core.DialogManager.Logic
{
	/// <summary>
	/// Security dialog hanlder
	/// </summary>
	public class SecurityDialogHandler : BaseDialogHandler
	{
		#region Fields

		private const int CertificateListId = 1002;

		// These two fields represent DialogResults (YES/NO) ids for security dialogs,
		// for certificate dialog NO result is not clickable, and id (and YES result id) is different.
		private int dlgResultYesId;
		private int dlgResultNoId;

		#endregion

		#region Ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="SecurityDialogHandler"/> class.
		/// </summary>
		/// <param name="window">Dialog window</param>
		/// <param name="dialogHook">Dialog hook</param>
		public SecurityDialogHandler(WindowWrapper window, DialogHook dialogHook)
			: base(window, dialogHook)
		{
			// The client certificate list is a certificate dialog; the insecure connection warning
			// has settings of its own; the other warnings share the security settings.
			object currentParams;
			switch (DialogSubType)
			{
				case SecurityDialogType.SelectCertificate:
					DialogType = DialogType.Certificate;
					currentParams = dialogHook.DialogSettings.CertificateDialogParams;
					break;
				case SecurityDialogType.InsecureConnection:
					DialogType = DialogType.Security;
					currentParams = dialogHook.DialogSettings.InsecureConnectionParams;
					break;
				default:
					DialogType = DialogType.Security;
					currentParams = dialogHook.DialogSettings.SecurityDialogParams;
					break;
			}
			DialogHook.SetDefaultDialogParams(this, DialogType, (int)DialogSubType, ref currentParams);
			DialogParams = currentParams as SecurityDialogParams;

			// Dialogs with Yes/No buttons (6, 7) answer through those; the others through OK/Cancel.
			bool yesNo = window.TestDlgItems(new[] { 6, 7 });
			dlgResultYesId = yesNo ? 6 : 1;
			dlgResultNoId = yesNo ? 7 : 2;
			if (DialogParams != null && DialogParams.InvertButtons)
			{
				int id = dlgResultYesId;
				dlgResultYesId = dlgResultNoId;
				dlgResultNoId = id;
			}
		}

		#endregion

		#region Overrides

		///<inheritdoc/>
		public override Type HookDialogClass
		{
			get { return typeof(SecurityDialogForm); }
		}

		/// <summary>
		/// Gets the unsecure dialog parameteres (send data, dialog result)
		/// </summary>
		public SecurityDialogParams DialogParams
		{
			get { return base.DialogParams as SecurityDialogParams; }
			private set { base.DialogParams = value; }
		}

		/// <summary>
		/// Gets the security dialog type
		/// </summary>
		public new SecurityDialogType DialogSubType
		{
			get
			{
				// A negative base value means not yet detected; the first read runs the probe and
				// caches the result.
				if (base.DialogSubType < 0)
				{
					SecurityDialogType type;
					// The return value is ignored, so a window that matches no pattern caches
					// Download, the out value on failure.
					IsThisDialogType(IEDialogWindow, out type);
					base.DialogSubType = (int) type;
				}

				return (SecurityDialogType) base.DialogSubType;
			}
		}

		/// <summary>
		/// Gets (Sets) currently selected in client certificate selection dialog list.
		/// </summary>
		public int SelectedCertificate
		{
			get
			{
				ControlWrapper lisctrl = new ControlWrapper(IEDialogWindow, CertificateListId);
				return lisctrl.GetSelectedListViewItem();
			}
			set
			{
				ControlWrapper lisctrl = new ControlWrapper(IEDialogWindow, CertificateListId);
				lisctrl.SetSelectedListViewItem(value);
			}
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Determines whether dialog with specific window state is a security dialog.
		/// </summary>
		/// <param name="window">The window.</param>
		/// <returns>
		/// <c>true</c> if the dialog with specified window represents the security dialog, otherwise <c>false</c>.
		/// </returns>
		public static bool IsThisDialogType(WindowWrapper window)
		{
			SecurityDialogType type;
			return IsThisDialogType(window, out type);
		}

		/// <summary>
		/// Determines whether dialog with specific window state is a security dialog.
		/// </summary>
		/// <param name="window">The window.</param>
		/// <param name="dialogSubType">Type of the security dialog.</param>
		/// <returns><c>true</c> if the dialog with specified window represents the security dialog, otherwise <c>false</c>.</returns>
		public static bool IsThisDialogType(WindowWrapper window, out SecurityDialogType dialogSubType)
		{
			// Client Certificate Required Dialog
			int[] ctrlIdArray =
				{
 					1,
 					2,
 					1632,
 					4022,
 					128,
 					129,
 					130,
 					131,
 					132,
 					133,
 					1603,
 					1604,
 					1611,
 					1612,
 					1613,
 					1614,
 					1615,
 					1620,
 					1605,
 					1606,
 					1607,
 					1624,
 					4035,
 					1634,
 					1657,
 					1617,
 					1618,
 					1619
 				};

			// Security Information Dialog
			if (window.TestDlgItems(ctrlIdArray))
			{
				dialogSubType = SecurityDialogType.Download;
				return true;
			}

			// Site Certificate Dialog
			ctrlIdArray = new[]
					{
 						1,
 						2,
 						1630,
 						128,
 						129,
 						130,
 						131,
 						132,
 						133
 					};
			if (window.TestDlgItems(ctrlIdArray))
			{
				dialogSubType = SecurityDialogType.SiteCertificate;
				return true;
			}

			// Another Site Certificate Dialog
			ctrlIdArray = new[]
 							{
 								1,
 								2,
 								1630,
 								4050,
 							};
			if (window.TestDlgItems(ctrlIdArray))
			{
				dialogSubType = SecurityDialogType.SiteCertificate;
				return true;
			}

			// Client Certificate List Dialog
			ctrlIdArray = new[]
 							{
 								1,
 								2,
 								1630,
 								4022,
 								32515,
 								1632
 							};
			if (window.TestDlgItems(ctrlIdArray))
			{
				dialogSubType = SecurityDialogType.SelectCertificate;
				return true;
			}

			// Some dialogs are told apart only by how many DirectUIHWND children they have.
			int childCount = window.CountChildControls("DirectUIHWND");

			// InsecureItems doesn't have numerous controls, but it has two
			ctrlIdArray = new[]
							{
 								6,
 								7,
 								1181
 							};
			// This id set alone is too common, so exactly two DirectUIHWND children are also
			// required.
			if (window.TestDlgItems(ctrlIdArray) && childCount == 2)
			{
				dialogSubType = SecurityDialogType.InsecureItems;
				return true;
			}

			// Insecure connection dialog
			ctrlIdArray = new[]
 							{
 								1,
 								2,
 								4050,
 								154
 							};
			if (window.TestDlgItems(ctrlIdArray))
			{
				dialogSubType = SecurityDialogType.InsecureConnection;
				return true;
			}

			// Insecure connection dialog, old version
			ctrlIdArray = new[]
							{
 								6,
 								7,
 							};
			// Matches only on systems before major version 6, with exactly three DirectUIHWND
			// children.
			if (window.TestDlgItems(ctrlIdArray) && childCount == 3 && Environment.OSVersion.Version.Major < 6)
			{
				dialogSubType = SecurityDialogType.InsecureConnection;
				return true;
			}

			// On no match the out value is Download, and false tells the caller it is not a
			// security dialog.
			dialogSubType = SecurityDialogType.Download;
			return false;
		}
		#endregion

		#region Playback

		/// <summary>
		/// Handles the display of playback window once hook dialog is provisioned for certain
		/// modifications commanded by user.
		/// </summary>
		protected override void HandlePlayback()
		{
			base.HandlePlayback();
			// Playback is forced with a Yes answer no matter what was recorded, because these
			// dialogs show asynchronously and the timeout is not applied.
			if (DialogType == DialogType.Security)
			{
				// Always force DialogManager to click button, don't rely on DM.DialogParams.EnablePlayback
				// Security dialogs display asynchronously, windows TimeOut is also ignored
				DialogParams.EnablePlayback = true;

				// Auto-confirm security dialogs
				DialogParams.DialogResult = DialogResult.Yes;
			}
		}

		/// <summary>
		/// Applies recorded data to the browser window, and clicks button.
		/// During client certificate - select item, and click button.
		/// During download dialog - click button.
		/// </summary>
		protected override void ApplyRecordedData()
		{
			Thread.Sleep(100);
			// Only certificate dialogs have a list to select from; other types go straight to the
			// button click.
			if (DialogType == DialogType.Certificate)
			{
				SelectedCertificate = DialogParams.SelectedCertificate;
				Thread.Sleep(100);
			}

			ClickButton(DialogParams.DialogResult, dlgResultYesId, dlgResultNoId);
			Thread.Sleep(100);
		}

		#endregion

		#region Aux

		/// <summary>
		/// Gets items from certificate dialog
		/// </summary>
		/// <returns>String items</returns>
		public IEnumerable<string> GetCertificates()
		{
			try
			{
				ControlWrapper dropdown;
				// The certificate list may fill after the dialog appears, so poll every 100 ms
				// until it has items; if the window closes meanwhile, an empty list is returned.
				while (true)
				{
					if (!IEDialogWindow.IsWindow())
					{
						return new string[]{ };
					}
					dropdown = new ControlWrapper(IEDialogWindow, CertificateListId);
					if (dropdown.GetListViewItemsCount() > 0)
					{
						break;
					}

					Thread.Sleep(100);
				}
				return dropdown.GetListViewItems();
			}
			catch (Exception ex)
			{
				throw new DialogManagerException(Resources.Strings.Exception_CertificatesNotAvailable, ex);
			}
		}
		#endregion
	}
}

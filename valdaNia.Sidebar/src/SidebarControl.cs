using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using valdaNia.Core.Entities;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;
using valdaNia.Core.Logic;
using valdaNia.WinUI.Common;
using valdaNia.WinUI.Common.Connector;
using valdaNia.WinUI.Common.Helpers;

/// <summary>
/// The sidebar's main control: the tree of the Macros folder with Play, Play loop, Pause, Stop,
/// Record and Edit, the browser actions, the options, text extraction and image recognition
/// dialogs, and the status of the player. It is also the connector's sink: the commands of the
/// scripting interface are played here and answered through the adapter.
/// </summary>
public class SidebarControl : UserControl, IConnectorEventsSink
{
	private readonly TreeView macroTree = new TreeView();

	private readonly ToolStrip toolStrip = new ToolStrip();

	private readonly NumericUpDown loopCount = new NumericUpDown();

	private readonly Label statusLabel = new Label();

	private readonly ToolStripButton recordButton = new ToolStripButton("Record");

	private readonly ToolStripMenuItem extractItem = new ToolStripMenuItem("Extract text...");

	private readonly StringBuilder appendedMacro = new StringBuilder();

	private Macro currentMacro;

	public SidebarControl()
	{
		toolStrip.Dock = DockStyle.Top;
		toolStrip.LayoutStyle = ToolStripLayoutStyle.Flow;
		toolStrip.Items.Add(new ToolStripButton("Play", null, delegate { PlayMacro(CurrentMacro, 1); }));
		toolStrip.Items.Add(new ToolStripButton("Play loop", null, delegate { PlayMacro(CurrentMacro, (int)loopCount.Value); }));
		toolStrip.Items.Add(new ToolStripButton("Pause", null, delegate { Pause(); }));
		toolStrip.Items.Add(new ToolStripButton("Stop", null, delegate { StopAll(); }));
		recordButton.Click += delegate { Record(); };
		toolStrip.Items.Add(recordButton);
		toolStrip.Items.Add(new ToolStripButton("Edit", null, delegate { EditCurrentMacro(); }));

		var tools = new ToolStripDropDownButton("More");
		tools.DropDownItems.Add("Image recognition...", null, delegate { using (var wizard = new IRWizard()) { wizard.ShowDialog(this); } });
		AddBrowserActions(tools);
		tools.DropDownItems.Add(new ToolStripSeparator());
		tools.DropDownItems.Add("Options...", null, delegate { ShowOptions(); });
		tools.DropDownItems.Add("Refresh macros", null, delegate { RefreshMacroTree(); });
		toolStrip.Items.Add(tools);

		loopCount.Dock = DockStyle.Top;
		loopCount.Minimum = 1;
		loopCount.Maximum = 99999;
		loopCount.Value = 2;

		statusLabel.Dock = DockStyle.Bottom;
		statusLabel.Height = 90;
		statusLabel.BorderStyle = BorderStyle.Fixed3D;

		macroTree.Dock = DockStyle.Fill;
		macroTree.HideSelection = false;
		macroTree.AfterSelect += delegate(object sender, TreeViewEventArgs e) { currentMacro = e.Node.Tag as Macro; };
		macroTree.NodeMouseDoubleClick += delegate(object sender, TreeNodeMouseClickEventArgs e)
		{
			if (e.Node.Tag is Macro)
			{
				PlayMacro((Macro)e.Node.Tag, 1);
			}
		};

		Controls.Add(macroTree);
		Controls.Add(loopCount);
		Controls.Add(toolStrip);
		Controls.Add(statusLabel);

		if (System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime)
		{
			return;
		}
		MacroManager macroManager = MacroManager.Instance;
		macroManager.StatusChanged += OnStatusChanged;
		macroManager.Player.MacroExceptionOccurred += OnMacroExceptionOccurred;
		macroManager.Player.PromptRequested += OnPromptRequested;
		macroManager.Player.MasterPasswordRequested += OnMasterPasswordRequested;
		macroManager.Recorder.MacroUpdated += OnMacroUpdated;
		macroManager.ModeChanged += OnModeChanged;
		RefreshMacroTree();
		UpdateButtons();
	}

	/// <summary>The macro selected in the tree; setting it selects its node.</summary>
	public Macro CurrentMacro
	{
		get
		{
			return currentMacro;
		}
		set
		{
			currentMacro = value;
			TreeNode node = value == null ? null : FindNode(macroTree.Nodes, value.FullPath);
			if (node != null)
			{
				macroTree.SelectedNode = node;
			}
		}
	}

	/// <summary>Lists the Macros folder again: its folders first, then its macros.</summary>
	public void RefreshMacroTree()
	{
		Macro selected = currentMacro;
		MacroManager.Instance.ReloadMacros();
		using (new valdaNia.WinUI.Common.Helpers.TreeViewUpdateHelper(macroTree, true))
		{
			AddNodes(macroTree.Nodes, MacroManager.Instance.RootMacroNode);
		}
		CurrentMacro = selected;
	}

	public void ShowStatus(string text)
	{
		if (InvokeRequired)
		{
			BeginInvoke(new Action<string>(ShowStatus), text);
			return;
		}
		statusLabel.Text = text;
	}

	/// <summary>
	/// Plays a macro loops times with the variables given; the player reports its errors through
	/// MacroExceptionOccurred and the status text. Returns the player's error code.
	/// </summary>
	public int PlayMacro(Macro macro, int loops, List<(string Name, string Value)> variables = null)
	{
		MacroManager macroManager = MacroManager.Instance;
		MacroPlayer player = macroManager.Player;
		if (macro == null || !macroManager.IsIdle())
		{
			return player.ErrorCode;
		}
		CurrentMacro = macro;
		macroManager.Mode = PlayRecordMode.Playing;
		try
		{
			macro.Reload();
			if (variables != null)
			{
				foreach (var variable in variables)
				{
					player.Variables[variable.Name] = variable.Value;
				}
			}
			player.RepeatCount = loops;
			return player.Play(macro);
		}
		catch (MacroLoadException ex)
		{
			player.ErrorText = ex.Message;
			ShowStatus(ex.Message);
			return player.ErrorCode = (int)MacroErrorCodes.LoadFailed;
		}
		finally
		{
			player.RepeatCount = 0;
			macroManager.Mode = PlayRecordMode.None;
		}
	}

	/// <summary>
	/// The connector's pending commands: APPEND adds a macro line, APPENDPLAY (APPEND PLAYBACK)
	/// plays what was appended, Exit closes the sidebar. Each is answered with its error code and
	/// text; the other commands of the scripting vocabulary belong to the connector.
	/// </summary>
	public void OnCommandPending(ConnectorComAdapter adapter, string cookie, string commandName, string param)
	{
		if (InvokeRequired)
		{
			Invoke(new Action<ConnectorComAdapter, string, string, string>(OnCommandPending), adapter, cookie, commandName, param);
			return;
		}
		if (StringUtils.EqualsNoCase(commandName, "APPEND"))
		{
			appendedMacro.AppendLine(param);
			adapter.CompleteCommand(cookie, (int)MacroErrorCodes.Ok, string.Empty);
		}
		else if (StringUtils.EqualsNoCase(commandName, "APPENDPLAY"))
		{
			string code = appendedMacro.ToString();
			appendedMacro.Clear();
			MacroPlayer player = MacroManager.Instance.Player;
			try
			{
				PlayMacro(Macro.FromString(code), 1);
			}
			catch (MacroLoadException ex)
			{
				player.ErrorText = ex.Message;
				player.ErrorCode = (int)MacroErrorCodes.LoadFailed;
			}
			adapter.CompleteCommand(cookie, player.ErrorCode, player.ErrorText);
		}
		else if (StringUtils.EqualsNoCase(commandName, "Exit"))
		{
			adapter.CompleteCommand(cookie, (int)MacroErrorCodes.Ok, string.Empty);
			if (ParentForm != null)
			{
				ParentForm.Close();
			}
		}
		else
		{
			adapter.CompleteCommand(cookie, (int)MacroErrorCodes.CommandNotSupported, "Unknown command: " + commandName);
		}
	}

	/// <summary>The engine outlives this control (SidebarHost recreates it): its events are let go.</summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && System.ComponentModel.LicenseManager.UsageMode != System.ComponentModel.LicenseUsageMode.Designtime)
		{
			MacroManager macroManager = MacroManager.Instance;
			macroManager.StatusChanged -= OnStatusChanged;
			macroManager.Player.MacroExceptionOccurred -= OnMacroExceptionOccurred;
			macroManager.Player.PromptRequested -= OnPromptRequested;
			macroManager.Player.MasterPasswordRequested -= OnMasterPasswordRequested;
			macroManager.Recorder.MacroUpdated -= OnMacroUpdated;
			macroManager.ModeChanged -= OnModeChanged;
		}
		base.Dispose(disposing);
	}

	private void OnStatusChanged(object sender, StatusChangedEventArgs e)
	{
		ShowStatus(e.StatusText);
	}

	private void OnMacroExceptionOccurred(object sender, MacroExceptionOccurredEventArgs e)
	{
		ShowStatus(e.ErrorMessage);
	}

	private void OnModeChanged(object sender, ModeChangedEventArgs e)
	{
		UpdateButtons();
	}

	/// <summary>
	/// While recording, the recorded macro's file is written anew with each change. The recorder
	/// holds its macro from Start to Stop; the in-browser sidebar also raises the event outside a
	/// recording, when there is no macro to write.
	/// </summary>
	private void OnMacroUpdated(object sender, EventArgs e)
	{
		Macro macro = MacroManager.Instance.Recorder.CurrentMacro;
		if (macro != null)
		{
			macro.Save();
		}
	}

	private static void AddNodes(TreeNodeCollection nodes, MacroNode parent)
	{
		foreach (MacroNode child in parent.ChildNodes)
		{
			TreeNode node = nodes.Add(child.Name);
			node.Tag = child;
			if (child.NodeType == MacroNodeType.Directory)
			{
				AddNodes(node.Nodes, child);
			}
		}
	}

	private static TreeNode FindNode(TreeNodeCollection nodes, string fullPath)
	{
		foreach (TreeNode node in nodes)
		{
			if (node.Tag is MacroNode && ((MacroNode)node.Tag).FullPath == fullPath)
			{
				return node;
			}
			TreeNode found = FindNode(node.Nodes, fullPath);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	private void UpdateButtons()
	{
		if (InvokeRequired)
		{
			BeginInvoke(new Action(UpdateButtons));
			return;
		}
		bool recording = MacroManager.Instance.IsRecordingOrPaused();
		recordButton.Checked = recording;
		extractItem.Enabled = recording;
	}

	private void Pause()
	{
		MacroManager macroManager = MacroManager.Instance;
		if (macroManager.Mode == PlayRecordMode.Playing)
		{
			macroManager.Player.PausePlayback();
		}
		else if (macroManager.Mode == PlayRecordMode.PlaybackPaused)
		{
			macroManager.Player.ContinuePlayback();
		}
		else if (macroManager.Mode == PlayRecordMode.Recording)
		{
			macroManager.Mode = PlayRecordMode.RecordPaused;
		}
		else if (macroManager.Mode == PlayRecordMode.RecordPaused)
		{
			macroManager.Mode = PlayRecordMode.Recording;
		}
	}

	private void StopAll()
	{
		MacroManager macroManager = MacroManager.Instance;
		if (macroManager.IsPlayingOrPaused())
		{
			macroManager.Player.PlayStop();
		}
		else if (macroManager.IsRecordingOrPaused())
		{
			macroManager.RecordStop();
			macroManager.Mode = PlayRecordMode.None;
			RefreshMacroTree();
		}
	}

	/// <summary>Recording needs a licence that allows it.</summary>
	private void Record()
	{
		MacroManager macroManager = MacroManager.Instance;
		if (!macroManager.IsIdle())
		{
			return;
		}
		if (!CommonLicenseManager.Instance.CanRecord)
		{
			using (UnlicensedFeatureForm form = new UnlicensedFeatureForm())
			{
				form.CustomText = "Recording is not part of your license.";
				form.ShowDialog(this);
			}
			return;
		}
		Macro macro = macroManager.RecordStart(Handle);
		if (macro != null)
		{
			macroManager.Mode = PlayRecordMode.Recording;
			RefreshMacroTree();
			CurrentMacro = macro;
		}
	}

	private void EditCurrentMacro()
	{
		if (CurrentMacro != null)
		{
			MacroManager.Instance.EditFullPathMacro(CurrentMacro.FullPath);
		}
	}

	/// <summary>
	/// Back, Forward, Refresh, Clear cache, Add comment, Print and Save page (UIHelper), and the text
	/// extraction panel, enabled while recording.
	/// </summary>
	private void AddBrowserActions(ToolStripDropDownButton tools)
	{
		extractItem.Click += delegate { ShowTextExtract(); };
		tools.DropDownItems.Add(extractItem);
		tools.DropDownItems.Add(new ToolStripSeparator());
		tools.DropDownItems.Add("Back", null, delegate { UIHelper.NavigateBack(); });
		tools.DropDownItems.Add("Forward", null, delegate { UIHelper.NavigateForward(); });
		tools.DropDownItems.Add("Refresh", null, delegate { UIHelper.RefreshPage(); });
		tools.DropDownItems.Add("Clear cache", null, delegate { UIHelper.ClearCache(this); });
		tools.DropDownItems.Add("Add comment", null, delegate { UIHelper.AddComment(); });
		tools.DropDownItems.Add("Print", null, delegate { UIHelper.PrintPage(); });
		tools.DropDownItems.Add("Save page", null, delegate { UIHelper.SavePage(); });
	}

	/// <summary>While recording: the text extraction panel in a window of its own.</summary>
	private void ShowTextExtract()
	{
		Form form = new Form
		{
			Text = "Extract text",
			FormBorderStyle = FormBorderStyle.SizableToolWindow,
			ShowInTaskbar = false,
			ClientSize = new Size(260, 180)
		};
		form.Controls.Add(new TextExtractControl { Dock = DockStyle.Fill });
		form.Show(ParentForm);
	}

	/// <summary>The option pages; OK stores the settings and lists the Macros folder anew.</summary>
	private void ShowOptions()
	{
		using (Form dialog = new Form())
		{
			dialog.Text = "Options";
			dialog.ClientSize = new Size(520, 560);
			dialog.StartPosition = FormStartPosition.CenterParent;
			TabControl pages = new TabControl { Dock = DockStyle.Fill };
			AddPage(pages, "Paths", new OptionsPathsControl());
			AddPage(pages, "Security", new OptionsSecurityControl());
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(ok);
			dialog.Controls.Add(pages);
			dialog.Controls.Add(buttons);
			dialog.AcceptButton = ok;
			dialog.CancelButton = cancel;
			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				valdaNia.Core.Settings.Default.Save();
				RefreshMacroTree();
			}
			else
			{
				valdaNia.Core.Settings.Default.Reload();
			}
		}
	}

	private static void AddPage(TabControl pages, string title, Control page)
	{
		TabPage tab = new TabPage(title);
		page.Dock = DockStyle.Fill;
		tab.Controls.Add(page);
		pages.TabPages.Add(tab);
	}

	/// <summary>
	/// SET !ENCRYPTION TMPKEY: the master password that is not stored is asked of the user and
	/// handed to the player.
	/// </summary>
	private void OnMasterPasswordRequested(object sender, EventArgs e)
	{
		using (EncryptionPasswordForm form = new EncryptionPasswordForm())
		{
			form.ShowDialog(this);
			MacroManager.Instance.Player.EncryptionPassword = form.EncryptionPasswordFormResult;
		}
	}

	/// <summary>PROMPT: the text in a prompt box; an answer is handed back when one is wanted.</summary>
	private void OnPromptRequested(object sender, PromptRequestedEventArgs e)
	{
		if (e.NeedsInput)
		{
			e.Value = PromptBox.Show(e.Text, AssemblyHelper.AssemblyProduct, e.DefaultResponse);
		}
		else
		{
			MessageBox.Show(this, e.Text, AssemblyHelper.AssemblyProduct);
		}
	}
}

/*
 * A WinForms options page that edits folder paths for macros, data sources, downloads and logs, a
 * log-events flag, and an external editor, each two-way bound to Core.Settings.Default. The
 * constructor builds the controls and only then adds the bindings. After that, every edit in a box
 * or checkbox is written straight into the settings object. Browse buttons reuse one folder dialog
 * and one file dialog, so each handler first sets the dialog's start path. View buttons call
 * OpenFolder to show a folder in explorer, and the Validating handler rejects a path box whose
 * folder does not exist.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using valdaNia.Core;
using valdaNia.Core.Helpers;

namespace valdaNia.WinUI.Common {

	/// <summary>
	///     Options paths control.</summary>
	public class OptionsPathsControl: UserControl {
		/// <summary>
		///     Required designer variable.</summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// InitializeComponent assigns each of these control fields, so none of them can be used
		/// before it has run.
		/// </summary>
		private GroupBox groupBox1;
		private GroupBox groupBox2;
		private TextBox txtMacros;
		private Label label1;
		/// <summary>
		/// macros is the browse button beside txtMacros; its Click runs onBrowseMacrosFolder.
		/// </summary>
		private Button macros;
		private Button btnLogs;
		private TextBox txtLogs;
		private Button btnDownloads;
		private TextBox txtDownloads;
		private Label label2;
		private Button btnDatasources;
		private TextBox txtDatasources;
		private Label label3;
		private CheckBox chkExtEditor;
		private Button btnExtEditor;
		private TextBox txtSelectedExtEditor;
		/// <summary>
		/// logevents is bound to the LogEvents setting in InitializeBindings.
		/// </summary>
		private CheckBox logevents;
		private Button btnViewDownloads;
		private Button btnViewLogs;
		private Button btnViewDataSources;
		private Button btnViewMacros;
		private System.Windows.Forms.ToolTip tipMain;

		/// <summary>
		///     Folder browser instance</summary>
		private FolderBrowserDialog fbdFolder = new FolderBrowserDialog();

		/// <summary>
		///     Open file dialog instance</summary>
		private OpenFileDialog ofdFile = new OpenFileDialog();



		/// <summary>
		///     Constructor.</summary>
		public OptionsPathsControl() {
			// This call must come first, because InitializeBindings adds bindings to the controls
			// it creates and would meet null fields otherwise.
			InitializeComponent();
			InitializeBindings();
		}

		/// <summary>
		/// Each binding is added before the matching assignment. With OnPropertyChanged, the
		/// assignment pushes the current setting back through the binding, so the control and
		/// Settings.Default start out equal. This replaces the designer defaults: Checked = true
		/// and the text "NotePad.exe".
		/// </summary>
		private void InitializeBindings() {
			logevents.DataBindings.Add(@"Checked", Core.Settings.Default, @"LogEvents", true, DataSourceUpdateMode.OnPropertyChanged);
			this.logevents.Checked = Core.Settings.Default.LogEvents;
			this.txtLogs.DataBindings.Add(@"Text", Core.Settings.Default, @"FolderLogs", true, DataSourceUpdateMode.OnPropertyChanged);
			this.txtLogs.Text = Core.Settings.Default.FolderLogs;

			this.txtDownloads.DataBindings.Add(@"Text", Core.Settings.Default, @"FolderDownloads", true, DataSourceUpdateMode.OnPropertyChanged);
			this.txtDownloads.Text = Core.Settings.Default.FolderDownloads;
			this.txtDatasources.DataBindings.Add(@"Text", Core.Settings.Default, @"FolderDataSources", true, DataSourceUpdateMode.OnPropertyChanged);
			this.txtDatasources.Text = Core.Settings.Default.FolderDataSources;
			this.txtMacros.DataBindings.Add(@"Text", Core.Settings.Default, @"FolderMacros", true, DataSourceUpdateMode.OnPropertyChanged);
			this.txtMacros.Text = Core.Settings.Default.FolderMacros;

			this.txtSelectedExtEditor.DataBindings.Add(@"Text", Core.Settings.Default, @"ExtEditor", true, DataSourceUpdateMode.OnPropertyChanged);
			// UseExtEditor drives three bindings: this Enabled, the checkbox and the button's
			// Enabled. The designer's Enabled = false holds only until these bindings apply.
			this.txtSelectedExtEditor.DataBindings.Add(@"Enabled", Core.Settings.Default, @"UseExtEditor", true, DataSourceUpdateMode.OnPropertyChanged);
			this.txtSelectedExtEditor.Text = Core.Settings.Default.ExtEditor;
			this.chkExtEditor.DataBindings.Add(@"Checked", Core.Settings.Default, @"UseExtEditor", true, DataSourceUpdateMode.OnPropertyChanged);
			this.chkExtEditor.Checked = Core.Settings.Default.UseExtEditor;
			this.btnExtEditor.DataBindings.Add(@"Enabled", Core.Settings.Default, @"UseExtEditor", true, DataSourceUpdateMode.OnPropertyChanged);
		}

		/// <summary>
		/// Returns false for a null or empty path, a folder that does not exist, or any exception
		/// while starting explorer. Those exceptions are swallowed, so callers get no error
		/// message.
		/// </summary>
		private bool OpenFolder(string folder) {
			// For example, an empty text box returns false here without touching the file system.
			if (!string.IsNullOrEmpty(folder)) {
				if (Directory.Exists(folder)) {
					try {
						ProcessStartInfo info = new ProcessStartInfo();
						info.FileName = "explorer";
						// The path is wrapped in quotes so a folder containing spaces reaches
						// explorer as one argument.
						info.Arguments = string.Format("\"{0}\"", folder);
						info.UseShellExecute = true;
						// The Process object is not kept and the return value of Start is ignored;
						// true means only that Start did not throw.
						new Process {StartInfo = info}.Start();
						return true;
					} catch (Exception) { }
				}
			}
			return false;
		}

	#region UI event handlers

		/// <summary>
		///     Browse macros folder</summary>
		private void onBrowseMacrosFolder(object sender, EventArgs e) {
			// The dialog opens at the path currently typed. If the user cancels, the text box and
			// its bound setting stay unchanged.
			fbdFolder.SelectedPath = txtMacros.Text;
			// Passing ParentForm makes the dialog modal to the form hosting this control.
			if (fbdFolder.ShowDialog(ParentForm) == DialogResult.OK) {
				// Through the OnPropertyChanged binding, this assignment also writes the chosen
				// path into Settings.Default.
				txtMacros.Text = fbdFolder.SelectedPath;
			}
		}

		/// <summary>
		///     Browse datasources folder</summary>
		private void onBrowseDatasourcesFolder(object sender, EventArgs e) {
			// fbdFolder still holds the last path chosen in any handler, so SelectedPath is reset
			// from this box before showing it.
			fbdFolder.SelectedPath = txtDatasources.Text;
			if (fbdFolder.ShowDialog(ParentForm) == DialogResult.OK) {
				txtDatasources.Text = fbdFolder.SelectedPath;
			}
		}

		/// <summary>
		///     Browse downloads folder</summary>
		private void onBrowseDownloadsFolder(object sender, EventArgs e) {
			// Same pattern as the other browse handlers: start at the typed path and write back
			// only on OK.
			fbdFolder.SelectedPath = txtDownloads.Text;
			if (fbdFolder.ShowDialog(ParentForm) == DialogResult.OK) {
				txtDownloads.Text = fbdFolder.SelectedPath;
			}
		}

		/// <summary>
		///     Browse logs folder</summary>
		private void onBrowseLogsFolder(object sender, EventArgs e) {
			// Cancelling leaves txtLogs and the FolderLogs setting untouched.
			fbdFolder.SelectedPath = txtLogs.Text;
			if (fbdFolder.ShowDialog(ParentForm) == DialogResult.OK) {
				txtLogs.Text = fbdFolder.SelectedPath;
			}
		}

		/// <summary>
		/// Sets Enabled by hand, the same as the UseExtEditor bindings, so the controls follow the
		/// checkbox at once. Focus moves to the path only when the editor is switched on.
		/// </summary>
		private void onExtEditorChecked(object sender, EventArgs e) {
			txtSelectedExtEditor.Enabled = chkExtEditor.Checked;
			btnExtEditor.Enabled = chkExtEditor.Checked;
			// When the editor is switched off, focus stays on the checkbox.
			if (chkExtEditor.Checked)
				txtSelectedExtEditor.Focus();
		}

		/// <summary>
		///     Select external editor.</summary>
		/// <param name="sender">
		///     Object.</param>
		/// <param name="e">
		///     Event arguments.</param>
		private void onSelectExternalEditor(object sender, EventArgs e) {
			// The filter is set on every call because ofdFile is the only file dialog and could be
			// reused elsewhere.
			ofdFile.Filter = Strings.DlgFilterEXE;
			// InitialDirectory is only set when a path has been entered. For a bare file name such
			// as "NotePad.exe", GetDirectoryName returns an empty string, so the dialog opens at
			// its default folder.
			if (!string.IsNullOrEmpty(txtSelectedExtEditor.Text))
				ofdFile.InitialDirectory = Path.GetDirectoryName(txtSelectedExtEditor.Text);
			// On OK, the full file path replaces the text and reaches the ExtEditor setting
			// through the binding.
			if (ofdFile.ShowDialog(ParentForm) == DialogResult.OK)
				txtSelectedExtEditor.Text = ofdFile.FileName;
		}

		/// <summary>
		///     Validation event handler.</summary>
		private void OnValidating(object sender, CancelEventArgs e) {
			// The four folder text boxes share this handler; the as-cast turns any other sender
			// into null, which returns early.
			TextBox tbox = sender as TextBox;
			// Skips validation while the handle has not been created yet, so a control that is not
			// shown raises no message box.
			if (tbox == null || !tbox.IsHandleCreated)
				return;
			
			// An empty text fails Directory.Exists too, so an empty path is rejected. Setting
			// e.Cancel keeps focus in the box until a path that exists is entered.
			if (Directory.Exists(tbox.Text) == false) {
				// The missing path is inserted into the message text, and the product name is used
				// as the caption.
				MessageBox.Show(string.Format(Strings.ErorDirectoryNoeExist, tbox.Text), AssemblyHelper.AssemblyProduct, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				tbox.Focus();
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Selects the whole path on entry, so typing replaces it.
		/// </summary>
		private void OnEntering(object sender, EventArgs e) {
			(sender as TextBox).SelectAll();
		}

		#endregion

		/// <summary>
		/// Click handler of btnViewMacros; the result of OpenFolder is ignored, so a missing folder
		/// gives no visible response.
		/// </summary>
		private void OpenMacros(object sender, EventArgs e) {
			OpenFolder(txtMacros.Text);
		}

		/// <summary>
		///     Clean up any resources being used.
		///     </summary>
		protected override void Dispose(bool disposing) {
			// components owns tipMain. fbdFolder and ofdFile were not added to it, so it does not
			// dispose them.
			if (disposing && (components != null)) {
				components.Dispose();
			}
			// The base call runs whether or not disposing is true, so the control's own cleanup
			// always happens.
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		///     Required method for Designer support - do not modify the contents of this method
		///     with the code editor.</summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btnViewLogs = new System.Windows.Forms.Button();
			this.btnViewDataSources = new System.Windows.Forms.Button();
			this.btnViewDownloads = new System.Windows.Forms.Button();
			this.btnViewMacros = new System.Windows.Forms.Button();
			this.logevents = new System.Windows.Forms.CheckBox();
			this.btnLogs = new System.Windows.Forms.Button();
			this.txtLogs = new System.Windows.Forms.TextBox();
			this.btnDownloads = new System.Windows.Forms.Button();
			this.txtDownloads = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.btnDatasources = new System.Windows.Forms.Button();
			this.txtDatasources = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.macros = new System.Windows.Forms.Button();
			this.txtMacros = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.btnExtEditor = new System.Windows.Forms.Button();
			this.txtSelectedExtEditor = new System.Windows.Forms.TextBox();
			this.chkExtEditor = new System.Windows.Forms.CheckBox();
			this.tipMain = new System.Windows.Forms.ToolTip(this.components);
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.btnViewLogs);
			this.groupBox1.Controls.Add(this.btnViewDataSources);
			this.groupBox1.Controls.Add(this.btnViewDownloads);
			this.groupBox1.Controls.Add(this.btnViewMacros);
			this.groupBox1.Controls.Add(this.logevents);
			this.groupBox1.Controls.Add(this.btnLogs);
			this.groupBox1.Controls.Add(this.txtLogs);
			this.groupBox1.Controls.Add(this.btnDownloads);
			this.groupBox1.Controls.Add(this.txtDownloads);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.btnDatasources);
			this.groupBox1.Controls.Add(this.txtDatasources);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.macros);
			this.groupBox1.Controls.Add(this.txtMacros);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Margin = new System.Windows.Forms.Padding(8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(513, 147);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Paths";
			// 
			// btnViewLogs
			// 
			this.btnViewLogs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnViewLogs.FlatAppearance.BorderSize = 0;
			this.btnViewLogs.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnViewLogs.Image = global::valdaNia.WinUI.Common.Properties.Resources.folder24;
			this.btnViewLogs.Location = new System.Drawing.Point(466, 109);
			this.btnViewLogs.Name = "btnViewLogs";
			this.btnViewLogs.Size = new System.Drawing.Size(31, 27);
			this.btnViewLogs.TabIndex = 11;
			this.tipMain.SetToolTip(this.btnViewLogs, "View this folder");
			this.btnViewLogs.UseVisualStyleBackColor = true;
			this.btnViewLogs.Click += new System.EventHandler((object sender, System.EventArgs e) =>
			{
				this.OpenFolder(this.txtLogs.Text);
			});
			// 
			// btnViewDataSources
			// 
			this.btnViewDataSources.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnViewDataSources.FlatAppearance.BorderSize = 0;
			this.btnViewDataSources.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnViewDataSources.Image = global::valdaNia.WinUI.Common.Properties.Resources.folder24;
			this.btnViewDataSources.Location = new System.Drawing.Point(466, 78);
			this.btnViewDataSources.Name = "btnViewDataSources";
			this.btnViewDataSources.Size = new System.Drawing.Size(31, 27);
			this.btnViewDataSources.TabIndex = 10;
			this.tipMain.SetToolTip(this.btnViewDataSources, "View this folder");
			this.btnViewDataSources.UseVisualStyleBackColor = true;
			this.btnViewDataSources.Click += new System.EventHandler((object sender, System.EventArgs e) =>
			{
				this.OpenFolder(this.txtDownloads.Text);
			});
			// 
			// btnViewDownloads
			// 
			this.btnViewDownloads.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnViewDownloads.FlatAppearance.BorderSize = 0;
			this.btnViewDownloads.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnViewDownloads.Image = global::valdaNia.WinUI.Common.Properties.Resources.folder24;
			this.btnViewDownloads.Location = new System.Drawing.Point(466, 47);
			this.btnViewDownloads.Name = "btnViewDownloads";
			this.btnViewDownloads.Size = new System.Drawing.Size(31, 27);
			this.btnViewDownloads.TabIndex = 9;
			this.tipMain.SetToolTip(this.btnViewDownloads, "View this folder");
			this.btnViewDownloads.UseVisualStyleBackColor = true;
			this.btnViewDownloads.Click += new System.EventHandler((object sender, System.EventArgs e) =>
			{
				this.OpenFolder(this.txtDatasources.Text);
			});
			// 
			// btnViewMacros
			// 
			this.btnViewMacros.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnViewMacros.FlatAppearance.BorderSize = 0;
			this.btnViewMacros.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnViewMacros.Image = global::valdaNia.WinUI.Common.Properties.Resources.folder24;
			this.btnViewMacros.Location = new System.Drawing.Point(466, 16);
			this.btnViewMacros.Name = "btnViewMacros";
			this.btnViewMacros.Size = new System.Drawing.Size(31, 27);
			this.btnViewMacros.TabIndex = 8;
			this.tipMain.SetToolTip(this.btnViewMacros, "View this folder");
			this.btnViewMacros.UseVisualStyleBackColor = true;
			this.btnViewMacros.Click += new System.EventHandler(this.OpenMacros);
			// 
			// logevents
			// 
			this.logevents.AutoSize = true;
			this.logevents.Checked = true;
			this.logevents.CheckState = System.Windows.Forms.CheckState.Checked;
			this.logevents.Location = new System.Drawing.Point(16, 115);
			this.logevents.Name = "logevents";
			this.logevents.Size = new System.Drawing.Size(83, 17);
			this.logevents.TabIndex = 6;
			this.logevents.Text = "Log Events";
			this.logevents.UseVisualStyleBackColor = true;
			// 
			// btnLogs
			// 
			this.btnLogs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnLogs.FlatAppearance.BorderSize = 0;
			this.btnLogs.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnLogs.Image = global::valdaNia.WinUI.Common.Properties.Resources.browse24;
			this.btnLogs.Location = new System.Drawing.Point(426, 109);
			this.btnLogs.Name = "btnLogs";
			this.btnLogs.Size = new System.Drawing.Size(31, 27);
			this.btnLogs.TabIndex = 7;
			this.tipMain.SetToolTip(this.btnLogs, "Select...");
			this.btnLogs.UseVisualStyleBackColor = true;
			this.btnLogs.Click += new System.EventHandler(this.onBrowseLogsFolder);
			// 
			// txtLogs
			// 
			this.txtLogs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtLogs.Location = new System.Drawing.Point(117, 112);
			this.txtLogs.Name = "txtLogs";
			this.txtLogs.Size = new System.Drawing.Size(300, 20);
			this.txtLogs.TabIndex = 6;
			this.txtLogs.Enter += new System.EventHandler(this.OnEntering);
			this.txtLogs.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating);
			// 
			// btnDownloads
			// 
			this.btnDownloads.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDownloads.FlatAppearance.BorderSize = 0;
			this.btnDownloads.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnDownloads.Image = global::valdaNia.WinUI.Common.Properties.Resources.browse24;
			this.btnDownloads.Location = new System.Drawing.Point(426, 78);
			this.btnDownloads.Name = "btnDownloads";
			this.btnDownloads.Size = new System.Drawing.Size(31, 27);
			this.btnDownloads.TabIndex = 5;
			this.tipMain.SetToolTip(this.btnDownloads, "Select...");
			this.btnDownloads.UseVisualStyleBackColor = true;
			this.btnDownloads.Click += new System.EventHandler(this.onBrowseDownloadsFolder);
			// 
			// txtDownloads
			// 
			this.txtDownloads.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtDownloads.Location = new System.Drawing.Point(117, 81);
			this.txtDownloads.Name = "txtDownloads";
			this.txtDownloads.Size = new System.Drawing.Size(300, 20);
			this.txtDownloads.TabIndex = 4;
			this.txtDownloads.Enter += new System.EventHandler(this.OnEntering);
			this.txtDownloads.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(13, 85);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(95, 13);
			this.label2.TabIndex = 4;
			this.label2.Text = "Downloads folder:";
			// 
			// btnDatasources
			// 
			this.btnDatasources.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDatasources.FlatAppearance.BorderSize = 0;
			this.btnDatasources.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnDatasources.Image = global::valdaNia.WinUI.Common.Properties.Resources.browse24;
			this.btnDatasources.Location = new System.Drawing.Point(426, 47);
			this.btnDatasources.Name = "btnDatasources";
			this.btnDatasources.Size = new System.Drawing.Size(31, 27);
			this.btnDatasources.TabIndex = 3;
			this.tipMain.SetToolTip(this.btnDatasources, "Select...");
			this.btnDatasources.UseVisualStyleBackColor = true;
			this.btnDatasources.Click += new System.EventHandler(this.onBrowseDatasourcesFolder);
			// 
			// txtDatasources
			// 
			this.txtDatasources.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtDatasources.Location = new System.Drawing.Point(117, 50);
			this.txtDatasources.Name = "txtDatasources";
			this.txtDatasources.Size = new System.Drawing.Size(300, 20);
			this.txtDatasources.TabIndex = 2;
			this.txtDatasources.Enter += new System.EventHandler(this.OnEntering);
			this.txtDatasources.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(13, 54);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(104, 13);
			this.label3.TabIndex = 2;
			this.label3.Text = "Datasources folder:";
			// 
			// macros
			// 
			this.macros.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.macros.FlatAppearance.BorderSize = 0;
			this.macros.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.macros.Image = global::valdaNia.WinUI.Common.Properties.Resources.browse24;
			this.macros.Location = new System.Drawing.Point(426, 16);
			this.macros.Name = "macros";
			this.macros.Size = new System.Drawing.Size(31, 27);
			this.macros.TabIndex = 1;
			this.tipMain.SetToolTip(this.macros, "Select...");
			this.macros.UseVisualStyleBackColor = false;
			this.macros.Click += new System.EventHandler(this.onBrowseMacrosFolder);
			// 
			// txtMacros
			// 
			this.txtMacros.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtMacros.Location = new System.Drawing.Point(117, 19);
			this.txtMacros.Name = "txtMacros";
			this.txtMacros.Size = new System.Drawing.Size(300, 20);
			this.txtMacros.TabIndex = 0;
			this.txtMacros.Enter += new System.EventHandler(this.OnEntering);
			this.txtMacros.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(13, 23);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(77, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Macros folder:";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.btnExtEditor);
			this.groupBox2.Controls.Add(this.txtSelectedExtEditor);
			this.groupBox2.Controls.Add(this.chkExtEditor);
			this.groupBox2.Location = new System.Drawing.Point(8, 176);
			this.groupBox2.Margin = new System.Windows.Forms.Padding(8);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(513, 107);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "External Editor";
			// 
			// btnExtEditor
			// 
			this.btnExtEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnExtEditor.Enabled = false;
			this.btnExtEditor.FlatAppearance.BorderSize = 0;
			this.btnExtEditor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnExtEditor.Image = global::valdaNia.WinUI.Common.Properties.Resources.browse24;
			this.btnExtEditor.Location = new System.Drawing.Point(466, 42);
			this.btnExtEditor.Name = "btnExtEditor";
			this.btnExtEditor.Size = new System.Drawing.Size(31, 27);
			this.btnExtEditor.TabIndex = 10;
			this.btnExtEditor.UseVisualStyleBackColor = true;
			this.btnExtEditor.Click += new System.EventHandler(this.onSelectExternalEditor);
			// 
			// txtSelectedExtEditor
			// 
			this.txtSelectedExtEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtSelectedExtEditor.Enabled = false;
			this.txtSelectedExtEditor.Location = new System.Drawing.Point(16, 46);
			this.txtSelectedExtEditor.Name = "txtSelectedExtEditor";
			this.txtSelectedExtEditor.Size = new System.Drawing.Size(445, 20);
			this.txtSelectedExtEditor.TabIndex = 9;
			this.txtSelectedExtEditor.Text = "NotePad.exe";
			// 
			// chkExtEditor
			// 
			this.chkExtEditor.Checked = true;
			this.chkExtEditor.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkExtEditor.Location = new System.Drawing.Point(16, 19);
			this.chkExtEditor.Name = "chkExtEditor";
			this.chkExtEditor.Size = new System.Drawing.Size(168, 24);
			this.chkExtEditor.TabIndex = 8;
			this.chkExtEditor.Text = "Use external Editor for macros";
			this.chkExtEditor.UseVisualStyleBackColor = true;
			this.chkExtEditor.CheckedChanged += new System.EventHandler(this.onExtEditorChecked);
			// 
			// OptionsPathsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Name = "OptionsPathsControl";
			this.Size = new System.Drawing.Size(530, 300);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
	}
}

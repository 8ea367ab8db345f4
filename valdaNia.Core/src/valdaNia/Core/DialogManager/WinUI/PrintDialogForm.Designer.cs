using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace valdaNia.Core.DialogManager.WinUI
{
    public partial class PrintDialogForm : BaseDialogForm
    {
        private int _printerIndex = -1;        
        private IContainer components = null;
        private ComboBox cbxPrinters;
        private Button btnOk;
        private Button btnCancel;
        private RadioButton rbDefault;
        private RadioButton rbSelect;
        private Label lblSetPrinter;

        public PrintDialogForm()
        {
            InitializeComponent();
        }

        public Logic.PrintDialogHandler DialogHandler
        {
            get { return base.DialogHandler as Logic.PrintDialogHandler; }
        }
        
        private void PrepareSelectedPrinter()
        {
            var dlgHandler = DialogHandler;
            dlgHandler.PrinterIndex = rbSelect.Checked ? cbxPrinters.SelectedIndex : _printerIndex;
        }

        private void LoadHandler(object sender, EventArgs e)
        {
            var printers = new List<string>(DialogHandler.GetPrinters());
            cbxPrinters.Items.AddRange(printers.ToArray());

            _printerIndex = DialogHandler.PrinterIndex;
            if (cbxPrinters.Items.Count > 0)
            {
                cbxPrinters.SelectedIndex = _printerIndex;
            }
        }

        private void FormClosingHandler(object sender, FormClosingEventArgs e)
        {
            var dlgParams = DialogHandler.DialogParams;

            dlgParams.PrinterIndex = rbSelect.Checked ? cbxPrinters.SelectedIndex : -1;
            dlgParams.DialogResult = DialogResult;
        }

        private void BtnClick(object sender, EventArgs e)
        {
            Close();
        }

        private void OnChangedSelection(object sender, EventArgs e)
        {
            cbxPrinters.Enabled = rbSelect.Checked;
            if (rbSelect.Checked)
            {
                cbxPrinters.Focus();
            }

            PrepareSelectedPrinter();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            cbxPrinters = new ComboBox();
            btnOk = new Button();
            btnCancel = new Button();
            rbDefault = new RadioButton();
            rbSelect = new RadioButton();
            lblSetPrinter = new Label();
            SuspendLayout();
            // 
            // cbxPrinters
            // 
            cbxPrinters.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbxPrinters.DropDownStyle = ComboBoxStyle.DropDownList;
            cbxPrinters.Enabled = false;
            cbxPrinters.FormattingEnabled = true;
            cbxPrinters.Location = new Point(108, 65);
            cbxPrinters.Name = "cbxPrinters";
            cbxPrinters.Size = new Size(398, 21);
            cbxPrinters.TabIndex = 2;
            cbxPrinters.SelectedIndexChanged += (sender, args) => PrepareSelectedPrinter();
            // 
            // btnOk
            // 
            btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOk.DialogResult = DialogResult.OK;
            btnOk.Location = new Point(344, 92);
            btnOk.Name = "btnOk";
            btnOk.Size = new Size(75, 23);
            btnOk.TabIndex = 3;
            btnOk.Text = "&OK";
            btnOk.UseVisualStyleBackColor = true;
            btnOk.Click += BtnClick;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(431, 92);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 4;
            btnCancel.Text = "&Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += BtnClick;
            // 
            // rbDefault
            // 
            rbDefault.AutoSize = true;
            rbDefault.Checked = true;
            rbDefault.Location = new Point(12, 35);
            rbDefault.Name = "rbDefault";
            rbDefault.Size = new Size(174, 17);
            rbDefault.TabIndex = 5;
            rbDefault.TabStop = true;
            rbDefault.Text = "Print with &current print settings";
            rbDefault.UseVisualStyleBackColor = true;
            rbDefault.CheckedChanged += OnChangedSelection;
            // 
            // rbSelect
            // 
            rbSelect.AutoSize = true;
            rbSelect.Location = new Point(12, 65);
            rbSelect.Name = "rbSelect";
            rbSelect.Size = new Size(90, 17);
            rbSelect.TabIndex = 6;
            rbSelect.Text = "Print printer:";
            rbSelect.UseVisualStyleBackColor = true;
            rbSelect.CheckedChanged += OnChangedSelection;
            // 
            // lblSetPrinter
            // 
            lblSetPrinter.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblSetPrinter.AutoSize = true;
            lblSetPrinter.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            lblSetPrinter.Location = new Point(10, 10);
            lblSetPrinter.Name = "lblSetPrinter";
            lblSetPrinter.Size = new Size(389, 13);
            lblSetPrinter.TabIndex = 7;
            lblSetPrinter.Text = "Please choose the printer for print operation:";
            lblSetPrinter.TextAlign = ContentAlignment.TopRight;
            // 
            // PrintDialogForm
            // 
            AcceptButton = btnOk;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new Size(518, 127);
            Controls.Add(lblSetPrinter);
            Controls.Add(rbSelect);
            Controls.Add(rbDefault);
            Controls.Add(btnCancel);
            Controls.Add(btnOk);
            Controls.Add(cbxPrinters);
            Name = "PrintDialogForm";
            Text = "valdaNia: Print";
            TopMost = true;
            Load += LoadHandler;
            FormClosing += FormClosingHandler;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}

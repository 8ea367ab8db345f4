using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using valdaNia.WinUI.Common;

/// <summary>
/// Modal text prompt. Callers set the title, message, initial text and position, then read
/// GetCurrentText and IsConfirmed after it closes.
/// </summary>
internal sealed class InputDialog : Form
{
    private RoundedButton _bOK;

    private RoundedButton _bCancel;

    private Label _label1;

    private TextBox _textBox1;

    private Point _location;

    private Container _components;

    private string _textInputValue;

    private bool _okEnabled;

    private bool _windowDialogResult;

    public InputDialog()
    {
        InitializeComponent();
        // Runs after the designer setup so the recorded value starts empty rather than null at run
        // time.
        InitCustomComponents();
    }

    /// <summary>
    /// Required to dispose the form and its components.
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && _components != null)
        {
            _components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Initialize form components
    /// </summary>
    private void InitCustomComponents()
    {
        // The designer builds the form too; run-time state is left alone there.
        if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
        {
            return;
        }
        SetTextInputValue(string.Empty);
    }

    /// <summary>
    /// This method is required to support the layout of the form and is
    /// the same content as the code editor method.
    /// </summary>
    private void InitializeComponent()
    {
        _bOK = new RoundedButton();
        _textBox1 = new TextBox();
        _label1 = new Label();
        _bCancel = new RoundedButton();
        SuspendLayout();
        _bOK.BackColor = Color.FromArgb(0, 123, 137);
        _bOK.DialogResult = DialogResult.OK;
        _bOK.Enabled = false;
        _bOK.FlatAppearance.BorderSize = 0;
        _bOK.FlatStyle = FlatStyle.Flat;
        _bOK.Font = new Font("Segoe UI", 9f, FontStyle.Bold, GraphicsUnit.Pixel);
        _bOK.ForeColor = Color.White;
        _bOK.Location = new Point(250, 8);
        _bOK.Name = "_bOK";
        _bOK.Radius = 10;
        _bOK.Size = new Size(100, 32);
        _bOK.TabIndex = 1;
        _bOK.Text = "Yes";
        _bOK.UseVisualStyleBackColor = false;
        _bOK.Click += BOk_Click;
        _textBox1.Location = new Point(8, 80);
        _textBox1.Name = "_textBox1";
        _textBox1.Size = new Size(344, 20);
        _textBox1.TabIndex = 0;
        _textBox1.TextChanged += TextBox1_TextChanged;
        _label1.Location = new Point(16, 8);
        _label1.Name = "_label1";
        _label1.Size = new Size(228, 64);
        _label1.TabIndex = 3;
        _label1.Text = "{0}";
        _bCancel.BackColor = Color.FromArgb(0, 123, 137);
        _bCancel.DialogResult = DialogResult.Cancel;
        _bCancel.FlatAppearance.BorderSize = 0;
        _bCancel.FlatStyle = FlatStyle.Flat;
        _bCancel.Font = new Font("Segoe UI", 9f, FontStyle.Bold, GraphicsUnit.Pixel);
        _bCancel.ForeColor = Color.White;
        _bCancel.Location = new Point(250, 42);
        _bCancel.Name = "_bCancel";
        _bCancel.Radius = 10;
        _bCancel.Size = new Size(100, 32);
        _bCancel.TabIndex = 2;
        _bCancel.Text = "Cancel";
        _bCancel.UseVisualStyleBackColor = false;
        _bCancel.Click += BCancel_Click;
        AcceptButton = _bOK;
        AutoScaleBaseSize = new Size(5, 13);
        CancelButton = _bCancel;
        ClientSize = new Size(362, 111);
        Controls.Add(_bCancel);
        Controls.Add(_label1);
        Controls.Add(_textBox1);
        Controls.Add(_bOK);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "RoundedCornerInputBoxForm";
        ShowIcon = false;
        ShowInTaskbar = false;
        Text = "{0}";
        Load += OnLoad;
        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Set control initial properties
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnLoad(object sender, EventArgs e)
    {
        if (!_location.IsEmpty)
        {
            Top = _location.Y;
            Left = _location.X;
        }
        // OK starts enabled only if SetOkEnabled(true) was called before showing; otherwise the
        // user has to type something first.
        _bOK.Enabled = IsOkEnabled();
    }

    /// <summary>
    /// Handles the Click event of the BOk control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="T:System.EventArgs"></see> instance containing the event data.</param>
    private void BOk_Click(object sender, EventArgs e)
    {
        // The text is recorded on both OK and Cancel, so callers must check IsConfirmed before
        // trusting GetCurrentText.
        SetTextInputValue(_textBox1.Text);
        SetWindowDialogResult(aWindowDialogResult: true);
    }

    /// <summary>
    /// Handles the Click event of the BCancel control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="T:System.EventArgs"></see> instance containing the event data.</param>
    private void BCancel_Click(object sender, EventArgs e)
    {
        SetTextInputValue(_textBox1.Text);
        SetWindowDialogResult(aWindowDialogResult: false);
    }

    private void TextBox1_TextChanged(object sender, EventArgs e)
    {
        // Once the text box is cleared, OK stays enabled only when the caller forced it with
        // SetOkEnabled.
        _bOK.Enabled = IsOkEnabled() || _textBox1.Text.Length > 0;
    }

    /// <summary>
    /// Set the window title
    /// </summary>
    /// <param name="aLable"></param>
    public void SetTitle(string aLable)
    {
        Text = aLable;
    }

    /// <summary>
    /// Set the label of the item being edited
    /// </summary>
    public void SetMessage(string aLable)
    {
        _label1.Text = aLable;
    }

    /// <summary>
    /// Return the recorded text input
    /// </summary>
    /// <returns></returns>
    public string GetCurrentText()
    {
        return _textInputValue;
    }

    private void SetTextInputValue(string aTextInvputValue)
    {
        _textInputValue = aTextInvputValue;
    }

    /// <summary>
    /// Selecting all lets the user overwrite the initial value by typing straight away.
    /// </summary>
    public void SetInputText(string aText)
    {
        _textBox1.Text = aText;
        _textBox1.SelectAll();
    }

    /// <summary>
    /// An empty Point leaves the default placement.
    /// </summary>
    public void SetSavedLocation(Point aDesktopLocation)
    {
        _location = aDesktopLocation;
    }

    public bool IsOkEnabled()
    {
        return _okEnabled;
    }

    public void SetOkEnabled(bool aValue)
    {
        _okEnabled = aValue;
    }

    public bool IsConfirmed()
    {
        return _windowDialogResult;
    }

    private void SetWindowDialogResult(bool aWindowDialogResult)
    {
        _windowDialogResult = aWindowDialogResult;
    }
}

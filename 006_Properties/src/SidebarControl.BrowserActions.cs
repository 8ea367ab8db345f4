using System.Drawing;
using System.Windows.Forms;
using valdaNia.WinUI.Common;
using valdaNia.WinUI.Common.Helpers;

public partial class SidebarControl
{
	/// <summary>
	/// Back, Forward, Refresh, Clear cache, Add comment, Print and Save page (UIHelper), and the text
	/// extraction panel, enabled while recording.
	/// </summary>
	partial void AddBrowserActions(ToolStripDropDownButton tools)
	{
		extractItem = new ToolStripMenuItem("Extract text...", null, delegate { ShowTextExtract(); });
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
}

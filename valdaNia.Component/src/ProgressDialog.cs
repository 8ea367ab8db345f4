/*
 * Handles a progress dialog. On construction it marks itself as the progress type, lets
 * dialog-show listeners see or replace the settings object, and keeps the result as its
 * parameters.
 */
using System;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Logic;

internal sealed class ProgressDialog : DialogHandlerBase
{
	public ProgressDialog(WindowWrapper window, DialogHook dialogHook) : base(window, dialogHook)
	{
		this.SetDialogType(valdaNia.Core.DialogManager.Entities.Enums.DialogType.Progress);
		object @params = dialogHook.DialogSettings.dqb();
		this.Hook().RaiseDialogShow(this, this.DialogType(), (int) this.GetDialogKind(), ref @params);
		// The settings are passed by reference so a listener can swap the object. A result that is
		// not ProgressDialogParams is stored as null.
		this.SetDialogParams(@params as ProgressDialogParams);
	}

	public override Type DialogFormType()
	{
		return typeof(BaseDialogForm);
	}

	public NodeKind GetDialogKind()
	{
		// A negative flag means the kind is not computed yet. IsProgressPane sets its output to
		// the default NodeKind, so that is the value cached in the flags.
		if (this.Flags() < 0)
		{
			IsProgressPane(this.Window(), out var result);
			this.SetFlags((int) result);
		}

		return (NodeKind) this.Flags();
	}

	public static bool IsProgressPane(WindowWrapper window)
	{
		return IsProgressPane(window, out var result);
	}

	public static bool IsProgressPane(WindowWrapper window, out NodeKind dialogType)
	{
		dialogType = default(NodeKind);
		var items = new[]
		{
			4359,
			4353,
			13138,
			13137,
			13139,
			2
		};

		return window.bfy(items);
	}

	protected override void RunDialog()
	{
	}
}

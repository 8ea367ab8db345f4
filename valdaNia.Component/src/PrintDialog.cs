/*
 * Handles the hooked print dialog. The constructor raises the hook's dialog-show event with the
 * configured print parameters and keeps whatever object the event hands back, so a listener may
 * replace it. RunDialog waits, optionally resets the scroll position and selects an item in the
 * list by the copies value, then presses OK or Cancel by id. The list is located anew on each call
 * through FindListControl, whose lookup differs before and after Vista.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Logic;

sealed class PrintDialog : DialogHandlerBase
{
    public PrintDialog(WindowWrapper window, DialogHook hook) : base(window, hook)
    {
        SetDialogType(valdaNia.Core.DialogManager.Entities.Enums.DialogType.Print);
        object parameters = hook.DialogSettings.GetPrintParams();
        Hook().RaiseDialogShow(this, DialogType(), Flags(), ref parameters);
        // If the event leaves an object that is not PrintDialogParams, the stored parameters
        // become null.
        SetPrintParams(parameters as PrintDialogParams);
    }

    public override Type DialogFormType()
    {
        return typeof(PrintOptionsDialog);
    }

    public PrintDialogParams PrintParams()
    {
        return DialogParams() as PrintDialogParams;
    }

    void SetPrintParams(PrintDialogParams parameters)
    {
        SetDialogParams(parameters);
    }

    /// <summary>
    /// Polls until the list reports a focused item, pumping messages between tries. The result is
    /// one less than that item; for example, focused item 3 gives 2. A result of -1 means the
    /// window closed first.
    /// </summary>
    public int GetLastPageIndex()
    {
        do
        {
            ListControl list = FindListControl();
            int focused = list.GetFocusedItem();
            if (focused >= 0)
                return focused - 1;
            BrowserNavigator.PumpMessages(ApartmentFlags.None);
        }
        while (Window().IsValid());

        return -1;
    }

    public void SetCurrentPage(int page)
    {
        ListControl list = FindListControl();
        // Offset by one, matching GetLastPageIndex: page 0 selects item 1.
        list.SetItemState(page + 1);
    }

    public static bool IsPrintDialogWindow(WindowWrapper window)
    {
        // A window whose parent already qualifies is rejected, so only the outermost match counts.
        // The test itself checks for control ids 1, 2, 9, 12321 and 12320.
        WindowWrapper parent = new WindowWrapper(window.GetParent());
        if (parent.IsValid())
        {
            if (IsPrintDialogWindow(parent))
                return false;
        }

        return window.HasControls(new int[] { 1, 2, 9, 12321, 12320 });
    }

    protected override void RunDialog()
    {
        Thread.Sleep(1000);

        // A negative copies value skips the scroll reset and list selection entirely.
        if (PrintParams().GetResult() == DialogResult.OK && PrintParams().GetCopies() >= 0)
        {
            ResetScrollPosition();
            Thread.Sleep(100);
            SetCurrentPage(PrintParams().GetCopies());
            Thread.Sleep(100);
        }

        // Presses the standard IDOK and IDCANCEL ids for affirmative and negative results.
        PressButtonForResult(PrintParams().GetResult(), 1, 2);
    }

    public IEnumerable<string> GetPrinterNames()
    {
        try
        {
            do
            {
                ListControl list = FindListControl();
                int count = list.GetItemCount();
                if (count > 0)
                {
                    // The first entry is dropped from the returned names. An empty array comes
                    // back if the window closes before the list fills, and any failure is rethrown
                    // wrapped in EngineException2.
                    List<string> names = new List<string>(list.EnumerateItems());
                    if (names.Count > 0)
                        names.RemoveAt(0);
                    return names;
                }
                BrowserNavigator.PumpMessages(ApartmentFlags.None);
            }
            while (Window().IsValid());

            return new string[0];
        }
        catch (Exception ex)
        {
            throw new EngineException2(StringTable.Get(-1313125012), ex);
        }
    }

    ListControl FindListControl()
    {
        WindowWrapper container = new WindowWrapper(Window().FindChild(IntPtr.Zero, StringTable.Get(-1313128006), null));
        // On Vista and later the list is a named child of the container; earlier it is dialog item
        // 1001.
        IntPtr handle = EnvironmentCheck.IsVistaOrLater()
            ? container.FindChild(IntPtr.Zero, StringTable.Get(-1313125049), null)
            : container.GetDialogItem(1001);
        return new ListControl(handle, 1);
    }

    void ResetScrollPosition()
    {
        ListControl list = new ListControl(Window(), 12320);
        list.SetScrollPosition(0);
    }
}

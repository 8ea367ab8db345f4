/*
 * Recognises the Win32 print dialog and replays a recorded printer choice. Detection tests dialog
 * item ids, and the printer list is read from a list view nested in the dialog. ApplyRecordedData
 * switches to the first tab, selects the saved printer and clicks the button for the recorded
 * result. PrinterIndex and GetPrinters both skip the list view's first item, so printer index 0 is
 * the second list entry.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using valdaNia.Core.DialogManager.Entities;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Entities.Enums;
using valdaNia.Core.DialogManager.Exceptions;
using valdaNia.Core.DialogManager.WinUI;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Helpers;
using valdaNia.Core.Logic;
using valdaNia.Core.WinApi.Declarations;

namespace valdaNia.Core.DialogManager.Logic
{
    public class PrintDialogHandler : BaseDialogHandler
    {
        public PrintDialogHandler(WindowWrapper window, DialogHook dialogHook) : base(window, dialogHook)
        {
            DialogType = DialogType.Print;
            object obj = dialogHook.DialogSettings.PrintDialogParams;
            DialogHook.SetDefaultDialogParams(this, DialogType, DialogSubType, ref obj);
            SetDialogParams(obj as PrintDialogParams);
        }

        public override Type HookDialogClass => typeof (PrintDialogForm);

        public PrintDialogParams DialogParams
        {
            get { return base.DialogParams as PrintDialogParams; }
        }

        void SetDialogParams(PrintDialogParams obj)
        {
            base.DialogParams = obj;
        }

        /// <summary>
        /// The getter polls until an item is selected, pumping messages without removing them, and
        /// returns -1 if the dialog window disappears. Indices are shifted by one to skip the first
        /// item: selected item 3 gives printer index 2, and setting 2 selects item 3. Under the
        /// sidebar host, the setter also passes the process id that owns the list view.
        /// </summary>
        public int PrinterIndex
        {
            get
            {
                int index;
                do
                {
                    index = ListView().GetSelectedListViewItem();
                    if (index < 0)
                    {
                        valdaNia.Core.Helpers.WaitHelper.RunMessageLoop(PeekMessageOption.PM_NOREMOVE);
                        if (!IEDialogWindow.IsWindow())
                            return -1;
                    }
                } while (index < 0);

                return index - 1;
            }
            set
            {
                var wrapper = ListView();
                if (MacroManager.HostAppType == HostAppType.valdaNiaSidebar)
                {
                    uint processId;
                    User32Dll.GetWindowThreadProcessId(wrapper.Handle, out processId);
                    wrapper.SetSelectedListViewItem(value + 1, processId);
                }
                else
                {
                    wrapper.SetSelectedListViewItem(value + 1);
                }
            }
        }

        /// <summary>
        /// A window is rejected when its live parent itself passes this test; the check recurses up
        /// the parent chain. Otherwise the result comes from testing the window's own item ids.
        /// </summary>
        public static bool IsThisDialogType(WindowWrapper window)
        {
            WindowWrapper parentWindow;

            if (window.Parent != IntPtr.Zero)
            {
                parentWindow = new WindowWrapper(window.Parent);
                
                if (parentWindow.IsWindow())
                {
                    if (IsThisDialogType(parentWindow))
                    {
                        return false;
                    }
                }
            }

            return window.TestDlgItems(new int[] { 1, 2, 9, 12321, 12320 });
        }

        /// <summary>
        /// Waits one second first. Only for an OK result with a non-negative saved index does it
        /// switch to the first tab and select the printer; the button for the recorded result is
        /// clicked in every case.
        /// </summary>
        protected override void ApplyRecordedData()
        {
            System.Threading.Thread.Sleep(1000);

            if (DialogParams.DialogResult == DialogResult.OK)
            {
                if (DialogParams.PrinterIndex >= 0)
                {
                    ChangeActiveTab();

                    System.Threading.Thread.Sleep(100);

                    PrinterIndex = DialogParams.PrinterIndex;

                    System.Threading.Thread.Sleep(100);
                }
            }
            ClickButton(DialogParams.DialogResult, 1, 2);
        }

        /// <summary>
        /// Waits for the list to fill, pumping messages, and returns an empty list if the dialog
        /// closes first. The first item is dropped to match the PrinterIndex offset, and any
        /// failure is rethrown as DialogManagerException.
        /// </summary>
        public IEnumerable<string> GetPrinters()
        {
            try
            {
                while (true)
                {
                    var wrapper = ListView();
                    if (wrapper.GetListViewItemsCount() <= 0)
                    {
                        valdaNia.Core.Helpers.WaitHelper.RunMessageLoop(PeekMessageOption.PM_NOREMOVE);
                        if (!IEDialogWindow.IsWindow())
                            return new string[] { };
                    }
                    else
                    {
                        var list = new List<string>(wrapper.GetListViewItems());
                        if (list.Count > 0) list.RemoveAt(0);
                        return list;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new DialogManagerException("Can't get printers' list.", ex);
            }
        }

        /// <summary>
        /// On Vista and later this takes the ListView20WndClass child of the SysListView32 window;
        /// earlier systems use that window's dialog item 1001.
        /// </summary>
        ControlWrapper ListView()
        {
            var view = new WindowWrapper(IEDialogWindow.GetChildWindow(IntPtr.Zero, @"SysListView32", null));
            return new ControlWrapper(VersionHelper.IsWindowsVistaOrLater()
                ? view.GetChildWindow(IntPtr.Zero, @"ListView20WndClass", null)
                : view.GetDlgItem(1001), 1);
        }

        /// <summary>
        /// Selects the first tab of the tab control found at item 0x3020.
        /// </summary>
        void ChangeActiveTab()
        {
            var control = new ControlWrapper(IEDialogWindow, 0x3020);
            control.SelectTab(0);
        }
    }
}

/*
 * Automates a print dialog by selecting a printer and pressing OK or Cancel from recorded
 * parameters, and by reading the printer list. Printer positions are exchanged with the list view
 * shifted by one, because item 0 of that list is a caption rather than a printer. Both
 * PrinterIndex and GetPrinters poll the list while pumping window messages. They stop once it has
 * a selection or items, or once the dialog window no longer exists.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using valdaNia.DialogManager.Entities.DialogParams;
using valdaNia.DialogManager.Exceptions;
using valdaNia.DialogManager.WinUI;
using valdaNia.Utils.Helpers;

namespace valdaNia.DialogManager.Logic
{
    public class PrintDialogHandler : BaseDialogHandler
    {
        public PrintDialogHandler(WindowWrapper window, DialogHook dialogHook) : base(window, dialogHook)
        {
            DialogType = Entities.Enums.DialogType.Print;

            object dialogParams = dialogHook.DialogSettings.PrintDialogParams;
            DialogHook.FillRecordedDialogParams(DialogType, DialogSubType, ref dialogParams);
            DialogParams = dialogParams as PrintDialogParams;
        }

        public override Type HookDialogClass
        {
            get { return typeof (PrintDialogForm); }
        }

        public PrintDialogParams DialogParams
        {
            get { return base.DialogParams as PrintDialogParams; }
            private set { base.DialogParams = value; }
        }

        public int PrinterIndex
        {
            get
            {
                // Keeps polling while the dialog is open; for example, selected list item 3 yields
                // printer index 2, and a closed window yields -1.
                while (true)
                {
                    ControlWrapper dialogListView = GetPrinterListView();
                    int selectedPrinter = dialogListView.GetSelectedListViewItem();
                    if (selectedPrinter >= 0)
                    {
                        return selectedPrinter - 1;
                    }

                    Application.DoEvents();
                    if (IEDialogWindow.IsWindow() == false)
                    {
                        return -1;
                    }
                }
            }

            set
            {
                ControlWrapper dialogListView = GetPrinterListView();
                // Reverse of the getter's offset: printer index 0 selects list item 1.
                dialogListView.SetSelectedListViewItem(value + 1);
            }
        }

        public static bool IsThisDialogType(WindowWrapper window)
        {
            WindowWrapper parentWindow;

            // If the parent window is itself a print dialog, this window is rejected. The
            // recursive check climbs the parent chain, so only the outermost matching window
            // counts.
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

        protected override void ApplyRecordedData()
        {
            // The one-second wait lets the dialog finish filling its controls before anything is
            // changed.
            Thread.Sleep(1000);
            
            if (DialogParams.DialogResult == DialogResult.OK)
            {
                // A printer is chosen only when confirming with a recorded index; a negative index
                // keeps the dialog's current selection. The General tab (tab 0) is activated first
                // so the printer list is reachable.
                if (DialogParams.PrinterIndex >= 0)
                {
                    SetActiveGeneralsTab();
                    Thread.Sleep(100);
                    PrinterIndex = DialogParams.PrinterIndex;
                    Thread.Sleep(100);
                }
                
            }
            ClickButton(DialogParams.DialogResult, 1, 2);
        }

        public IEnumerable<string> GetPrinters()
        {
            try
            {
                ControlWrapper printerListView;
                int itemsCount;
                do
                {
                    printerListView = GetPrinterListView();
                    itemsCount = printerListView.GetListViewItemsCount();
                    // An empty list is treated as not yet loaded; if the window closes while
                    // waiting, an empty array is returned instead.
                    if (itemsCount <= 0)
                    {
                        Application.DoEvents();
                        if (IEDialogWindow.IsWindow() == false)
                        {
                            return new string[] {};
                        }
                    }
                } while (itemsCount <= 0);
            
                List<string> printersList = new List<string>(printerListView.GetListViewItems());
                if (printersList.Count > 0)
                {
                    // After dropping the caption item, list position n in the result matches
                    // printer index n.
                    printersList.RemoveAt(0); // remove "Printer" caption - empty item
                }
                return printersList;
            }
            catch (Exception exc)
            {
                // Any failure while reading the list surfaces as a DialogManagerException that
                // carries the original exception.
                throw new DialogManagerException("Error retrieving printers list", exc);
            }
        }

        private ControlWrapper GetPrinterListView()
        {
            // The list view sits inside the first #32770 child. On major version 6 or later it is
            // found by its SysListView32 class; otherwise it is dialog item 1001.
            WindowWrapper parentWindowWrapper = new WindowWrapper(IEDialogWindow.GetChildWindow(IntPtr.Zero, "#32770", null));
            IntPtr dialogListViewHandle;
            if (Environment.OSVersion.Version.Major >= 6)
            {
                dialogListViewHandle = parentWindowWrapper.GetChildWindow(IntPtr.Zero, "SysListView32", null);
            }
            else
            {
                dialogListViewHandle = parentWindowWrapper.GetDlgItem(1001);
            }
            return new ControlWrapper(dialogListViewHandle, 1);
        }

        private void SetActiveGeneralsTab()
        {
            // 12320 is the same id that IsThisDialogType requires, used here as the tab control.
            ControlWrapper tabControl = new ControlWrapper(IEDialogWindow, 12320);
            tabControl.SelectTab(0);
        }

    }
}

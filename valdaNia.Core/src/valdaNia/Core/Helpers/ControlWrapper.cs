using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Automation;
using valdaNia.Core.WinApi.Declarations;
using valdaNia.Core.WinAPI.Structs;

namespace valdaNia.Core.Helpers
{
    /// <summary>
    /// Wraps a standard Win32 control in another application and drives it only through window
    /// messages sent to its own handle or to its parent.
    /// </summary>
    public class ControlWrapper : WindowWrapper
    {
        public ControlWrapper(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// The control with the given id in the dialog parent.
        /// </summary>
        public ControlWrapper(IntPtr parent, int controlId) : base(User32Dll.GetDlgItem(parent, controlId))
        {
        }

        public ControlWrapper(WindowWrapper parent, int controlId) : this(parent.Handle, controlId)
        {
        }

        private static class Messages
        {
            public const uint WM_COMMAND = 0x0111;
            public const int BN_CLICKED = 0;
            public const int CBN_CLOSEUP = 8;

            public const uint LB_SETCURSEL = 0x0186;
            public const uint LB_GETCURSEL = 0x0188;
            public const uint LB_GETTEXT = 0x0189;
            public const uint LB_GETTEXTLEN = 0x018A;
            public const uint LB_GETCOUNT = 0x018B;

            public const uint CB_GETCOUNT = 0x0146;
            public const uint CB_GETCURSEL = 0x0147;
            public const uint CB_GETLBTEXT = 0x0148;
            public const uint CB_GETLBTEXTLEN = 0x0149;
            public const uint CB_SETCURSEL = 0x014E;

            public const uint LVM_GETITEMCOUNT = 0x1004;
            public const uint LVM_GETITEM = 0x1005;
            public const uint LVM_GETNEXTITEM = 0x100C;
            public const uint LVM_SETITEMSTATE = 0x102B;
            public const uint LVNI_SELECTED = 0x0002;
            public const uint LVIS_FOCUSED = 0x0001;
            public const uint LVIS_SELECTED = 0x0002;

            public const uint BM_GETCHECK = 0x00F0;
            public const uint BM_SETCHECK = 0x00F1;

            public const uint PBM_GETRANGE = 0x0407;

            public const uint TCM_SETCURFOCUS = 0x1330;

            public const uint PROCESS_VM_OPERATION = 0x0008;
            public const uint PROCESS_VM_WRITE = 0x0020;
            public const uint MEM_COMMIT = 0x1000;
            public const uint MEM_RELEASE = 0x8000;
            public const uint PAGE_READWRITE = 0x04;
        }

        #region Button

        /// <summary>
        /// Click control.
        /// </summary>
        /// <param name="wait">If true it waits for control to notify the parent window; use true for controls which can show a MessageBox.</param>
        public void ClickButton(bool wait)
        {
            if (wait)
            {
                // SendMessage blocks until the parent's WM_COMMAND handler returns, so a modal
                // MessageBox opened by the handler also blocks this call.
                User32Dll.SendMessage(Parent, Messages.WM_COMMAND, (IntPtr)Macros.MakeLong(this.ControlId, Messages.BN_CLICKED), this.Handle);
            }
            else
            {
                // PostMessage only queues the notification and returns at once, so the caller
                // never waits on whatever the parent does in response.
                User32Dll.PostMessage(Parent, Messages.WM_COMMAND, (IntPtr)Macros.MakeLong(this.ControlId, Messages.BN_CLICKED), this.Handle);
            }
        }
        #endregion

        #region ListBox

        public int GetListBoxItemsCount()
        {
            return (int)User32Dll.SendMessage(this.Handle, Messages.LB_GETCOUNT, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Items are read lazily, one message pair per item, so a list that changes while being
        /// enumerated can yield a mix of old and new text.
        /// </summary>
        public IEnumerable<string> GetListBoxItems()
        {
            int count = this.GetListBoxItemsCount();
            for (int i = 0; i < count; ++i)
            {
                // LB_GETTEXTLEN gives the length without the terminating null, and that length
                // becomes the builder's capacity before LB_GETTEXT fills it.
                StringBuilder itemText = new StringBuilder((int)User32Dll.SendMessage(this.Handle, Messages.LB_GETTEXTLEN, (IntPtr)i, IntPtr.Zero));
                User32Dll.SendMessage(this.Handle, Messages.LB_GETTEXT, (IntPtr)i, itemText);
                yield return itemText.ToString();
            }
        }

        /// <summary>
        /// Gets zero based index of selected listbox item.
        /// </summary>
        public int GetSelectedListBoxItem()
        {
            return (int)User32Dll.SendMessage(this.Handle, Messages.LB_GETCURSEL, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Sets selected listbox item by zero based index.
        /// </summary>
        /// <param name="index">The index.</param>
        public void SetSelectedListBoxItem(int index)
        {
            User32Dll.SendMessage(this.Handle, Messages.LB_SETCURSEL, (IntPtr)index, IntPtr.Zero);
        }

        #endregion

        #region ComboBox

        public int GetComboBoxItemsCount()
        {
            return (int)User32Dll.SendMessage(this.Handle, Messages.CB_GETCOUNT, IntPtr.Zero, IntPtr.Zero);
        }

        public IEnumerable<string> GetComboBoxItems()
        {
            int count = this.GetComboBoxItemsCount();
            for (int i = 0; i < count; ++i)
            {
                StringBuilder itemText = new StringBuilder((int)User32Dll.SendMessage(this.Handle, Messages.CB_GETLBTEXTLEN, (IntPtr)i, IntPtr.Zero));
                User32Dll.SendMessage(this.Handle, Messages.CB_GETLBTEXT, (IntPtr)i, itemText);
                yield return itemText.ToString();
            }
        }

        /// <summary>
        /// Gets zero based index of selected combo item.
        /// </summary>
        public int GetSelectedComboBoxItem()
        {
            return (int)User32Dll.SendMessage(this.Handle, Messages.CB_GETCURSEL, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Sets selected combo item by zero based index.
        /// </summary>
        /// <param name="index">The index.</param>
        public void SetSelectedComboBoxItem(int index)
        {
            User32Dll.SendMessage(this.Handle, Messages.CB_SETCURSEL, (IntPtr)index, IntPtr.Zero);
            // Setting the selection with CB_SETCURSEL sends no notification to the parent, so a
            // CBN_CLOSEUP WM_COMMAND is sent by hand to let the owning window react.
            User32Dll.SendMessage(this.Parent, Messages.WM_COMMAND, (IntPtr)Macros.MakeLong(this.ControlId, Messages.CBN_CLOSEUP), this.Handle);
        }
        #endregion

        #region ListView

        public int GetListViewItemsCount()
        {
            return (int)User32Dll.SendMessage(this.Handle, Messages.LVM_GETITEMCOUNT, IntPtr.Zero, IntPtr.Zero);
        }

        public IEnumerable<string> GetListViewItems()
        {
            // A mask of 1 asks for the text only; the 260 here must match the length of the buffer
            // string set for each item.
            LVITEM lvItem = new LVITEM
            {
                mask = 0x00000001,
                cchTextMax = 260
            };

            int count = GetListViewItemsCount();
            for (int i = 0; i < count; ++i)
            {
                lvItem.iItem = i;
                // Each item gets a fresh buffer of 260 nulls, and the text is cut at the first
                // null. For example, "abc" comes back as "abc" followed by 257 nulls and is
                // trimmed to three characters.
                lvItem.pszText = new string('\0', 260);
                User32Dll.SendMessage(this.Handle, Messages.LVM_GETITEM, IntPtr.Zero, ref lvItem);
                var itemText = lvItem.pszText;
                int nullIndex = itemText.IndexOf('\0');
                if (nullIndex >= 0)
                {
                    itemText = itemText.Substring(0, nullIndex);
                }
                yield return itemText;
            }
        }

        public int GetSelectedListViewItem()
        {
            // A start index of -1 searches from the beginning, so this returns the first selected
            // item, or -1 when nothing is selected.
            return (int)User32Dll.SendMessage(this.Handle, Messages.LVM_GETNEXTITEM, (IntPtr)(-1), (IntPtr)Messages.LVNI_SELECTED);
        }

        /// <summary>
        /// Passes a pointer to LVITEM in this process; the overload taking a pid writes the
        /// structure into the target process instead.
        /// </summary>
        public void SetSelectedListViewItem(int index)
        {
            LVITEM lvItem = new LVITEM
            {
                stateMask = Messages.LVIS_SELECTED | Messages.LVIS_FOCUSED,
                state = Messages.LVIS_SELECTED | Messages.LVIS_FOCUSED
            };

            User32Dll.SendMessage(this.Handle, Messages.LVM_SETITEMSTATE, (IntPtr)index, ref lvItem);
        }

        /// <summary>
        /// The LVITEM is written into memory allocated inside the target process, because the list
        /// view reads the pointer in its own address space.
        /// </summary>
        public void SetSelectedListViewItem(int index, uint pid)
        {
            IntPtr hProcess = IntPtr.Zero;
            IntPtr pStr = IntPtr.Zero;
            IntPtr plvi = IntPtr.Zero;

            try
            {
                // This 1024-byte local block is never passed anywhere, but it is still released in
                // the finally block.
                pStr = Marshal.AllocHGlobal(1024);

                hProcess = WinApi.Declarations.Kernel32Dll.OpenProcess(Messages.PROCESS_VM_OPERATION | Messages.PROCESS_VM_WRITE, false, pid);
                plvi = WinApi.Declarations.Kernel32Dll.VirtualAllocEx(hProcess, IntPtr.Zero, 1024, Messages.MEM_COMMIT, Messages.PAGE_READWRITE);

                LVITEM lvItem = new LVITEM
                {
                    stateMask = Messages.LVIS_SELECTED | Messages.LVIS_FOCUSED,
                    state = Messages.LVIS_SELECTED | Messages.LVIS_FOCUSED
                };

                // Only sizeof(LVITEM) bytes are copied into the 1024-byte remote block.
                if (!WinApi.Declarations.Kernel32Dll.WriteProcessMemory(hProcess, plvi, ref lvItem, Marshal.SizeOf(typeof(LVITEM)), IntPtr.Zero))
                {
                    throw new SystemException("WriteProcessMemory LVITEM failed");
                }

                User32Dll.SendMessage(this.Handle, Messages.LVM_SETITEMSTATE, (IntPtr)index, plvi);
            }
            finally
            {
                if (pStr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pStr);
                }

                // The remote block is freed only when allocation succeeded; with MEM_RELEASE the
                // size argument must be 0.
                if (plvi != IntPtr.Zero)
                {
                    WinApi.Declarations.Kernel32Dll.VirtualFreeEx(hProcess, plvi, 0, Messages.MEM_RELEASE);
                }

                if (hProcess != IntPtr.Zero)
                {
                    WinApi.Declarations.Kernel32Dll.CloseHandle(hProcess);
                }
            }
        }

        #endregion

        #region Checkbox

        public bool GetCheckBoxState()
        {
            // Only 1 counts as checked, so an indeterminate state (2) reads as false.
            return (int)User32Dll.SendMessage(this.Handle, Messages.BM_GETCHECK, IntPtr.Zero, IntPtr.Zero) == 1;
        }

        public void SetCheckBoxState(bool isChecked)
        {
            User32Dll.SendMessage(this.Handle, Messages.BM_SETCHECK, (IntPtr)(isChecked ? 1 : 0), IntPtr.Zero);
        }
        #endregion

        #region ProgressBar

        public int GetProgressBarMinimum()
        {
            // A wParam of 1 selects the low limit of the range, and 0 selects the high limit.
            return (int)User32Dll.SendMessage(this.Handle, Messages.PBM_GETRANGE, (IntPtr)1, IntPtr.Zero);
        }

        public int GetProgressBarMaximum()
        {
            return (int)User32Dll.SendMessage(this.Handle, Messages.PBM_GETRANGE, IntPtr.Zero, IntPtr.Zero);
        }

        #endregion

        #region TabControl

        public void SelectTab(int tabNumber)
        {
            // Moves the tab focus to this zero-based tab index; tabNumber is not checked against
            // the tab count.
            User32Dll.SendMessage(this.Handle, Messages.TCM_SETCURFOCUS, (IntPtr)tabNumber, IntPtr.Zero);
        }

        #endregion
    }
}

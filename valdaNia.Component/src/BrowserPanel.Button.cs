using valdaNia.Core.WinAPI.Structs;
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class ListControl : WindowWrapper
{
	public void SetCheckState(bool show)
	{
		if (show)
		{
			IntPtr intPtr = GetParentHandle();
			NativeMethods.SendMessage(intPtr, 273u, (IntPtr)WordUtil.MakeLong(GetControlId(), 0), Handle);
		}
		else
		{
			NativeMethods.PostMessage(GetParentHandle(), 273u, (IntPtr)WordUtil.MakeLong(GetControlId(), 0), Handle);
		}
	}

	public int GetColumnCount()
	{
		return (int)NativeMethods.SendMessage(Handle, 395u, IntPtr.Zero, IntPtr.Zero);
	}

	public IEnumerable<string> EnumerateColumns()
	{
		int count = GetColumnCount();
		for (int i = 0; i < count; i++)
		{
			IntPtr intPtr = NativeMethods.SendMessage(Handle, 394u, (IntPtr)i, IntPtr.Zero);
			StringBuilder sb = new StringBuilder((int)intPtr);
			NativeMethods.SendMessage(Handle, 393u, (IntPtr)i, sb);
			yield return sb.ToString();
		}
	}

	public int GetHeaderCount()
	{
		return (int)NativeMethods.SendMessage(Handle, 392u, IntPtr.Zero, IntPtr.Zero);
	}

	public void SelectColumn(int value)
	{
		NativeMethods.SendMessage(Handle, 390u, (IntPtr)value, IntPtr.Zero);
	}

	public int GetRowCount()
	{
		return (int)NativeMethods.SendMessage(Handle, 326u, IntPtr.Zero, IntPtr.Zero);
	}

	public IEnumerable<string> EnumerateRows()
	{
		int count = GetRowCount();
		for (int i = 0; i < count; i++)
		{
			IntPtr intPtr = NativeMethods.SendMessage(Handle, 329u, (IntPtr)i, IntPtr.Zero);
			StringBuilder sb = new StringBuilder((int)intPtr);
			NativeMethods.SendMessage(Handle, 328u, (IntPtr)i, sb);
			yield return sb.ToString();
		}
	}

	public int GetSelectedIndex()
	{
		return (int)NativeMethods.SendMessage(Handle, 327u, IntPtr.Zero, IntPtr.Zero);
	}

	public void SelectRow(int lpImageList)
	{
		NativeMethods.SendMessage(Handle, 334u, (IntPtr)lpImageList, IntPtr.Zero);
		NativeMethods.SendMessage(GetParentHandle(), 273u, (IntPtr)WordUtil.MakeLong(GetControlId(), 8), Handle);
	}

	public int GetItemCount()
	{
		return (int)NativeMethods.SendMessage(Handle, 4100u, IntPtr.Zero, IntPtr.Zero);
	}

	public IEnumerable<string> EnumerateItems()
	{
		int count = GetItemCount();
		LVITEM item = new LVITEM
		{
			mask = 1u,
			cchTextMax = 260
		};
		for (int i = 0; i < count; i++)
		{
			item.iItem = i;
			item.pszText = new string('\0', 260);
			NativeMethods.SendMessage(Handle, 4101u, IntPtr.Zero, ref item);
			string text = item.pszText;
			int num = text.IndexOf('\0');
			if (num > 0)
			{
				text = text.Substring(0, num);
			}
			yield return text;
		}
	}

	public int GetFocusedItem()
	{
		return (int)NativeMethods.SendMessage(Handle, 4108u, (IntPtr)(-1), (IntPtr)2);
	}

	public void SetItemState(int isWithoutImages)
	{
		LVITEM lPVITEM = new LVITEM
		{
			stateMask = 3u,
			state = 3u
		};
		NativeMethods.SendMessage(Handle, 4139u, (IntPtr)isWithoutImages, ref lPVITEM);
	}

	public bool IsChecked()
	{
		return (int)NativeMethods.SendMessage(Handle, 240u, IntPtr.Zero, IntPtr.Zero) == 1;
	}

	public void SetChecked(bool isTextLabels)
	{
		NativeMethods.SendMessage(Handle, 241u, (IntPtr)(isTextLabels ? 1 : 0), IntPtr.Zero);
	}

	public int GetSelectedTabState()
	{
		return (int)NativeMethods.SendMessage(Handle, 1031u, (IntPtr)1, IntPtr.Zero);
	}

	public int GetSelectedTabIndex()
	{
		return (int)NativeMethods.SendMessage(Handle, 1031u, IntPtr.Zero, IntPtr.Zero);
	}

	public void SetScrollPosition(int height)
	{
		NativeMethods.SendMessage(Handle, 4912u, (IntPtr)height, IntPtr.Zero);
	}
}

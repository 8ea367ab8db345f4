using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using valdaNia.Core.Helpers;
using valdaNia.Core.WinApi.Declarations;

public sealed class WindowAccessor : AccessibleWrapper
{
	
	private IntPtr _browserProcess;

	
	/// <summary>
	/// If the content window is not found or yields no accessible object, AccessibleObject stays
	/// null and every method falls back to its empty result.
	/// </summary>
	public WindowAccessor(IntPtr browserProcess)
	{
		this._browserProcess = browserProcess;
		AccessibleObjectFromWindow(FindIEContentWindow(browserProcess), NativeMsg.OBJID_DEFAULT_VALUE, ref base.AccessibleObject);
	}

	
	public bool IsAccessible()
	{
		return AccessibleObject != null;
	}

	
	public string GetDescriptionTrailer()
	{
		if (AccessibleObject == null)
		{
			return string.Empty;
		}
		foreach (AccessibleWrapper accessibleWrapper in Children)
		{
			foreach (AccessibleWrapper accessibleWrapper2 in accessibleWrapper.Children)
			{
				foreach (AccessibleWrapper accessibleWrapper3 in accessibleWrapper2.Children)
				{
					// Only an exact Selected|Selectable state matches; a tab that also has Focused
					// or HotTracked set is passed over.
					if (accessibleWrapper3.State == (AccessibleStates.Selected | AccessibleStates.Selectable))
					{
						string description = accessibleWrapper3.Description;
						bool flag = !string.IsNullOrEmpty(description) && description.Contains(Environment.NewLine);
						if (flag)
						{
							// The trailer is everything from the first line break on, trimmed, so
							// the first line of the description is dropped.
							return description.Substring(description.IndexOf(Environment.NewLine)).Trim();
						}
					}
				}
			}
		}
		return string.Empty;
	}

	
	/// <summary>
	/// Returns 0 when there is no accessible object, -1 when no tab is selected, otherwise the
	/// position of the selected tab across all panes.
	/// </summary>
	public int IndexOfSelectedChild()
	{
		bool flag = AccessibleObject == null;
		int result;
		if (flag)
		{
			result = 0;
		}
		else
		{
			int num = 0;
			foreach (AccessibleWrapper accessibleWrapper in from container in Children
				from pane in container.Children
				from item in pane.Children
				select item)
			{
				try
				{
					bool flag2 = accessibleWrapper.State == (AccessibleStates.Selected | AccessibleStates.Selectable);
					if (flag2)
					{
						return num;
					}
					num++;
				}
				catch (COMException ex)
				{
					int errorCode = ex.ErrorCode;
					// These COM error codes from a tab that is going away or busy are skipped, and
					// that tab is not counted; any other COM error is rethrown.
					bool flag3 = errorCode != -2147418094 && errorCode != -2147417848 && errorCode != -2147220992;
					if (flag3)
					{
						throw;
					}
				}
			}
			result = -1;
		}
		return result;
	}

	
	public IntPtr GetWindowHandle()
	{
		bool flag = AccessibleObject == null;
		IntPtr result;
		if (flag)
		{
			result = IntPtr.Zero;
		}
		else
		{
			// Only the first matching tab is used; its window handle is returned.
			foreach (AccessibleWrapper accessibleWrapper in 
				from container in Children
				from pane in container.Children
				from item in pane.Children
				let state = item.AccessibleObject.get_accState(0)
				where (int)state == (int)(AccessibleStates.Selected | AccessibleStates.Selectable)
				select item)
			{
				IntPtr result2;
				OleAccDll.WindowFromAccessibleObject(accessibleWrapper.AccessibleObject, out result2);
				return result2;
			}
			result = IntPtr.Zero;
		}
		return result;
	}

	
	public string GetSelectedChildName()
	{
		bool flag = AccessibleObject == null;
		string result;
		if (flag)
		{
			result = string.Empty;
		}
		else
		{
			foreach (AccessibleWrapper accessibleWrapper in 
				from container in Children
				from pane in container.Children
				from item in pane.Children
				let state = item.AccessibleObject.get_accState(0)
				where (int)state == (int)(AccessibleStates.Selected | AccessibleStates.Selectable)
				select item)
			{
				return accessibleWrapper.Name;
			}
			result = string.Empty;
		}
		return result;
	}

	
	public Rectangle GetSelectedChildBounds()
	{
		bool flag = AccessibleObject == null;
		Rectangle result;
		if (flag)
		{
			result = Rectangle.Empty;
		}
		else
		{
			foreach (AccessibleWrapper accessibleWrapper in 
				from container in Children
				from pane in container.Children
				from item in pane.Children
				let state = item.AccessibleObject.get_accState(0)
				where (int)state == (int)(AccessibleStates.Selected | AccessibleStates.Selectable)
				select item)
			{
				accessibleWrapper.AccessibleObject.accLocation(out var pxLeft, out var pyTop, out var pcxWidth, out var pcyHeight, 0);
				return new Rectangle(pxLeft, pyTop, pcxWidth, pcyHeight);
			}
			result = Rectangle.Empty;
		}
		return result;
	}

	
	public List<string> GetChildNames()
	{
		bool flag = AccessibleObject == null;
		List<string> result;
		if (flag)
		{
			result = new List<string>();
		}
		else
		{
			List<string> list = (from container in Children
				from pane in container.Children
				from item in pane.Children
				select item.Name).ToList<string>();
			// The last child of the pane is removed because it is not a tab, so the list holds tab
			// names only.
			flag = (list.Count > 0);
			if (flag)
			{
				list.RemoveAt(list.Count - 1);
			}
			result = list;
		}
		return result;
	}

	
	public int GetLastChildIndex()
	{
		bool flag = AccessibleObject == null;
		int result;
		if (flag)
		{
			result = 1;
		}
		else
		{
			// The pane's child count minus one is the number of tabs, leaving out the last non-tab
			// child; 0 when there are no items, 1 when there is no accessible object.
			result = (from container in Children
				from pane in container.Children
				from item in pane.Children
				select pane.ChildCount - 1).FirstOrDefault();
		}
		return result;
	}

	
	public void ClickChildByName(string value)
	{
		bool flag = AccessibleObject == null;
		if (!flag)
		{
			foreach (AccessibleWrapper accessibleWrapper in from container in Children
				from pane in container.Children
				from item in pane.Children
				select item)
			{
				bool flag2 = accessibleWrapper.Name == value;
				if (flag2)
				{
					accessibleWrapper.DoDefaultAction();
					break;
				}
			}
		}
	}

	
	public void ClickChildByIndex(int index)
	{
		// Clicking the tab that is already selected is skipped.
		bool flag = AccessibleObject == null || index == IndexOfSelectedChild();
		if (!flag)
		{
			int num = 0;
			using (IEnumerator<AccessibleWrapper> enumerator = Children.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					AccessibleWrapper accessibleWrapper = enumerator.Current;
					using (IEnumerator<AccessibleWrapper> enumerator2 = accessibleWrapper.Children.GetEnumerator())
					{
						while (enumerator2.MoveNext())
						{
							AccessibleWrapper accessibleWrapper2 = enumerator2.Current;
							foreach (AccessibleWrapper accessibleWrapper3 in accessibleWrapper2.Children)
							{
								// An index that reaches the pane's last child, the non-tab entry,
								// does nothing.
								bool flag2 = index >= accessibleWrapper2.ChildCount - 1;
								if (flag2)
								{
									return;
								}
								bool flag3 = num == index;
								if (flag3)
								{
									accessibleWrapper3.DoDefaultAction();
									return;
								}
								num++;
							}
						}
					}
				}
			}
		}
	}

	
	public void InvokeChildByName(string name)
	{
		bool flag = AccessibleObject == null;
		if (!flag)
		{
			using (IEnumerator<AccessibleWrapper> enumerator = Children.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					AccessibleWrapper accessibleWrapper = enumerator.Current;
					using (IEnumerator<AccessibleWrapper> enumerator2 = accessibleWrapper.Children.GetEnumerator())
					{
						while (enumerator2.MoveNext())
						{
							AccessibleWrapper accessibleWrapper2 = enumerator2.Current;
							foreach (AccessibleWrapper accessibleWrapper3 in accessibleWrapper2.Children)
							{
								bool flag2 = accessibleWrapper3.Name == name;
								if (flag2)
								{
									// The default action is done on the item's first child rather
									// than on the item itself.
									AccessibleWrapper childControlByIndices = accessibleWrapper3.GetChildControlByIndices(new int[1]);
									bool flag3 = childControlByIndices != null;
									if (flag3)
									{
										childControlByIndices.DoDefaultAction();
									}
									return;
								}
							}
						}
					}
				}
			}
		}
	}

	
	public void InvokeChildByIndex(int index)
	{
		bool flag = AccessibleObject == null;
		if (!flag)
		{
			// Valid indices run from 0 to GetLastChildIndex() - 1; for example, a pane with 5
			// children allows 0 to 3.
			bool flag2 = index < 0 || index >= GetLastChildIndex();
			if (flag2)
			{
				throw new IndexOutOfRangeException();
			}
			int num = 0;
			using (IEnumerator<AccessibleWrapper> enumerator = Children.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					AccessibleWrapper accessibleWrapper = enumerator.Current;
					using (IEnumerator<AccessibleWrapper> enumerator2 = accessibleWrapper.Children.GetEnumerator())
					{
						while (enumerator2.MoveNext())
						{
							AccessibleWrapper accessibleWrapper2 = enumerator2.Current;
							foreach (AccessibleWrapper accessibleWrapper3 in accessibleWrapper2.Children)
							{
								bool flag3 = num == index;
								if (flag3)
								{
									AccessibleWrapper childControlByIndices = accessibleWrapper3.GetChildControlByIndices(new int[1]);
									bool flag4 = childControlByIndices != null;
									if (flag4)
									{
										childControlByIndices.DoDefaultAction();
									}
									return;
								}
								num++;
							}
						}
					}
				}
			}
		}
	}

	
	public void PressF4()
	{
		// Holds the caller's keyboard state so it can be restored in the finally block.
		byte[] array = new byte[256];
		try
		{
			bool flag = !User32Dll.GetKeyboardState(array);
			if (flag)
			{
				throw new Win32Exception(Marshal.GetLastWin32Error());
			}
			byte[] array2 = new byte[256];
			Array.Clear(array2, 0, array2.Length);
			// Index 17 is VK_CONTROL and 18 is VK_MENU (Alt); the high bit 0x80 marks a key as
			// down.
			array2[17] = 128;
			array2[18] = 128;
			bool flag2 = !User32Dll.SetKeyboardState(array2);
			if (flag2)
			{
				throw new Win32Exception(Marshal.GetLastWin32Error());
			}
			// WM_KEYDOWN (256) for VK_F4 (115) is posted with Ctrl and Alt marked down in the
			// keyboard state set above; the lParam carries the scan code and repeat count the
			// receiver reads.
			User32Dll.PostMessage(_browserProcess, 256U, new IntPtr(115L), new UIntPtr(540934145UL));
			Thread.Sleep(20);
			// WM_KEYUP (257) for the same key; its lParam has the previous-state and transition
			// bits set, as a key release requires.
			User32Dll.PostMessage(_browserProcess, 257U, new IntPtr(115L), new UIntPtr(3762159617UL));
		}
		finally
		{
			bool flag3 = User32Dll.SetKeyboardState(array);
			if (!flag3)
			{
				throw new Win32Exception(Marshal.GetLastWin32Error());
			}
		}
	}

	
	/// <summary>
	/// Only major versions 7 to 11 are handled; any other version throws NotSupportedException.
	/// </summary>
	internal IntPtr FindIEContentWindow(IntPtr browserWindow)
	{
		int ieVersionMajor = IEUtils.IEVersionMajor;
		if (7 <= ieVersionMajor && ieVersionMajor <= 8)
		{
			return new WindowWrapper(browserWindow).GetChildWindowByClassNames(new string[]
			{
				StringDecoder.bc(1797330220),
				StringDecoder.bc(1797330374),
				StringDecoder.bc(1797330418),
				StringDecoder.bc(1797330401)
			});
		}
		if (9 <= ieVersionMajor && ieVersionMajor <= 11)
		{
			return new WindowWrapper(browserWindow).GetChildWindowByClassNames(new string[]
			{
				StringDecoder.bc(1797330332),
				StringDecoder.bc(1797330374),
				StringDecoder.bc(1797330418),
				StringDecoder.bc(1797330401)
			});
		}
		throw new NotSupportedException();
	}
}

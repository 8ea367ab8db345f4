/*
 * Carries the new Size given at construction to resize event handlers; the value is read-only.
 */
using System;
using System.Drawing;

namespace valdaNia.Core.Logic
{
	public class ResizeEventArgs : EventArgs
	{
		private Size _size;

		public ResizeEventArgs(Size newSize)
		{
			_size = newSize;
		}

		public Size Size
		{
			get
			{
				return _size;
			}
		}
	}
}

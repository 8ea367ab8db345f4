/*
 * Carries a new System.Drawing.Size to resize handlers, fixed once at construction.
 */
using System;
using System.Drawing;

namespace valdaNia.Engine.Logic
{
	public class ResizeEventArgs : EventArgs
	{
		private Size size;
		public ResizeEventArgs(Size newSize)
		{
			this.Size = newSize;
		}
		public Size Size { get{ return this.size; } private set{ this.size = value; } }
	}
}

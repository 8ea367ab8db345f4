/*
 * Hands the Macro given at construction to event handlers as a read-only property.
 */
using System;

using valdaNia.Core.Entities;

namespace valdaNia.Core.Logic
{
	public class PlayEventArgs : EventArgs
	{
		private Macro _macro;

		public PlayEventArgs(Macro macro)
		{
			_macro = macro;
		}

		public Macro Macro
		{
			get
			{
				return _macro;
			}
		}
	}
}

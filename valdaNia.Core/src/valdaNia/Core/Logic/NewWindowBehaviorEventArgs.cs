/*
 * Passes one NewWindowBehavior value to event handlers; it is given at construction and is
 * read-only afterwards.
 */
using System;

using valdaNia.Core.Entities.Enums;

namespace valdaNia.Core.Logic
{
	public class NewWindowBehaviorEventArgs : EventArgs
	{
		private NewWindowBehavior _newWindowBehavior;

		public NewWindowBehaviorEventArgs(NewWindowBehavior newWindowBehavior)
		{
			_newWindowBehavior = newWindowBehavior;
		}

		public NewWindowBehavior NewWindowBehavior
		{
			get
			{
				return _newWindowBehavior;
			}
		}
	}
}

/*
 * Carries one public, writable field telling handlers whether the user requested the event.
 */
using System;
namespace valdaNia.Core.Logic
{
	public class TabEventArgs : EventArgs
	{
		public bool UserRequested;

		public TabEventArgs(bool userRequested)
		{
			UserRequested = userRequested;
		}
	}
}

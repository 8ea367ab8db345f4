/*
 * Carries a tab number that handlers may overwrite, since TabNumber has a public setter.
 */
using System;
namespace valdaNia.Core.Logic
{
	public class TabGetNumberEventArgs : EventArgs
	{
		private int _tabNumber;

		public TabGetNumberEventArgs(int tabNumber)
		{
			TabNumber = tabNumber;
		}

		public int TabNumber
		{
			get
			{
				return _tabNumber;
			}
			set
			{
				_tabNumber = value;
			}
		}
	}
}

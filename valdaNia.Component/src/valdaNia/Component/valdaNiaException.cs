using System;

namespace valdaNia.Component
{
	/// <summary>
	/// Thrown by the control's own methods (SetBrowserEmulationMode) to the program that embeds it.
	/// </summary>
	[Serializable]
	public class valdaNiaException : Exception
	{
		public valdaNiaException(string message)
			: base(message)
		{
		}
	}
}

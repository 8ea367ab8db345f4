using System;
using System.Windows.Forms;

namespace valdaNia.WinUI.Common
{
	/// <summary>
	/// A custom event that will fire for grouped radio buttons when the button selection has changed.
	/// </summary>
	public class RadioSelectionChangedEventArgs : EventArgs
	{
		private RadioButton _clickedRadioButton = null;

		/// <summary>
		/// Stores the button as given; a null argument is accepted and later returned by
		/// RadioButtonClicked.
		/// </summary>
		public RadioSelectionChangedEventArgs( RadioButton rb)
		{
			_clickedRadioButton = rb;
		}

		/// <summary>
		/// Returns the button passed to the constructor; it cannot be changed after construction.
		/// </summary>
		public RadioButton RadioButtonClicked
		{
			get
			{
				return _clickedRadioButton;
			}

		}

	}
}

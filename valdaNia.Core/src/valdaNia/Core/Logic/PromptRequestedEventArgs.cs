/*
 * Carries to handlers a prompt's text, its default response and whether input is needed, plus a
 * Value slot for the answer.
 */
using System;
namespace valdaNia.Core.Logic
{
	public class PromptRequestedEventArgs : EventArgs
	{
		private string _text;
		private string _defaultResponse;
		private string _value;
		private bool _needsInput;

		public PromptRequestedEventArgs(string text, string defaultResponse, bool needsInput)
		{
			Text = text;
			DefaultResponse = defaultResponse;
			NeedsInput = needsInput;
		}

		public string Text
		{
			get
			{
				return _text;
			}
			set
			{
				_text = value;
			}
		}

		public string DefaultResponse
		{
			get
			{
				return _defaultResponse;
			}
			set
			{
				_defaultResponse = value;
			}
		}

		/// <summary>
		/// Value starts null and, like every property here, has a public setter, so a handler can
		/// change it.
		/// </summary>
		public string Value
		{
			get
			{
				return _value;
			}
			set
			{
				_value = value;
			}
		}

		public bool NeedsInput
		{
			get
			{
				return _needsInput;
			}
			set
			{
				_needsInput = value;
			}
		}
	}
}

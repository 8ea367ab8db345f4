/*
 * Carries a prompt between the component and its handlers: the component fills Message,
 * DefaultResponse and NeedsInput, and a handler answers through Value and Handled, which
 * IsComplete checks.
 */
using System;

namespace valdaNia.Component.EventHelpers
{
    public sealed class PromptEventArgs : EventArgs
    {
		private string message;
		private string defaultResponse;
		private string value;
		private bool needsInput;
		
		private bool handled;
        public string Message
        {
            get
            {
				return message;
            }
        }

        internal void SetMessage(string str)
        {
			message = str;
        }

        public string DefaultResponse
        {
            get
            {
				return defaultResponse;
            }
        }

        internal void SetDefaultResponse(string str)
        {
			defaultResponse = str;
        }

        public string Value
        {
            get
            {
				return this.value;
            }
            set { this.value = value; }
		}

        public bool NeedsInput
        {
            get
            {
				return needsInput;
            }
        }

        internal void SetNeedsInput(bool obj)
        {
			needsInput = obj;
        }

		/// <summary>
		/// If NeedsInput is false, this returns true whether or not Handled was set. If NeedsInput
		/// is true, it returns false until a handler sets Handled to true, since the field starts
		/// false.
		/// </summary>
		internal bool IsComplete()
        {
            if (NeedsInput)
            {
                return handled;
            }

            return true;
        }
		
        public bool Handled
        {
            // Handled is write-only, and its value is read back only through IsComplete.
            set { handled = value; }
        }
    }
}

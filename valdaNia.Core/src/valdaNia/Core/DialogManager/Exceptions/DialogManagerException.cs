using System;

namespace valdaNia.Core.DialogManager.Exceptions
{
	/// <summary>
	/// DialogManager exception. Use the exception when an exception occured within assemblies from DialogManager folder
	/// </summary>
	public class DialogManagerException : Exception
	{
		/// <summary>
		/// Default code reported when a constructor does not set one; only the (message, errorCode)
		/// overload replaces it.
		/// </summary>
		private int _errorCode = -1400;

		/// <summary>
		/// Initializes a new instance of the <see cref="DialogManagerException"/> class.
		/// </summary>
		public DialogManagerException()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DialogManagerException"/> class.
		/// </summary>
		/// <param name="message">The exception message.</param>
		public DialogManagerException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DialogManagerException"/> class.
		/// </summary>
		/// <param name="message">The exception message.</param>
		/// <param name="errorCode">The error code.</param>
		public DialogManagerException(string message, int errorCode)
			: base(message)
		{
			// Goes through the property setter, so any value, including negative ones, is stored
			// as given.
			ErrorCode = errorCode;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DialogManagerException"/> class.
		/// </summary>
		/// <param name="message">The exception message.</param>
		/// <param name="optionalInfo">The optional info.</param>
		public DialogManagerException(string message, object optionalInfo)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DialogManagerException"/> class.
		/// </summary>
		/// <param name="message">The exception message.</param>
		/// <param name="innerException">The inner exception.</param>
		public DialogManagerException(string message, Exception innerException)
			: base(string.Format(Messages.InternalDialogUnexpectedError,
			                     innerException != null ? innerException.Message : string.Empty, message),
			       innerException)
		{
		}

		/// <summary>
		/// Gets or sets the error code.
		/// </summary>
		/// <value>The error code.</value>
		public int ErrorCode
		{
			get { return _errorCode; }
			set { _errorCode = value; }
		}

		private static class Messages
		{
			/// <summary>
			/// The inner exception's message, then the message of this exception.
			/// </summary>
			public const string InternalDialogUnexpectedError = "{0}. {1}";
		}
	}
}

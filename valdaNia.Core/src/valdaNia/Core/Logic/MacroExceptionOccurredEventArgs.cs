using System;
using valdaNia.Core.Entities.Enums;

namespace valdaNia.Core.Logic {
      /// <summary>
      /// Carries a script error message and its code to event handlers; both are fixed at
      /// construction and cannot be changed afterwards.
      /// </summary>
      public class MacroExceptionOccurredEventArgs : EventArgs {
            private string _errorMessage;
            private MacroErrorCodes _errorCode;

            /// <summary>
            /// Initializes instance of <see cref="MacroExceptionOccurredEventArgs"/> class.
            /// </summary>
            /// <param name="errorMessage">Macro Error message</param>
            /// <param name="errorCode">Macro Error code</param>
            public MacroExceptionOccurredEventArgs(string errorMessage, MacroErrorCodes errorCode) {
                  // The message is stored as given, including null or empty.
                  this.SetErrorMessage(errorMessage);
                  this.SetErrorCode(errorCode);
            }

            /// <summary>
            /// Initializes instance of <see cref="MacroExceptionOccurredEventArgs"/> class.
            /// </summary>
            /// <param name="errorMessage">Macro Error message</param>
            /// <param name="errorCode">Macro Error code</param>
            public MacroExceptionOccurredEventArgs(string errorMessage, Int32 errorCode) {
                  this.SetErrorMessage(errorMessage);
                  // The cast does not check the value, so an integer that matches no named
                  // MacroErrorCodes member is stored unchanged and handlers may see an unnamed
                  // code.
                  this.SetErrorCode((MacroErrorCodes)errorCode);
            }

            /// <summary>
            /// Gets macro error message.
            /// </summary>
            public string ErrorMessage {
                  get { return this._errorMessage; }
            }

            /// <summary>
            /// Sets macro error message.
            /// </summary>
            /// <param name="errorMessage">Error message</param>
            private void SetErrorMessage(string errorMessage) {
                  // Only the constructors call this, which keeps the message read-only for
                  // subscribers.
                  this._errorMessage = errorMessage;
            }

            /// <summary>
            /// Gets macro error code.
            /// </summary>
            public MacroErrorCodes ErrorCode {
                  get { return this._errorCode; }
            }

            /// <summary>
            /// Sets macro error code.
            /// </summary>
            /// <param name="errorCode">Error code</param>
            private void SetErrorCode(MacroErrorCodes errorCode) {
                  // Only the constructors call this, so the code cannot change after the event is
                  // raised.
                  this._errorCode = errorCode;
            }
      }
}

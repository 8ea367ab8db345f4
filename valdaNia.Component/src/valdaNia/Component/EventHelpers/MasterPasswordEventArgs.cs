using System;

namespace valdaNia.Component.EventHelpers
{
    /// <summary>
    /// Handlers can set the password but only internal code can read it.
    /// </summary>
    public sealed class MasterPasswordEventArgs : EventArgs
    {
		private string masterPassword;
		/// <summary>
		/// Null when no handler assigned a password.
		/// </summary>
		internal string GetMasterPassword()
        {
			return masterPassword;
        }

        /// <summary>
        /// The name the older control reads the password by.
        /// </summary>
        internal string GetPassword()
        {
            return masterPassword;
        }

        /// <summary>
        /// Write-only for handlers; the component reads it back through GetMasterPassword.
        /// </summary>
        public string MasterPassword
        {
            set { masterPassword = value; }

		}
    }
}

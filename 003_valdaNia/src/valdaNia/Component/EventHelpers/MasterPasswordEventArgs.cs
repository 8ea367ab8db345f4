using System;

namespace valdaNia.Component.EventHelpers
{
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
        /// Write-only for handlers; the component reads it back through GetMasterPassword.
        /// </summary>
        public string MasterPassword
        {
            set { masterPassword = value; }

		}
    }
}

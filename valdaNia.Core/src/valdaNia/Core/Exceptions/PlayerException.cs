using System;

namespace valdaNia.Core.Logic
{
    /// <summary>
    /// An error of the player itself, outside any command, such as a download the browser could
    /// not be given.
    /// </summary>
    public class PlayerException : Exception
    {
        public PlayerException(string message)
            : base(message)
        {
        }
    }
}

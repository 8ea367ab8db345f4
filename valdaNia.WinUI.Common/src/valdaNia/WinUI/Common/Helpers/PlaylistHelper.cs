namespace valdaNia.WinUI.Common.Helpers
{
    using System;
    using System.Collections.Generic;
    using valdaNia.Core.Entities;
    using valdaNia.Core.Helpers;
    using valdaNia.WinUI.Common.CommandLine;

    /// <summary>
    /// Provides a set of <see langword="static"/> (<see langword="Shared"/> in Visual Basic) methods for application playlist.
    /// </summary>
    public class PlaylistHelper
    {
        #region Public methods

        /// <summary>
        /// Parses the playlist.
        /// </summary>
        /// <param name="playlistString">The playlist string.</param>
        /// <exception cref="ArgumentException"></exception>
        public static Playlist ParsePlaylist(string playlistString)
        {
            const string msgFormat = "Invalid playlist format.{0}";
            var msg = string.Format(msgFormat, playlistString);

            // A string containing characters that are not valid in a path is taken as an inline
            // ordered list rather than a file name, so only a path-like string reaches the JSON
            // file loader.
            if (PathUtils.ContainsInvalidPathChars(playlistString))
            {
                try
                {
                    // Any result other than a list of string pairs falls through to the throw
                    // below, the same as a parse failure.
                    if (CommandLineParser.ParseOrderedListParameter(playlistString) is List<(string, string)> playlistTuple)
                    {
                        return Playlist.FromTupleList(playlistTuple);
                    }
                }
                catch (Exception)
                {
                    // The parser's own exception is replaced, so callers only ever see
                    // ArgumentException with the playlist text in its message.
                    throw new ArgumentException(msg);
                }

                throw new ArgumentException(msg);
            }

            // A string with only valid path characters is passed on as a file path, and any load
            // error reaches the caller unchanged.
            return Playlist.FromJsonFile(playlistString);
        }

        #endregion Public methods
    }
}

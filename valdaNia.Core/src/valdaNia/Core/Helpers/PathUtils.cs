namespace valdaNia.Core.Helpers
{
    using System;
    using System.IO;
    
    /// <summary>
    /// Provides functionality to operate with paths.
    /// </summary>
    public static class PathUtils
    {
        /// <summary>
        /// Renames specified file to the same name with ".old" extension,
        /// deleting a previously existing ".old" file first.
        /// </summary>
        /// <param name="fileName"></param>
        public static void DeleteWithBackup(string fileName)
        {
            // A missing file is not an error and leaves any existing .old file untouched.
            if (!File.Exists(fileName))
                return;

            // Example: "data.xml" becomes "data.old", so "data.txt" and "data.xml" share the same
            // backup name.
            string backupFileName = Path.ChangeExtension(fileName, ".old");

            try
            {
                // An existing .old file is deleted first. All failures are swallowed.
                if (File.Exists(backupFileName))
                    File.Delete(backupFileName);
                File.Move(fileName, backupFileName);
            }
            catch { }
        }

        /// <summary>
        /// Determine whether file name contains invalid chars or not.
        /// </summary>
        /// <param name="fileName">File name to test.</param>
        /// <returns>Whether file name is valid or not.</returns>
        public static bool ContainsInvalidFileNameChars(string fileName)
        {
            // Throws on a null name.
            return fileName.IndexOfAny(Path.GetInvalidFileNameChars()) != -1;
        }

        /// <summary>
        /// Determines whether file name valid or not.
        /// (Wildcards {* &lt;integral-number&gt;} are allowed).
        /// </summary>
        /// <param name="filename"></param>
        /// <returns>File name valid or not.</returns>
        public static bool IsValidFilenameOrWildcard(string filename)
        {
            // Null and any name starting with "*" are accepted without checking further
            // characters.
            if (filename == null || filename.StartsWith("*"))
                return true;
            return !ContainsInvalidFileNameChars(filename);
        }

        /// <summary>
        /// Determine whether path contains invalid chars or not.
        /// </summary>
        /// <param name="path">Path to test.</param>
        /// <returns>Whether path contains invalid chars or not.</returns>
        public static bool ContainsInvalidPathChars(string path)
        {
            return path.IndexOfAny(Path.GetInvalidPathChars()) != -1;
        }
    }
}

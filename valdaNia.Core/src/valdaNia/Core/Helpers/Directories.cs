#region Imports

using System;
using System.IO;
using valdaNia.Core.Properties;

#endregion

namespace valdaNia.Core.Helpers
{
    /// <summary>
    /// Contains macro folders.
    /// </summary>
    public class Directories
    {
        private string folderDownloads = string.Empty;
        private string folderDataSources = string.Empty;
        private string folderLogs = string.Empty;
        private string folderStopwatch = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="Directories"/> class.
        /// </summary>
        public Directories()
        {
            // Reading each property here creates the default folders and saves the defaults to
            // settings on construction; FolderStopwatch is left out.
            string dummy = this.FolderMacros;
            dummy = this.FolderDownloads;
            dummy = this.FolderDataSources;
            dummy = this.FolderLogs;
        }

        public string DefaultDataPath
        {
            get
            {
                // The path is the Personal special folder plus "valdaNia", and the folder is
                // created on every read.
                string path = GetPathInFolderSpecial(Environment.SpecialFolder.Personal);
                DirectoryInfo dirs = Directory.CreateDirectory(path);

                return path;
            }
        }

        /// <summary>
        /// Gets the folder where macros are stored.
        /// </summary>
        public string FolderMacros
        {
            get
            {
                string result = string.Empty;
                try
                {
                    // The macros folder has no override field and always comes from settings;
                    // errors are swallowed, so the result can be empty or a folder that does not
                    // exist.
                    result = Settings.Default.FolderMacros;

                    if (string.IsNullOrEmpty(result))
                    {
                        result = Path.Combine(DefaultDataPath, "Macros");
                        Settings.Default.FolderMacros = result;
                        Settings.Default.Save();
                    }

                    // if it doesn't exist create
                    if (!Directory.Exists(result))
                    {
                        Directory.CreateDirectory(result);
                    }
                }
                catch (Exception)
                {
                }

                return result;
            }
        }

        /// <summary>
        /// Gets or sets the folder where downloaded files from address bar will be stored.
        /// </summary>
        public string FolderDownloads
        {
            get
            {
                // A value set in code takes precedence over settings and is returned without
                // creating the folder.
                if (!string.IsNullOrEmpty(this.folderDownloads))
                {
                    return this.folderDownloads;
                }

                string result = string.Empty;
                try
                {
                    // Any failure while reading or creating the folder is swallowed, and the
                    // caller gets whatever path was reached, possibly an empty string.
                    result = Settings.Default.FolderDownloads;
                    if (string.IsNullOrEmpty(result))
                    {
                        result = Path.Combine(DefaultDataPath, "Downloads");
                        Settings.Default.FolderDownloads = result;
                        Settings.Default.Save();
                    }

                    // if it doesn't exist create
                    if (!Directory.Exists(result))
                    {
                        Directory.CreateDirectory(result);
                    }
                }
                catch (Exception)
                {
                }

                return result;
            }
            set
            {
                folderDownloads = value;
            }
        }

        /// <summary>
        /// Gets or sets the folder where CSV files (used for data sources) are placed.
        /// </summary>
        public string FolderDataSources
        {
            get
            {
                // An override set in code wins, and the folder it names is not created.
                if (!string.IsNullOrEmpty(this.folderDataSources))
                {
                    return this.folderDataSources;
                }

                string result = string.Empty;
                try
                {
                    result = Settings.Default.FolderDataSources;
                    if (string.IsNullOrEmpty(result))
                    {
                        result = Path.Combine(DefaultDataPath, "Datasources");
                        Settings.Default.FolderDataSources = result;
                        Settings.Default.Save();
                    }

                    // if it doesn't exist create
                    if (!Directory.Exists(result))
                    {
                        Directory.CreateDirectory(result);
                    }
                }
                catch (Exception)
                {
                }

                return result;
            }
            set
            {
                folderDataSources = value;
            }
        }

        /// <summary>
        /// Gets or sets the folder where log files are placed.
        /// </summary>
        public string FolderLogs
        {
            get
            {
                // An override set in code wins, and the folder it names is not created.
                if (!string.IsNullOrEmpty(this.folderLogs))
                {
                    return this.folderLogs;
                }

                string result = string.Empty;
                try
                {
                    result = Settings.Default.FolderLogs;
                    if (string.IsNullOrEmpty(result))
                    {
                        result = Path.Combine(DefaultDataPath, "LogFiles");
                        Settings.Default.FolderLogs = result;
                        Settings.Default.Save();
                    }

                    // if it doesn't exist create
                    if (!Directory.Exists(result))
                    {
                        Directory.CreateDirectory(result);
                    }
                }
                catch (Exception)
                {
                }

                return result;
            }
            set
            {
                folderLogs = value;
            }
        }

        /// <summary>
        /// Gets or sets the folder where stopwatch files are placed; falls back to the downloads folder.
        /// </summary>
        public string FolderStopwatch
        {
            get
            {
                // With no stopwatch folder set, this falls back to the downloads folder.
                if (string.IsNullOrEmpty(this.folderStopwatch))
                {
                    return this.FolderDownloads;
                }

                return this.folderStopwatch;
            }
            set
            {
                this.folderStopwatch = value;
                // The marker string "JavaScript:Undefined" is stored but no directory is created
                // for it, and a null value skips creation.
                if (!string.IsNullOrEmpty(value) && !StringUtils.EqualsNoCase(value, "JavaScript:Undefined"))
                    Directory.CreateDirectory(value);

            }
        }

        #region Private Methods
        /// <summary>
        /// Get specific folder
        /// </summary>
        /// <param name="specialFolder">Folder Name</param>
        /// <returns>Folder Path</returns>
        private string GetPathInFolderSpecial(Environment.SpecialFolder specialFolder)
        {
            string path = Path.Combine(Environment.GetFolderPath(specialFolder), "valdaNia");
            DirectoryInfo dirs = Directory.CreateDirectory(path); // creates the program folder inside the special folder if it is missing

            return path;
        }
        #endregion
    }
}

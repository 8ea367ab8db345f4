/*
 * Resolves the folders for macros, downloads, data sources, logs and settings under a per-user
 * data root. Each folder getter reads its path from Settings.Default. When that path is empty or
 * the directory is gone, the getter creates a default subfolder under DefaultDataPath and writes
 * the new path back to Settings.Default. The constructor reads four of the getters so those
 * folders exist and are recorded as soon as an instance is made. The data-sources and stopwatch
 * folders can also be overridden per instance through fields.
 */
using System;
using System.IO;
using valdaNia.Utils.Helpers;

namespace valdaNia.Engine.Helpers
{
    public class Directories
    {
        /// <summary>
        /// Set only through the FolderDataSources setter; while non-empty it replaces the
        /// settings-derived folder.
        /// </summary>
        private string _folderDataSources = string.Empty;

        /// <summary>
        /// Set through FolderStopwatch; while empty the downloads folder is used instead.
        /// </summary>
        private string _folderStopwatch = string.Empty;

        public Directories()
        {
            // The results are discarded; the reads run only to create missing folders and store
            // their paths in Settings.Default.
            var i1 = FolderMacros;
            var i2 = FolderDownloads;
            var i3 = FolderDataSources;
            var i4 = FolderLogs;
        }

        public string DefaultDataPath
        {
            get
            {
                // Gives the Personal (Documents) folder plus a valdaNia subfolder. Creating an
                // already existing directory again does nothing.
                var path = CreateSpecialFolder(Environment.SpecialFolder.Personal);
                var i1 = Directory.CreateDirectory(path);
                return path;
            }
        }

        public string FolderMacros
        {
            get
            {
                var path = string.Empty;
                try
                {
                    var s = Settings.Default;
                    var current = s.FolderMacros;
                    path = current;
                    // A stored path is kept only if it names an existing directory. Otherwise the
                    // default, the data root plus Macros, is created and saved back to the
                    // setting.
                    if (string.IsNullOrEmpty(current) ||
                        !Directory.Exists(current))
                    {
                        path = Path.Combine(DefaultDataPath, "Macros");
                        var i = Directory.CreateDirectory(path);
                        Settings.Default.FolderMacros = path;
                    }
                }
                catch (Exception)
                {
                    // Any failure is swallowed, and the getter returns whatever path held at that
                    // moment: the stored setting, the default path, or empty.
                    ;
                }
                return path;
            }

        }

        public string FolderDownloads
        {
            get
            {
                var path = string.Empty;
                try
                {
                    var s = Settings.Default;
                    var current = s.FolderDownloads;
                    path = current;
                    if (string.IsNullOrEmpty(current) ||
                        !Directory.Exists(current))
                    {
                        path = Path.Combine(DefaultDataPath, "Downloads");
                        var i = Directory.CreateDirectory(path);
                        Settings.Default.FolderDownloads = path;
                    }
                }
                catch (Exception)
                {
                    ;
                }
                return path;
            }
        }

        public string FolderDataSources
        {
            get
            {
                // The override is returned as is, without checking that the directory exists. The
                // settings-derived result below is not cached in the field, so every read without
                // an override repeats the check.
                if (!string.IsNullOrEmpty(_folderDataSources)) return _folderDataSources;

                var path = string.Empty;
                try
                {
                    var s = Settings.Default;
                    var current = s.FolderDataSources;
                    path = current;
                    if (string.IsNullOrEmpty(current) ||
                        !Directory.Exists(path))
                    {
                        path = Path.Combine(DefaultDataPath, "DataSources");
                        var i = Directory.CreateDirectory(path);
                        Settings.Default.FolderDataSources = path;
                    }
                }
                catch (Exception)
                {
                    ;
                }
                return path;
            }
            // Only the field changes; Settings.Default.FolderDataSources is left untouched.
            set { _folderDataSources = value; }
        }

        public string FolderLogs
        {
            get
            {
                var path = string.Empty;
                try
                {
                    var s = Settings.Default;
                    var current = s.FolderLogs;
                    path = current;
                    if (string.IsNullOrEmpty(current) ||
                        !Directory.Exists(current))
                    {
                        path = Path.Combine(DefaultDataPath, "Logs");
                        var i = Directory.CreateDirectory(path);
                        Settings.Default.FolderLogs = path;
                    }
                }
                catch (Exception)
                {
                    ;
                }
                return path;
            }
            set
            {
                // Writes the setting without creating the directory. If it does not exist, the
                // next get replaces it with the default Logs folder.
                var s = Settings.Default;
                s.FolderLogs = value;
            }
        }

        public string FolderSettings
        {
            get
            {
                var path = string.Empty;
                try
                {
                    var s = Settings.Default;
                    var current = s.FolderSettings;
                    path = current;
                    if (string.IsNullOrEmpty(current) ||
                        !Directory.Exists(current))
                    {
                        path = Path.Combine(DefaultDataPath, "Settings");
                        var i = Directory.CreateDirectory(path);
                        Settings.Default.FolderSettings = path;
                    }
                }
                catch (Exception)
                {
                    ;
                }
                return path;
            }
            set
            {
                // As with FolderLogs, the value is not checked here; a later get falls back to the
                // default Settings folder if the directory is missing.
                var s = Settings.Default;
                s.FolderSettings = value;
            }
        }

        public string FolderStopwatch
        {
            get
            {
                // The fallback goes through FolderDownloads, which may itself create and store the
                // downloads folder.
                if (!string.IsNullOrEmpty(_folderStopwatch)) return this._folderStopwatch;
                return FolderDownloads;
            }
            set
            {
                _folderStopwatch = value;
                // The field is stored either way. The directory is created at once unless the
                // value is empty or equals C:\ as compared by EqualsNoCase.
                if (!string.IsNullOrEmpty(value) &&
                    !value.EqualsNoCase(@"C:\"))
                {
                    Directory.CreateDirectory(value);
                }
            }
        }

        /// <summary>
        /// Joins a valdaNia subfolder to the given system folder and creates it, so the returned
        /// path exists unless creation throws.
        /// </summary>
        private string CreateSpecialFolder(Environment.SpecialFolder folder)
        {
            var path = Environment.GetFolderPath(folder);
            path = Path.Combine(path, "valdaNia");
            Directory.CreateDirectory(path);
            return path;
        }       
    }
}

using System.IO;

namespace valdaNia.Core.Logic
{
    public partial class MacroManager
    {
        private readonly MacroManagerOptions options = new MacroManagerOptions();

        /// <summary>
        /// Default places the host's UI actions use.
        /// </summary>
        public MacroManagerOptions Options
        {
            get { return this.options; }
        }
    }

    public class MacroManagerOptions
    {
        /// <summary>
        /// Where SCREENSHOT saves without FOLDER=; ends with a separator, so a file name can be appended.
        /// </summary>
        public string DefaultFolderScreenshots
        {
            get { return MacroManager.Instance.Directories.FolderDownloads.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar; }
        }
    }
}

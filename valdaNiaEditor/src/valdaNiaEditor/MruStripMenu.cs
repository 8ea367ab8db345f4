using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;

namespace valdaNiaEditor
{
    /// <summary>
    /// The recent-files list shown as the sub-items of one menu item, newest first, kept as File1..FileN
    /// values under a registry key. A click calls the handler with the entry's index and file name.
    /// </summary>
    public class MruStripMenu
    {
        public delegate void ClickedHandler(int number, string fileName);

        private readonly ToolStripMenuItem _recentFileMenuItem;
        private readonly ClickedHandler _clickedHandler;
        private readonly string _registryKeyName;
        private readonly int _maxEntries;
        private readonly List<string> _files = new List<string>();

        public MruStripMenu(ToolStripMenuItem recentFileMenuItem, ClickedHandler clickedHandler, string registryKeyName, int maxEntries)
        {
            _recentFileMenuItem = recentFileMenuItem;
            _clickedHandler = clickedHandler;
            _registryKeyName = registryKeyName;
            _maxEntries = maxEntries;
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(_registryKeyName))
            {
                for (int i = 1; key != null && i <= _maxEntries; i++)
                {
                    var file = key.GetValue("File" + i) as string;
                    if (!string.IsNullOrEmpty(file))
                        _files.Add(file);
                }
            }
            Rebuild();
        }

        public void AddFile(string fileName)
        {
            string full = Path.GetFullPath(fileName);
            _files.RemoveAll(f => string.Equals(f, full, StringComparison.OrdinalIgnoreCase));
            _files.Insert(0, full);
            if (_files.Count > _maxEntries)
                _files.RemoveRange(_maxEntries, _files.Count - _maxEntries);
            Save();
        }

        public void RemoveFile(string fileName)
        {
            _files.RemoveAll(f => string.Equals(f, fileName, StringComparison.OrdinalIgnoreCase));
            Save();
        }

        /// <summary>Moves the entry with the given index to the top of the list.</summary>
        public void SetFirstFile(int number)
        {
            if (number <= 0 || number >= _files.Count)
                return;
            string file = _files[number];
            _files.RemoveAt(number);
            _files.Insert(0, file);
            Save();
        }

        private void Save()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(_registryKeyName))
            {
                for (int i = 1; i <= _maxEntries; i++)
                {
                    if (i <= _files.Count)
                        key.SetValue("File" + i, _files[i - 1]);
                    else
                        key.DeleteValue("File" + i, false);
                }
            }
            Rebuild();
        }

        private void Rebuild()
        {
            _recentFileMenuItem.DropDownItems.Clear();
            for (int i = 0; i < _files.Count; i++)
            {
                int number = i;
                string file = _files[i];
                var item = new ToolStripMenuItem(string.Format("&{0} {1}", i + 1, file)) { ToolTipText = file };
                item.Click += (sender, e) => _clickedHandler(number, file);
                _recentFileMenuItem.DropDownItems.Add(item);
            }
            _recentFileMenuItem.Enabled = _files.Any();
        }
    }
}

using System;
using Microsoft.VisualBasic.FileIO;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Helpers;

namespace valdaNia.Core.Entities
{
    /// <summary>
    /// Represent a node of macros tree.
    /// </summary>
    public class MacroNode
    {
        private string _name;
        private string _path;
        private List<MacroNode> _children;
        private MacroNodeType _nodeType;
        private MacroNode _parentNode;
        public static class Constants
        {
            public const string MacroExtension = ".iim";

            /// <summary>Extensions a macro file name may have; a name without one gets DefaultMacroExtension.</summary>
            public static readonly string[] MacroExtensions = { MacroExtension };

            public const string DefaultMacroExtension = MacroExtension;
        }

        /// <summary>
        /// Initializes new instance for a macro tree node having the specified
        /// <param name="name">name</param>, in the specified
        /// <param name="parentNode">parent directory</param>.
        /// </summary>
        public MacroNode(string name, MacroNode parentNode)
            : this(name, null, parentNode)
        {
        }

        /// <summary>
        /// Initializes new instance for a macro tree node having the specified
        /// <param name="fullPath">full path</param>.
        /// </summary>
        public MacroNode(string fullPath)
            : this(null, fullPath, null)
        {
        }

        /// <summary>
        /// Protected constructor containing common initializations of other
        /// tree nodes.
        /// </summary>
        protected MacroNode(string name, string fullPath, MacroNode parentNode)
        {
            Name = name;
            FullPath = fullPath;
            ParentNode = parentNode;
            NodeType = MacroNodeType.Directory;
        }

        /// <summary>
        /// Gets/sets type of the tree node (directory or macro)
        /// </summary>
        public MacroNodeType NodeType
        {
            get { return _nodeType; }
            protected set { _nodeType = value; }
        }

        /// <summary>
        /// Gets/sets reference to the parent node
        /// </summary>
        public MacroNode ParentNode
        {
            get { return _parentNode; }
            protected set { _parentNode = value; }
        }

        /// <summary>
        /// Gets/sets name of the tree node. When Name is set, directory
        /// location of the node does not change (this is used to rename
        /// nodes), however, the full path changes.
        /// </summary>
        public string Name
        {
            get
            {
                // A node built from a full path gets its name lazily from the last path segment,
                // e.g. "C:\Macros\a.iim" gives "a.iim".
                if (string.IsNullOrEmpty(_name))
                    _name = Path.GetFileName(_path);
                return _name;
            }
            protected set { _name = value; }
        }

        /// <summary>
        /// Gets/sets full path of the tree node. When FullPath is set,
        /// some internal variables change, and the Name as well. This is used
        /// to load macros from the file system.
        /// </summary>
        public string FullPath
        {
            // When no explicit path is stored, the path is built from the parent chain, which is
            // what lets Rename and MoveTo change location by clearing _path.
            get { return string.IsNullOrEmpty(_path) && ParentNode != null ? Path.Combine(ParentNode.FullPath, _name) : _path; }
            set
            {
                _path = value;
                if (_path != null)
                    _path = _path.TrimEnd(Path.DirectorySeparatorChar);
            }
        }

        /// <summary>
        /// Gets a list of child tree nodes. Following properties only have
        /// meaningful values for directory nodes: ChildNodes, GetUniqueName,
        /// SortChildren, RemoveNode, AppendChild, SortChildren.
        /// </summary>
        public List<MacroNode> ChildNodes
        {
            get
            {
                // An empty list is rescanned on every access, so an empty directory hits the disk
                // each time it is read.
                if (_children == null || _children.Count == 0)
                    if (NodeType == MacroNodeType.Directory)
                    {
                        _children = new List<MacroNode>();
                        try
                        {
                            // Directories are added before macros; only files ending in the macro
                            // extension are listed.
                            foreach (var fullDirPath in Directory.GetDirectories(FullPath))
                                _children.Add(new MacroNode(Path.GetFileName(fullDirPath), this));
                            foreach (var fullMacroPath in Directory.GetFiles(FullPath, @"*" + MacroNode.Constants.MacroExtension))
                                _children.Add(new Macro(Path.GetFileName(fullMacroPath), this));
                        }
                        catch (DirectoryNotFoundException)
                        {
                        }
                    }
                return _children;
            }
        }

        /// <summary>
        /// Finds tree node by specified <param name="relativePath">relative
        /// path</param> (relative to the current tree node). Relative path
        /// uses "\" as separator and does not start with "\".
        /// </summary>
        public MacroNode Find(string relativePath)
        {
            // The path is split at the first backslash and resolved one level at a time; names
            // match case-insensitively.
            var i = relativePath.IndexOf('\\');
            var name = i >= 0 ? relativePath.Substring(0, i) : relativePath;
            var result = ChildNodes.Find(
                delegate(MacroNode m) { return StringUtils.EqualsNoCase(m.Name, name); });
            if (result != null)
            {
                if (i < 0)
                    return result;
                // A remaining path below a macro node cannot resolve, so it falls through to null.
                if (result.NodeType == MacroNodeType.Directory)
                    return result.Find(relativePath.Substring(i + 1));
            }
            return null;
        }

        /// <summary>
        /// Adds a child node with the specified <param name="name">name</param>
        /// and <param name="nodeType">type</param>.
        /// </summary>
        public MacroNode AppendChild(string name, MacroNodeType nodeType)
        {
            MacroNode child = null;
            // The name may change to avoid clashing with an existing child, so callers must use
            // the returned node's Name.
            name = GetUniqueName(name);
            switch (nodeType)
            {
                case MacroNodeType.Macro:
                    child = new Macro(name, this);
                    // Only the in-memory node is created for a macro; no file is written until
                    // Save is called on it.
                    _children.Add(child);
                    break;
                case MacroNodeType.Directory:
                    child = new MacroNode(name, this);
                    // The directory is created on disk at once, unlike a macro.
                    Directory.CreateDirectory(child.FullPath);
                    _children.Add(child);
                    break;
            }
            return child;
        }

        /// <summary>
        /// Renames the node.
        /// </summary>
        public void Rename(string newName)
        {
            // The name is sanitised first, so the resulting Name may differ from newName.
            newName = StringUtils.GetValidFileName(newName);
            string fullPath = FullPath;
            string oldName = _name;
            // Clearing _path makes FullPath rebuild from the parent and the new name for the move
            // target.
            _path = null;
            _name = newName;
            try
            {
                switch (NodeType)
                {
                    case MacroNodeType.Macro:
                        File.Move(fullPath, FullPath);
                        break;
                    case MacroNodeType.Directory:
                        Directory.Move(fullPath, FullPath);
                        break;
                }
            }
            catch (IOException)
            {
                // On a failed move the old path and name are restored so the node still points at
                // the existing file.
                _path = fullPath;
                _name = oldName;
                throw;
            }
        }

        /// <summary>
        /// Moves the node to a new parent.
        /// </summary>
        public void MoveTo(MacroNode newParent)
        {
            if (newParent == null)
                throw new InvalidOperationException();
            string fullPath = FullPath;
            // Clearing _path makes FullPath derive from the new parent once ParentNode is
            // reassigned.
            _path = null;
            if (ParentNode != null)
                ParentNode.ChildNodes.Remove(this);
            ParentNode = newParent;
            ParentNode.ChildNodes.Add(this);
            // The tree is updated before the disk move; an IOException here leaves the node listed
            // under the new parent.
            switch (NodeType)
            {
                case MacroNodeType.Macro:
                    File.Move(fullPath, FullPath);
                    break;
                case MacroNodeType.Directory:
                    Directory.Move(fullPath, FullPath);
                    break;
            }
        }

        /// <summary>
        /// Deletes the tree node (directory or macro) using recycle bin and
        /// removes it from the list of childs of this tree node.
        /// </summary>
        public void RemoveNode(string relativePath)
        {
            MacroNode node = Find(relativePath);
            // A root node cannot be removed because it has no parent list to drop it from.
            if (node == null || node.ParentNode == null)
                return;
            // The node leaves the tree even if the user cancels the recycle-bin dialog, since
            // UICancelOption.DoNothing does not throw.
            node.ParentNode.ChildNodes.Remove(node);
            switch (node.NodeType)
            {
                case MacroNodeType.Directory:
                    FileSystem.DeleteDirectory(node.FullPath, UIOption.AllDialogs, RecycleOption.SendToRecycleBin, UICancelOption.DoNothing);
                    break;
                case MacroNodeType.Macro:
                    FileSystem.DeleteFile(node.FullPath, UIOption.AllDialogs, RecycleOption.SendToRecycleBin, UICancelOption.DoNothing);
                    break;
            }
        }

        /// <summary>
        /// Sorts the list of children in the tree node. Directories are
        /// enlisted first, followed by macros. Elements of the same type
        /// are sorted by name.
        /// </summary>
        public void SortChildren(bool recursive)
        {
            ChildNodes.Sort(
                delegate(MacroNode left, MacroNode right)
                {
                    // Ordering follows the numeric values of MacroNodeType, which is what places
                    // directories before macros.
                    if (left.NodeType > right.NodeType)
                        return 1;
                    if (left.NodeType < right.NodeType)
                        return -1;
                    return string.Compare(left.Name, right.Name, StringComparison.CurrentCultureIgnoreCase);
                });
            if (recursive)
                foreach (var child in ChildNodes)
                    if (child.NodeType == MacroNodeType.Directory)
                        child.SortChildren(true);
        }

        /// <summary>
        /// Finds a unique name which does not exist among the children of
        /// this node for the specified <param name="name">name</param>. If a
        /// child with the same name exists, then ending "(number)" is formed
        /// before the extension.
        /// </summary>
        protected string GetUniqueName(string name)
        {
            string ext = Path.GetExtension(name);
            string nameWithoutExt = Path.GetFileNameWithoutExtension(name);
            // The comparison uses the name with its extension, as macro children carry the
            // extension.
            while (ChildNodes.Find(delegate(MacroNode m) { return StringUtils.EqualsNoCase(m.Name, nameWithoutExt + ext); }) != null)
            {
                var r = new Regex(@"(.*)\((\d+)\)$");
                Match m = r.Match(nameWithoutExt);
                int counter = 1;
                if (m.Success)
                {
                    nameWithoutExt = m.Groups[1].Value;
                    // An existing suffix is incremented rather than nested, e.g. "a(2)" becomes
                    // "a(3)", not "a(2)(1)".
                    counter = int.Parse(m.Groups[2].Value) + 1;
                }
                nameWithoutExt = string.Format("{0}({1})", nameWithoutExt, counter);
            }
            // The original extension is put back; an empty extension leaves the name without one.
            return nameWithoutExt + ext;
        }
    }
}

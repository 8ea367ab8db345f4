/*
 * Models a folder tree of .iim macro files as FileNode and FileEntry nodes. Each node holds a name
 * and a parent, and its full path is either set directly or derived from the parent's path plus
 * its name. Rename and MoveTo clear fullPath so the new path comes from the tree. Child lists load
 * lazily from disk in GetChildren, which lookup, create, delete, sort and naming all call before
 * they touch the list, and CreateChild, Rename, MoveTo and Delete change both the tree and the
 * file system.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.VisualBasic.FileIO;

public partial class FileNode
{
    public static class ExcludedNames
    {
        public static string[] excludedNames;
        static ExcludedNames() { excludedNames = new[] { "REM", "'" }; }
    }
    private string name;
    private string fullPath;
    private List<FileNode> children;
    private EntryKind kind;
    private FileNode parent;
    /// <summary>
    /// The filters and the comparison are created on first use and shared by all nodes.
    /// </summary>
    private static Func<DirectoryInfo, bool> directoryFilter;
    private static Func<FileInfo, bool> fileFilter;
    private static Comparison<FileNode> nodeComparison;
    public EntryKind GetKind() { return kind; }
    protected void SetKind(EntryKind value) { kind = value; }
    public FileNode GetParent() { return parent; }
    protected void SetParent(FileNode value) { parent = value; }
    public string GetName() { if ((string.IsNullOrEmpty(name))) name = Path.GetFileName(fullPath); return name; }
    protected void SetName(string value) { name = value; }
    /// <summary>
    /// Only a node whose fullPath is empty and that has a parent derives its path. A root needs
    /// SetFullPath, or this returns its empty or null fullPath.
    /// </summary>
    public string GetFullPath() { if ((string.IsNullOrEmpty(fullPath) && null != GetParent())) return Path.Combine(GetParent().GetFullPath(), name); return fullPath; }
    public void SetFullPath(string path)
    {
        fullPath = path;
        // Trailing separators are removed so that GetName's Path.GetFileName sees the last folder
        // name rather than an empty string.
        if ((null != fullPath))
            fullPath = fullPath.TrimEnd(Path.DirectorySeparatorChar);
    }
    public List<FileNode> GetChildren()
    {
        // An empty list also triggers a reload, so a folder with no visible entries is rescanned
        // on every call.
        if ((null == children || 0 == children.Count))
        {
            if ((EntryKind.Folder == GetKind()))
            {
                // A node that is not a folder and has no list yet gets null back.
                children = new List<FileNode>();
                try
                {
                    DirectoryInfo directory = new DirectoryInfo(GetFullPath());
                    if ((null == directoryFilter))
                        directoryFilter = ((d) => { return (0 == (d.Attributes & (FileAttributes.Hidden | FileAttributes.System))); });
                    IEnumerable<DirectoryInfo> subDirectories = directory.GetDirectories().Where(directoryFilter);
                    foreach (var subDirectory in subDirectories)
                        children.Add(new FileNode(subDirectory.Name, this));
                    if ((null == fileFilter))
                        fileFilter = ((f) => { return (0 == (f.Attributes & (FileAttributes.Hidden | FileAttributes.System))); });
                    // Subfolders are added first, then only *.iim files, and both skip hidden or
                    // system entries. Sort reorders them later.
                    IEnumerable<FileInfo> files = directory.GetFiles("*.iim").Where(fileFilter);
                    foreach (var file in files)
                        children.Add(new FileEntry(file.Name, this));
                }
                catch (UnauthorizedAccessException)
                {
                    // Access denial shows a message. A missing folder or any other error is
                    // ignored, and in every case the list keeps whatever entries were added before
                    // the failure.
                    MessageBox.Show(string.Format("error_directory_access_denied", GetFullPath()), AssemblyInfoProvider.GetProduct(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                catch (DirectoryNotFoundException)
                {
                }
                catch (Exception)
                {
                }
            }
        }
        return children;
    }
    public FileNode FindByPath(string path)
    {
        FileNode.NameMatcher matcher = new NameMatcher();
        // Paths use backslash separators, and names match case-insensitively. For "Sub\a.iim" the
        // child Sub is found, then its FindByPath("a.iim") runs. A path that continues below a
        // file, or a name with no match, yields null.
        int separatorIndex = path.IndexOf('\\');
        matcher.targetName = ((-1 < separatorIndex) ? path.Substring(0, separatorIndex) : path);
        FileNode found = GetChildren().Find(new Predicate<FileNode>(matcher.MatchesName));
        if (((null != found)))
        {
            if ((0 > separatorIndex))
                return found;
            else
                if (((EntryKind.Folder == found.GetKind())))
                return found.FindByPath(path.Substring(separatorIndex + 1));
        }
        return null;
    }
    public FileNode CreateChild(string childName, EntryKind childKind)
    {
        FileNode child = null;
        // MakeUniqueName calls GetChildren, which creates this folder's list before the Add below.
        // A file child gets only a node, while a folder child is also created on disk.
        childName = MakeUniqueName(childName);
        switch (childKind)
        {
            case EntryKind.File:
                child = new FileEntry(childName, this); children.Add(child); break;
            case EntryKind.Folder:
                child = new FileNode(childName, this); Directory.CreateDirectory(child.GetFullPath()); children.Add(child); break;
        }
        return child;
    }
    public void Rename(string newName)
    {
        newName = StringExtensions.SanitizeFileName(newName);
        string oldPath = GetFullPath();
        string oldName = name;
        // Clearing fullPath makes GetFullPath build the new path from the parent and the sanitized
        // name. On IOException both fields are restored before the rethrow.
        fullPath = null;
        name = newName;
        try
        {
            switch (GetKind())
            {
                case EntryKind.File:
                    File.Move(oldPath, GetFullPath()); break;
                case EntryKind.Folder:
                    Directory.Move(oldPath, GetFullPath()); break;
            }
        }
        catch (IOException)
        {
            fullPath = oldPath;
            name = oldName;
            throw;
        }
    }
    public void MoveTo(FileNode target)
    {
        if ((null == target))
            throw new InvalidOperationException();
        string oldPath = GetFullPath();
        // The node is relinked before the move, so GetFullPath, with fullPath cleared, yields the
        // path inside target.
        fullPath = null;
        if ((null != GetParent()))
            GetParent().GetChildren().Remove(this);
        SetParent(target);
        GetParent().GetChildren().Add(this);
        switch (GetKind())
        {
            case EntryKind.File:
                File.Move(oldPath, GetFullPath()); break;
            case EntryKind.Folder:
                Directory.Move(oldPath, GetFullPath()); break;
        }
    }
    public void Delete(string path)
    {
        FileNode node = FindByPath(path);
        if ((null == node || null == node.GetParent()))
            return;
        // The node leaves the tree before the delete. With UICancelOption.ThrowException,
        // cancelling the dialog throws after the node has already been removed.
        node.GetParent().GetChildren().Remove(node);
        switch (node.GetKind())
        {
            case EntryKind.File:
                Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(node.GetFullPath(), UIOption.AllDialogs, RecycleOption.SendToRecycleBin, UICancelOption.ThrowException); break;
            case EntryKind.Folder:
                Microsoft.VisualBasic.FileIO.FileSystem.DeleteDirectory(node.GetFullPath(), UIOption.AllDialogs, RecycleOption.SendToRecycleBin, UICancelOption.ThrowException); break;
        }
    }
    public void Sort(bool recursive)
    {
        List<FileNode> items = GetChildren();
        if ((null == nodeComparison))
            nodeComparison = ((left, right) =>
            {
                // Children are ordered by the kind enum's underlying value, then by name, ignoring
                // case in the current culture.
                if ((left.GetKind() > right.GetKind()))
                    return 1;
                else
                    if ((left.GetKind() < right.GetKind()))
                    return -1;
                return (string.Compare(left.GetName(), right.GetName(), StringComparison.CurrentCultureIgnoreCase));
            });
        items.Sort(nodeComparison);
        if ((!(recursive))) return;
        foreach (var child in GetChildren())
            if ((EntryKind.Folder == child.GetKind()))
                child.Sort(true);
    }
    protected string MakeUniqueName(string fileName)
    {
        FileNode.BaseNameMatcher matcher = new BaseNameMatcher();
        string extension = Path.GetExtension(fileName);
        matcher.baseName = Path.GetFileNameWithoutExtension(fileName);
        // Siblings are compared by full name against the base name with the extension appended.
        while ((null != GetChildren().Find((n) => StringExtensions.EqualsIgnoreCase(n.GetName(), matcher.baseName + extension))))
        {
            // Example: creating "Macro.iim" beside an existing Macro.iim tries Macro1.iim. If that
            // exists too, the trailing 1 is parsed and Macro2.iim is tried. A base made only of
            // digits, such as "5", fails the pattern's non-empty prefix and becomes "51".
            Regex numberPattern = new Regex("(.+?)(\\d+)$");
            Match match = numberPattern.Match(matcher.baseName);
            int number = 1;
            if ((match.Success))
            {
                matcher.baseName = match.Groups[1].Value;
                number = (int.Parse(match.Groups[2].Value) + 1);
            }
            matcher.baseName = string.Format("{0}{1}", matcher.baseName, number);
        }
        return matcher.baseName + extension;
    }
    private sealed class NameMatcher
    {
        public string targetName;
        public bool MatchesName(FileNode node) { return StringExtensions.EqualsIgnoreCase(node.GetName(), this.targetName); }
    }
    private sealed class BaseNameMatcher
    {
        public string baseName;
        public bool MatchesBaseName(FileNode node) { return StringExtensions.EqualsIgnoreCase(node.GetName(), this.baseName); }
    }
}

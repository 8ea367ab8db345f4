using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;
using valdaNia.Core.Logic;
using valdaNia.Core.Logic.MacroCommands;

namespace valdaNia.Core.Entities
{
    /// <summary>
    /// Represents valdaNia macro source code in memory.
    /// </summary>
    public class Macro: MacroNode
    {
        private EventHandler _commandAdded;
        private List<Command> _commands;

        /// <summary>
        /// Initializes new instance of <see cref="Macro"/> class for the
        /// specified <param name="name">name of the macro</param> in the
        /// specified <param name="parentNode">parent directory</param> of
        /// macro tree.
        /// </summary>
        public Macro(string name, MacroNode parentNode)
            : this(name, null, parentNode)
        {
        }

        /// <summary>
        /// An empty macro with no name and no file, filled by the host (the component starts
        /// with one before it loads a macro).
        /// </summary>
        public Macro()
            : this(null, null, null)
        {
        }

        /// <summary>
        /// Initializes new instance of <see cref="Macro"/> class for the
        /// specified <param name="fullPath">full path</param> of the macro.
        /// </summary>
        public Macro(string fullPath)
            : this(null, fullPath, null)
        {
        }

        /// <summary>
        /// Protected constructor which is common for other constructors in
        /// this class.
        /// </summary>
        protected Macro(string name, string fullPath, MacroNode parentNode)
            : base(name, fullPath, parentNode)
        {
            NodeType = MacroNodeType.Macro;
            Commands = new List<Command>();
        }

        /// <summary>
        /// True when the macro was loaded from an encrypted file that asks for its text to stay
        /// hidden; the player then keeps the command text out of its messages.
        /// </summary>
        public bool HideEncrypted { get; set; }

        /// <summary>
        /// True when the performance log is written for this macro (SET !PERFLOG_FILE).
        /// </summary>
        public bool Profiling { get; set; }

        /// <summary>
        /// Gets the list of macro commands.
        /// </summary>
        public List<Command> Commands
        {
            get { return _commands; }
            private set { _commands = value; }
        }

        /// <summary>
        /// Occurs when a command is added to the macro.
        /// </summary>
        public event EventHandler CommandAdded
        {
            add { _commandAdded += value; }
            remove { _commandAdded -= value; }
        }

        /// <summary>
        /// Gets macro represented as a string: each command as its macro line, the keyword and its
        /// arguments (a command's own ToString is a debug text); a comment writes its own line.
        /// </summary>
        public override string ToString()
        {
            return string.Join(Environment.NewLine, Commands.Select(x => x is CommentCommand ? x.ToString() : string.IsNullOrEmpty(x.GetArguments()) ? x.Name : x.Name + " " + x.GetArguments()).ToArray());
        }

        /// <summary>
        /// Creates an instance of the macro class from the string containing
        /// the source code of the macro.
        /// </summary>
        /// <param name="macroCode">Source code of the macro.</param>
        /// <returns>An instance of the macro class.</returns>
        public static Macro FromString(string macroCode)
        {
            // The name comes from a fixed string and the parent is null, so FullPath stays null
            // and Reload and Save do nothing for a macro built this way.
            var result = new Macro(Strings.MacroFromString, null);
            var sr = new StringReader(macroCode);
            // Load(TextReader) is used directly, so an empty string yields a macro with no
            // commands instead of the MacroLoadException thrown for empty files.
            result.Load(sr);
            return result;
        }

        /// <summary>
        /// Adds a new command to macro.
        /// </summary>
        public void AddCommand(Command cmd, int position = -1)
        {
            AddCommand(cmd, true, position);
        }

        /// <summary>
        /// Adds a new command to macro. Although this method is public you
        /// probably do not need it other than debugging purposes.
        /// </summary>
        public void AddCommand(Command cmd, bool notifyAndWriteLog, int position = -1)
        {
            if (cmd == null)
                return;
            // Any negative position appends; a position above Commands.Count makes List.Insert
            // throw ArgumentOutOfRangeException.
            if (position >= 0)
                Commands.Insert(position, cmd);
            else
                Commands.Add(cmd);
            // The command is linked back to this macro only after it is in the list, so a failed
            // Insert leaves cmd.Macro unchanged.
            cmd.Macro = this;
            // Loading passes false here, so reading a file neither logs each line nor raises
            // CommandAdded.
            if (notifyAndWriteLog)
            {
                Logger.WriteDebug(Strings.AddMacroCmd, cmd);
                OnCommandAdded();
            }
        }

        /// <summary>
        /// Reloads macro source code from hard drive.
        /// </summary>
        public void Reload()
        {
            // A macro with no path, such as one made by FromString, is left untouched rather than
            // failing.
            if (!string.IsNullOrEmpty(FullPath))
                Load(FullPath);
        }

        /// <summary>
        /// Saves modified source code to the hard drive.
        /// </summary>
        public void Save()
        {
            if (!string.IsNullOrEmpty(FullPath))
                Save(FullPath);
        }

        /// <summary>
        /// Finds last macro command of the specified
        /// <param name="type">type</param>.
        /// </summary>
        /// <returns>Last macro command of the specified type or null.</returns>
        public Command FindLastCommand(Type type)
        {
            // Matches the exact runtime type only; a command of a derived type is not found when
            // its base type is passed.
            return Commands.FindLast(c => c.GetType() == type);
        }

        /// <summary>
        /// Removes last macro command of the specified
        /// <param name="type">type</param>.
        /// </summary>
        /// <returns>True if a command was removed, false otherwise.</returns>
        public bool RemoveLastCommand(Type type)
        {
            var cmd = FindLastCommand(type);
            if (cmd != null)
                Commands.Remove(cmd);
            return cmd != null;
        }

        /// <summary>
        /// Loads macro source code from the file.
        /// </summary>
        private void Load(string fileName)
        {
            if (!File.Exists(fileName))
                throw new MacroLoadException(string.Format(Strings.MacroNotFound, fileName.ShortenPath()));
            using (var stream = File.OpenRead(fileName))
            {
                // An encrypted macro (Encryption.EncryptToFile) starts with its flag byte: bit 0
                // says it needs the master password, bit 1 that its text stays hidden, and 0x80
                // marks the newer format. Text files never start with these bytes.
                int flags = stream.ReadByte();
                stream.Seek(0, SeekOrigin.Begin);
                if (flags == 0 || flags == 1 || (flags >= 0x80 && flags <= 0x83))
                {
                    string password = (flags & 1) != 0 ? MacroManager.Instance.Player.EncryptionPassword : null;
                    bool hide;
                    Load(new StringReader(Encryption.DecryptFile(stream, out hide, password)));
                    HideEncrypted = hide;
                }
                else
                {
                    HideEncrypted = false;
                    // UTF-8 is the fallback, but the byte order mark is honoured, so UTF-16 files
                    // with a BOM still read correctly.
                    using (var reader = new StreamReader(stream, Encoding.UTF8, true))
                        Load(reader);
                }
            }
            // Checked after the reader is closed; an empty file still leaves Commands cleared by
            // the load.
            if (Commands.Count == 0)
                throw new MacroLoadException(string.Format(Strings.MacroContainsNoCommands, fileName.ShortenPath()));
        }

        /// <summary>
        /// Loads macro source code from the specified
        /// <param name="reader">text reader</param>.
        /// </summary>
        private void Load(TextReader reader)
        {
            // Clearing first makes Reload replace the commands rather than append to them.
            Commands.Clear();
            string line;
            int counter = 0;
            while ((line = reader.ReadLine()) != null)
            {
                // The counter is the zero-based line index, blank lines included, so the first
                // line is 0.
                Command command = Command.FromString(line, counter);
                AddCommand(command, false);
                counter += 1;
            }
        }

        /// <summary>
        /// Writes macro source code to the specified
        /// <param name="fileName">file</param>.
        /// </summary>
        private void Save(string fileName)
        {
            // Overwrites the file; ToString joins commands with Environment.NewLine, so no
            // trailing newline is written.
            using (var writer = new StreamWriter(fileName, false, Encoding.UTF8))
                writer.Write(ToString());
        }

        /// <summary>
        /// Raises CommandAdded event.
        /// </summary>
        public void OnCommandAdded()
        {
            // The handler is read and invoked without a local copy, so this is meant to be raised
            // from one thread.
            if (_commandAdded != null)
                _commandAdded(this, new EventArgs());
        }
    }
}

/*
 * Holds an ordered list of macro paths, each with a repeat count, filled either from (path,
 * repeat) string pairs or by deserializing a JSON array from the file at FullPath. FromTupleList
 * builds an in-memory playlist. FromJsonFile uses a rooted path directly; any other path is
 * resolved through the root macro node's Find and cast to Playlist. Load(tuples) appends to Items,
 * while loadFromFile replaces it. Every item passes its Macro setter's checks, whichever way it
 * arrives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web.Script.Serialization;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Helpers;
using valdaNia.Core.Logic;

namespace valdaNia.Core.Entities
{
    public partial class Playlist : MacroNode
    {
        public List<PlaylistItem> Items { get; set; }

        /// <summary>
        /// Starting Items as an empty list lets Load(tuples) append without a null check.
        /// </summary>
        protected Playlist(string name, string fullPath, MacroNode parentNode)
			: base(name, fullPath, parentNode)
		{
            NodeType = MacroNodeType.Playlist;
            Items = new List<PlaylistItem>();
        }

        /// <summary>
        /// A playlist built in memory, with no file behind it.
        /// </summary>
        public Playlist()
            : this(null, null, null)
        {
        }

        /// <summary>
        /// The playlist kept in the JSON file at fullPath.
        /// </summary>
        public Playlist(string fullPath)
            : this(null, fullPath, null)
        {
        }

        public void Load(List<(string path, string repeat)> tuples)
        {
            // A null list adds nothing. Repeated calls accumulate items. If one pair's repeat is
            // not an integer, ArgumentException stops the loop and leaves the earlier items in
            // place.
            tuples?.ForEach(b => Items.Add(new PlaylistItem(b.path, b.repeat)));
        }

        public void Load(string jsonFullpath)
        {
            // FullPath is set first because loadFromFile reads from it.
            FullPath = jsonFullpath;
            loadFromFile();
        }

        public static Playlist FromTupleList(List<(string path, string repeat)> tuples)
        {
            var instance = new Playlist();
            instance.Load(tuples);
            return instance;
        }

        public static Playlist FromJsonFile(string filePath)
        {
            // A relative path is looked up in the macro tree, and a node that is not a Playlist
            // fails the cast with InvalidCastException.
            var instance = Path.IsPathRooted(filePath)
                ? new Playlist(filePath)
                : (Playlist) MacroManager.Instance.RootMacroNode.Find(filePath);

            instance.loadFromFile();
            return instance;
        }

        private void loadFromFile()
        {
            string jsonString;
            var serializer = new JavaScriptSerializer();
            using (var reader = new StreamReader(FullPath))
            {
                jsonString = reader.ReadToEnd();
            }
            // This replaces Items outright, discarding any items already loaded.
            // JavaScriptSerializer builds each item with the parameterless constructor and then
            // calls the setters, so every Macro is checked.
            Items = serializer.Deserialize<List<PlaylistItem>>(jsonString);
        }

        public class PlaylistItem
        {
            private string _macro;

            public string Macro // path to macro file
            {
                get => _macro;
                set
                {
                    // The dequoted form is both checked and stored, so the getter returns it
                    // rather than the raw input.
                    var dequoted = StringUtils.DequoteString(value);
                    if (PathUtils.ContainsInvalidPathChars(dequoted))
                        throw new ArgumentException($"Illegal file path for macro: {dequoted}");
                    _macro = dequoted;
                }
            }

            public int Loop { get; set; } // repeat N times

            /// <summary>
            /// For the JSON serializer, which fills the properties after construction.
            /// </summary>
            public PlaylistItem()
            {
            }

            public PlaylistItem(string path, int repeat)
            {
                Macro = path;
                Loop = repeat;
            }

            public PlaylistItem(string path, string repeat)
            {
                Macro = path;
                // For example, "3" gives Loop 3, while "abc" throws an ArgumentException with no
                // message.
                if (!int.TryParse(StringUtils.DequoteString(repeat), out var r))
                    throw new ArgumentException();
                Loop = r;
            }
        }
    }
}

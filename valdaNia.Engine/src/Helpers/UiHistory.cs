/*
 * Keeps a per-control list of previously entered strings, persisted as an XML-serialized
 * dictionary in the settings folder. GetControlHistory loads the file lazily into the shared
 * history field on first use and then answers from memory. AddItemForControl appends new items to
 * the same dictionary and rewrites the whole file. The dictionary is keyed by control name.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

using valdaNia.Engine;
using valdaNia.Engine.Logic;

namespace valdaNia.Engine.Helpers
{ 
    public class UiHistory
    {
        /// <summary>
        /// Stays null until the file has been loaded or an item has been added. While it is null,
        /// each GetControlHistory call tries the file again.
        /// </summary>
        private SerializableDictionary<string, List<string>> history = null;

        internal UiHistory()
        {
        }

        /// <summary>
        /// For a known control, returns the stored list itself, so the caller's changes show up in
        /// the in-memory history. For an unknown control, returns a new empty list.
        /// </summary>
        public List<string> GetControlHistory(string controlName)
        {
            List<string> items = new List<string>();

            if(history ==null)
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof (SerializableDictionary<string, List<string>>));
                string uiHistoryFileName = GetHistoryFileName();
                if ( File.Exists(uiHistoryFileName) )
                {
                    using(XmlTextReader reader = new XmlTextReader(uiHistoryFileName))
                    {
                        // With no resolver set, external references in the XML file are not
                        // fetched while reading.
                        reader.XmlResolver = null;
                        if ( xmlSerializer.CanDeserialize(reader) )
                        {
                            history = (SerializableDictionary<string, List<string>>)xmlSerializer.Deserialize(reader);
                            if ( history.ContainsKey(controlName) )
                            {
                                items = history[controlName];
                            }
                        }
                    }
                }
            }
            else
            {
                if (history.ContainsKey(controlName))
                {
                    items = history[controlName];
                }
            }

            return items;
        }

        public void AddItemForControl(string item, string conrolName)
        {
            if(history == null)
            {
                // Starts an empty dictionary when nothing has been loaded yet. The save below then
                // writes only what this dictionary holds.
                history = new SerializableDictionary<string, List<string>>();
            }
            if (history.ContainsKey(conrolName) == false)
            {
                history.Add(conrolName, new List<string>());
            }
            
            bool exists = false;

            // Uses an ordinal, case-sensitive match. A repeated item leaves both the list and the
            // file untouched.
            foreach (string tmp in history[conrolName])
            {
                if (item == tmp)
                {
                    exists = true;
                    break;
                }
            }

            if (exists == false)
            {
                history[conrolName].Add(item);
                XmlSerializer serializer =
                    new XmlSerializer(typeof (SerializableDictionary<string, List<string>>));
                // A StreamWriter without append replaces the file, so the whole dictionary is
                // written out on every new item.
                using (StreamWriter writer = new StreamWriter(GetHistoryFileName()))
                {
                    serializer.Serialize(writer, history);
                }
            }
        }

        private static string GetHistoryFileName()
        {
            return Path.Combine(MacroManager.Instance.Directories.FolderSettings,
                LiteralMessages.UiHistoryFilename);
        }
    }
}

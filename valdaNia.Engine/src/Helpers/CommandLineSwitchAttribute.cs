/*
 * Attaches a switch name and a help description to a property and exposes both as read-only values
 * fixed at construction.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using System.Timers;
using System.Xml.Serialization;
using System.Security.Cryptography;


namespace valdaNia.Engine.Helpers
{
    /// <summary>
    /// AllowMultiple is left at its default of false, so a property can carry at most one switch
    /// name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CommandLineSwitchAttribute : Attribute
    {
        /// <summary>
        /// These empty defaults are always overwritten by the constructor, so null arguments end up
        /// stored as null.
        /// </summary>
        private string m_name = string.Empty;
        private string m_description = string.Empty;

        public CommandLineSwitchAttribute(string name, string description)
        {
            m_name = name;
            m_description = description;
        }

        public string Name { get { return m_name; } }
        public string Description { get { return m_description; } }
    }
}

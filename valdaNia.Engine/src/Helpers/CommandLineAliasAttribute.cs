using System;

namespace valdaNia.Engine.Helpers
{
    /// <summary>
    /// Represent CommandLine parameters attributes
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CommandLineAliasAttribute : Attribute
    {
        /// <summary>
        /// Alias parameter name of configuration parameter
        /// </summary>
        protected string m_Alias = string.Empty;

        /// <summary>
        /// Initializes a new instance of the CommandLineAliasAttribute class.
        /// </summary>
        /// <param name="alias">
        /// Alias parameter name of configuration parameter
        /// </param>
        public CommandLineAliasAttribute(string alias) : base()
        {
            // The alias is stored as given. A null alias is kept as null and replaces the
            // empty-string default.
            m_Alias = alias;
        }

        /// <summary>
        /// Alias parameter name of configuration parameter
        /// </summary>
        public string Alias { get { return m_Alias; } }
    }
}

/*
 * Property-only attribute holding one alias string, set in the constructor and exposed read-only
 * through Alias.
 */
using System;

namespace valdaNia.Core.Helpers
{
    [AttributeUsage(AttributeTargets.Property)]
    public class CommandLineAliasAttribute : Attribute
    {
        protected string m_Alias = string.Empty;

        public CommandLineAliasAttribute(string alias)
        {
            this.m_Alias = alias;
        }

        public string Alias
        {
            get { return m_Alias; }
        }
    }
}

/*
 * Lets a property carry extra switch names. The params array packs any number of names into one
 * attribute, and it is stored and returned as passed.
 */
using System;

namespace valdaNia.WinUI.Common.CommandLine
{
    [AttributeUsage(AttributeTargets.Property)]
    public class CommandLineAliasAttribute: Attribute
  {
    public CommandLineAliasAttribute(params string[] aliases)
    {
      this._aliases = aliases;
    }

    public string[] Aliases
    {
      get
      {
        return this._aliases;
      }
    }

    private string[] _aliases;
  }
}

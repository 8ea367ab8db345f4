/*
 * Event arguments that carry a dictionary of variable names and values, given at construction and
 * exposed read-only through Variables.
 */
using System;
using System.Collections.Generic;

namespace valdaNia.Core.Logic
{
    public class VariablesEventArgs : EventArgs
    {
        private Dictionary<string, string> _variables;

        public VariablesEventArgs(Dictionary<string, string> variables)
        {
            SetVariables(variables);
        }

        public Dictionary<string, string> Variables
        {
            get { return _variables; }
        }

        private void SetVariables(Dictionary<string, string> variables)
        {
            _variables = variables;
        }
    }
}

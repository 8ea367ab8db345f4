using valdaNia.Core.Helpers;
using System.Collections.Generic;

namespace valdaNia.Core.Entities
{
    /// <summary>
    /// Target elements to select - passed as an CSV object
    /// </summary>
    public class Attributes : Dictionary<string, valdaNia.Core.Helpers.Wildcard>
    {
        #region Methods
        /// <summary>
        /// Returns a string that represents the current attribute list
        /// we process the attribute list and return a string
        /// </summary>
        /// <returns> current attribute list</returns>
        public override string ToString()
        {
            var values = new List<string>();
            foreach (KeyValuePair<string, Wildcard> kvp in this)
            {
                // Each pair prints as key=pattern, with no quoting or escaping, so a key or
                // pattern holding a comma or equals sign cannot be told apart in the output.
                values.Add(kvp.Key + "=" + kvp.Value.Pattern);
            }
            // Pairs follow dictionary enumeration order; an empty list gives an empty string.
            return string.Join(",", values.ToArray());
        }
        #endregion
    }
}

/*
 * Returns the text of an enum member's DescriptionAttribute, or the member's own name when it has
 * none; one overload starts from an enum value, the other from a type and a member name.
 */
using System;
using System.ComponentModel;

namespace valdaNia.Core.Helpers
{
    public static class EnumUtils
    {
        public static string GetEnumDescription(Enum en)
        {
            var type = en.GetType();

            // A value matching no single named member has no member of its ToString name, so the
            // lookup is empty and the ToString text is returned.
            var memInfo = type.GetMember(en.ToString());

            if (memInfo.Length > 0)
            {
                var attrs = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

                if (attrs.Length > 0)
                    return ((DescriptionAttribute)attrs[0]).Description;
            }

            return en.ToString();
        }

        public static string GetEnumDescription(Type type, string name)
        {
            // A null or empty name skips the lookup and comes back unchanged.
            if (!string.IsNullOrEmpty(name))
            {

                var memInfo = type.GetMember(name);
                if (memInfo.Length > 0)
                {
                    var attrs = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

                    if (attrs.Length > 0)
                        return ((DescriptionAttribute)attrs[0]).Description;
                }
            }

            return name;
        }
    }
}

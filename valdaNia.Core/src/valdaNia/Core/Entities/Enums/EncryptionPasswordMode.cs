/*
 * Password modes whose Description attributes hold uppercase text; NONE is an alias of No, so both
 * equal 0.
 */
using System.ComponentModel;

namespace valdaNia.Core.Entities.Enums
{
    public enum EncryptionPasswordMode
    {
        [Description("NO")]
        No,                                 // =0
        NONE = No,
        [Description("STOREDKEY")]
        Storedkey,                          // =1
        [Description("TMPKEY")]
        Tmpkey                              // =2
    }
}

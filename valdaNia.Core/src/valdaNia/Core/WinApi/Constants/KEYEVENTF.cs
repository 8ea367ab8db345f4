/*
 * Combinable bit flags; KEYDOWN is zero, meaning no bits set.
 */
using System;

namespace valdaNia.Core.WinAPI.Constants
{
    [Flags]
    public enum KEYEVENTF : uint
    {
      KEYDOWN = 0,
      EXTENDEDKEY = 1,
      KEYUP = 2,
      UNICODE = 4,
      SCANCODE = 8,
    }
}

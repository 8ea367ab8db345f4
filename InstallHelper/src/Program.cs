using System;
using System.Linq;
using System.Text;
using System.Resources;
using System.Runtime.CompilerServices;
using Microsoft.Win32;

[assembly: InternalsVisibleTo("valdaNia.Tests")]

internal sealed class TrialRegistry
{
    private static class TrialLimits
    {
        public static DateTime TrialStart = new DateTime(2017, 7, 1);
    }

    internal static void CleanupRegistry()
    {
        using (var key = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32).OpenSubKey(StaticBucket.Derive1(684521462), RegistryKeyPermissionCheck.ReadWriteSubTree))
        {
            if (key != null)
            {
                string oldValue = key.GetValue(StaticBucket.Derive1(684521430)) as string;
                if (!string.IsNullOrEmpty(oldValue))
                {
                    string newValue = string.Empty;
                    if (oldValue == StaticBucket.Derive1(684521402))
                    {
                        newValue = StaticBucket.Derive1(684521373);
                    }
                    else if (oldValue == StaticBucket.Derive1(684521397))
                    {
                        newValue = StaticBucket.Derive1(684521365);
                    }
                    else if (oldValue == StaticBucket.Derive1(684521346))
                    {
                        newValue = StaticBucket.Derive1(684521312);
                    }

                    // The old value is removed even when it matches none of the known values. In
                    // that case the new name gets an empty string.
                    key.DeleteValue(StaticBucket.Derive1(684521430));
                    key.SetValue(StaticBucket.Derive1(684521339), newValue);
                }

                string otherValue = key.GetValue(StaticBucket.Derive1(684521295)) as string;
                if (!string.IsNullOrEmpty(otherValue))
                {
                    key.DeleteValue(StaticBucket.Derive1(684521295));
                    key.SetValue(StaticBucket.Derive1(684521257), otherValue);
                }
            }
        }
    }

    internal static void CheckTrial(int daysSince)
    {
        int userDaysSince, machineDaysSince;

        // First read the existing install date
        using (var machineKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(StaticBucket.Derive1(684521266)))
        using (var userKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32).OpenSubKey(StaticBucket.Derive1(684521266)))
        {
            machineDaysSince = ReadDaysSince(machineKey);
            userDaysSince = ReadDaysSince(userKey);
        }

        // Writes only when the new count is higher and both hives agree. A missing key reads as 0,
        // so a first install is written. A missing or rejected value reads as int.MaxValue, so the
        // count is never rewritten.
        if (daysSince > machineDaysSince &&
            machineDaysSince == userDaysSince &&
            machineDaysSince != int.MaxValue)
        {
            DeprecateWindowsRegistration();

            using (var machineKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).CreateSubKey(StaticBucket.Derive1(684521266)))
            using (var userKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32).CreateSubKey(StaticBucket.Derive1(684521266)))
            {
                SetInstallDateCore(machineKey, daysSince);
                SetInstallDateCore(userKey, daysSince);
            }
        }
    }

    static void SetInstallDateCore(RegistryKey key, int daysSince)
    {
        // A null key means the subkey could not be created, and it is skipped.
        key?.SetValue(StaticBucket.Derive1(684521242), ReadDaysSinceDate(daysSince));
    }

    static int ReadDaysSince(RegistryKey key)
    {
        if (key == null) { return 0; }

        int result = int.MaxValue;
        string c = (string)key.GetValue(StaticBucket.Derive1(684521242));
        if (string.IsNullOrEmpty(c)) { return result; }

        long salt = long.Parse(StaticBucket.Derive1(684521207));
        // Unpacks in reverse, so moduli 32, 13 and 3000 must match ReadDaysSinceDate. For 7079598
        // this gives day 14, month 3, year 2018 and days 5.
        long id = DecodeValue(c, 0x28) ^ salt;
        int day = (int)id % 32;

        id /= 32;
        int month = (int)id % 13;

        id /= 13;
        int year = (int)id % 3000;

        DateTime date;

        try
        {
            // A zero day, month or year from a corrupt value throws here and is treated as
            // invalid.
            date = new DateTime(year, month, day);
        }
        catch (Exception)
        {
            return result;
        }

        // Dates in the future or before TrialStart count as tampered or corrupt.
        if ((date > DateTime.UtcNow) ||
            (date < TrialLimits.TrialStart))
        {
            return result;
        }

        result = (int)id / 3000;
        return result;
    }

    static string ReadDaysSinceDate(int value)
    {
        DateTime machineFixed = DateTime.UtcNow;
        // Packs ((value * 3000 + year) * 13 + month) * 32 + day, XORs it with the same number
        // ReadDaysSince uses and writes it in base 40. For value 5 on 2018-03-14 the packed number
        // is 7079598.
        return EncodeValue(long.Parse(StaticBucket.Derive1(684521207)) ^
            ((((value * 3000) + machineFixed.Year) * 13 + machineFixed.Month) * 32 + machineFixed.Day), 0x28);
    }

    // returns false if no changes were made
    static bool DeprecateWindowsRegistration()
    {
        string c;
        bool changed = false;

        c = StaticBucket.Derive1(684521158);

        // The subkey is opened only to test that it exists. Delete failures are ignored, and
        // either hive alone makes the result true.
        using (var machineKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
        using (var machineKey1 = machineKey.OpenSubKey(c, RegistryKeyPermissionCheck.ReadWriteSubTree))
        {
            if (machineKey1 != null)
            {
                try
                {
                    machineKey.DeleteSubKeyTree(c);
                    changed = true;
                }
                catch (Exception)
                {
                }
            }
        }

        using (var userKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32))
        using (var userKey1 = userKey.OpenSubKey(c, RegistryKeyPermissionCheck.ReadWriteSubTree))
        {
            if (userKey1 != null)
            {
                try
                {
                    userKey.DeleteSubKeyTree(c);
                    changed = true;
                }
                catch (Exception)
                {
                }
            }
        }

        return changed;
    }

    public static long DecodeValue(string toConvert, long radix)
    {
        toConvert = toConvert.Trim().ToLowerInvariant();

        long id = 0;

        if (!string.IsNullOrEmpty(toConvert))
        {
            char[] characters = toConvert.ToCharArray();
            // Horner's method over base-40 digits: the last digit is added without a final
            // multiply. Input that is empty after trimming gives 0.
            for (int i = 0; i < characters.Length - 1; i++)
            {
                long index = StaticBucket.Derive1(684521135).IndexOf(characters[i]);
                id += index;
                id *= radix;
            }

            id += StaticBucket.Derive1(684521135).IndexOf(characters.Last());
        }

        return id;
    }

    public static string EncodeValue(long toConvert, long radix)
    {
        StringBuilder sb = new StringBuilder();
        while (toConvert >= radix)
        {
            long digit = toConvert % radix;
            sb = sb.Insert(0, StaticBucket.Derive1(684521135)[(int)digit]);
            toConvert /= radix;
        }

        sb = sb.Insert(0, StaticBucket.Derive1(684521135)[(int)toConvert]);
        // Lowercased because DecodeValue lowercases before looking digits up.
        return sb.ToString().ToLowerInvariant();
    }
}

internal static class Program
{
    // Install time: old registry values are rewritten, then the trial start is recorded with the
    // day count the installer passes as the first argument.
    private static void Main(string[] args)
    {
        TrialRegistry.CleanupRegistry();
        TrialRegistry.CheckTrial(args.Length > 0 ? int.Parse(args[0]) : 0);
    }
}

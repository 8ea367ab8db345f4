/*
 * Runs ipsactive.exe to activate a product and reads the outcome from the log file it writes into
 * a per-user work directory. RunActivation prepares that directory and the command line, copying
 * the executable there first if needed, then waits for the process to exit.
 * ParseActivationResultFromIpsactiveLog then pulls the return code and a key=value parameter block
 * out of the log. In standalone mode the license.bin written into the work directory must be
 * accepted by TrySetLicenseFile. On success the license is saved for the guard.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using valdaNia.Core.Helpers;
using valdaNia.WinUI.Common.Entities.Enums;
using valdaNia.WinUI.Common.Helpers;

/// <summary>
/// Helper methods for calling ipsactive.exe to activate the product
/// </summary>
internal static class IpsactiveActivator
{
    /// <summary>
    /// Attempts to read ipsactive.log and discover if activation was successful, otherwise return error code
    /// </summary>
    /// <returns></returns>
    private static Dictionary<string, string> ParseActivationResultFromIpsactiveLog(string path, out IpsactiveError errorCode)
    {
        // Starts as success, so only a missing log or a return code that does not parse changes
        // it.
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        errorCode = IpsactiveError.SUCCESSFUL_ACTIVATION;
        if (!File.Exists(path))
        {
            Logger.WriteLog("Ipsactive.log file does not exist on the file system - cannot parse results");
            errorCode = IpsactiveError.Unknown;
            return dictionary;
        }
        List<string> list = new List<string>();
        Regex regex = new Regex("msg=\"\\[RETCODE]:(\\w+)\"");
        string text = string.Empty;
        StreamReader streamReader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read), Encoding.UTF8, detectEncodingFromByteOrderMarks: true);
        try
        {
            bool flag = false;
            while (!streamReader.EndOfStream)
            {
                string text2 = streamReader.ReadLine();
                // A new start marker clears the list, so only the last parameter block in the log
                // is kept. The start line itself is added, because the flag is set before the add;
                // the end line is not, because the flag is cleared first.
                if (text2.Contains(">>START_PARAM_LIST"))
                {
                    flag = true;
                    list.Clear();
                }
                if (text2.Contains(">>END_PARAM_LIST"))
                {
                    flag = false;
                }
                if (flag)
                {
                    list.Add(text2.Trim());
                }
                if (regex.IsMatch(text2))
                {
                    // When several lines carry a return code, the last one wins; with no match,
                    // text stays empty and Enum.Parse below fails, giving Unknown.
                    text = regex.Match(text2).Groups[1].Value;
                }
            }
        }
        finally
        {
            ((IDisposable)streamReader).Dispose();
        }
        if (list.Count > 0)
        {
            // Reads the entries between the first and last ">>END_PARAM" lines. For example, in
            // [">>START_PARAM_LIST", ">>END_PARAM", "a=1", "b=2", ">>END_PARAM"], start is 2 and
            // end is 3. With no such line, start is 0 and end is -2, so the loop is skipped.
            int start = list.IndexOf(">>END_PARAM") + 1;
            int end = list.LastIndexOf(">>END_PARAM") - 1;
            for (int i = start; i <= end; i++)
            {
                string[] array = list[i].Split('=');
                dictionary.Add(array[0], array[1]);
            }
        }
        string text3 = text.Split(',').LastOrDefault();
        try
        {
            errorCode = (IpsactiveError)Enum.Parse(typeof(IpsactiveError), text3);
        }
        catch (Exception)
        {
            Logger.WriteLog("Failed to parse error code from Ipsactive.log: {0}", text3);
            errorCode = IpsactiveError.Unknown;
        }
        try
        {
            if (errorCode == IpsactiveError.SUCCESSFUL_ACTIVATION)
            {
                // The log is deleted only after a successful activation, and any error while
                // deleting it is ignored.
                File.Delete(path);
            }
        }
        catch (Exception)
        {
        }
        return dictionary;
    }

    /// <summary>
    /// Executes ipsactive to activate product
    /// </summary>
    /// <param name="productCode"></param>
    /// <param name="activationInfo"></param>
    /// <param name="useStandaloneInstaller"></param>
    /// <returns></returns>
    internal static IpsactiveError RunActivation(string productCode, out Dictionary<string, string> activationInfo, bool useStandaloneInstaller)
    {
        activationInfo = new Dictionary<string, string>();
        string text;
        try
        {
            // Any failure creating the work directory is reported as INSTALLDIR_NOT_SET rather
            // than thrown.
            text = GetWorkDirectory();
        }
        catch (Exception)
        {
            return IpsactiveError.INSTALLDIR_NOT_SET;
        }
        // Removes whitespace and double quotes, so the product code stays one unquoted argument
        // token; null becomes empty.
        string safeProductCode = Regex.Replace(productCode ?? string.Empty, "[\\s\"]", string.Empty);
        string text2 = Path.Combine(text, "license.bin");
        string arguments = $"/pid={safeProductCode} /vpn=0 /d=\"{text2}\"";
        string text3 = Path.Combine(text, "ipsactive.exe");
        if (!File.Exists(text3))
        {
            // The copy runs before the non-standalone license check below, so it happens even when
            // that check then returns LICENSE_NOFILE.
            File.Copy(Path.Combine(AssemblyHelper.Install32Path, "ipsactive.exe"), text3, overwrite: true);
        }
        if (!useStandaloneInstaller)
        {
            text2 = CommonLicenseManager.Instance.GetLicenseFilePath();
            if (string.IsNullOrEmpty(text2))
            {
                return IpsactiveError.LICENSE_NOFILE;
            }
            // Without the standalone installer, ipsactive works on the existing license file
            // through /licfile instead of writing license.bin with /d.
            arguments = $"/pid={safeProductCode} /vpn=0 /licfile=\"{text2}\"";
        }
        ProcessStartInfo processStartInfo = new ProcessStartInfo
        {
            FileName = text3,
            Arguments = arguments,
            UseShellExecute = false,
            WorkingDirectory = text
        };
        if (File.Exists(processStartInfo.FileName))
        {
            // Blocks with no timeout, and the exit code is not read; the result comes only from
            // the log.
            Process.Start(processStartInfo).WaitForExit();
            IpsactiveError errorCode = IpsactiveError.Unknown;
            activationInfo = ParseActivationResultFromIpsactiveLog(Path.Combine(text, "ipsactive.log"), out errorCode);
            // A standalone activation is only kept as successful if the freshly written
            // license.bin is accepted.
            if (errorCode == IpsactiveError.SUCCESSFUL_ACTIVATION && useStandaloneInstaller && !CommonLicenseManager.Instance.TrySetLicenseFile(text2))
            {
                Logger.WriteLog("License File does not match 404 hash value - {0}", text2);
                errorCode = IpsactiveError.Unknown;
            }
            if (errorCode == IpsactiveError.SUCCESSFUL_ACTIVATION)
            {
                CommonLicenseManager.Instance.SaveLicenseForGuard();
            }
            return errorCode;
        }
        return IpsactiveError.IpsactiveNotInstalled;
    }

    /// <summary>
    /// Gets a path to a directory where license.bin and ipsactive.log are stored during activation
    /// </summary>
    /// <returns></returns>
    internal static string GetWorkDirectory()
    {
        // Prefers LocalApplicationData\valdaNia\WinUI and creates it if missing.
        string text = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "valdaNia", "WinUI");
        try
        {
            Directory.CreateDirectory(text);
            return text;
        }
        catch (Exception)
        {
            // A failure here is not caught, so it propagates to RunActivation, which maps it to
            // INSTALLDIR_NOT_SET.
            string text2 = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), $"Local Settings\\Application Data\\{"valdaNia"}\\WinUI");
            Directory.CreateDirectory(text2);
            return text2;
        }
    }
}

/*
 * Determines the product's license mode and status from a stored key, and derives the feature
 * flags that hosts read from that result. The constructor calls ValidateLicense at once, so every
 * property reflects the key as it stood at construction. ValidateLicense(string) resets the mode
 * and status, decodes a 30-character key through the KDLLAESLib cipher, and falls back to a
 * registry-based trial count in SetLicenseMode when the mode is still Unregistered.
 * GetLastUpdateTime, BrowserStarts and CheckForUpdates share values under the same current-user
 * and local-machine registry key, and store dates there in a packed, XOR-masked integer form.
 * CheckForUpdates queries online on a BackgroundWorker only when the stored last-check date is at
 * least seven days old.
 */
using System;
using Microsoft.Win32;
using valdaNia.Core.Entities.Enums;
using System.IO;
using System.ComponentModel;
using KDLLAESLib;

namespace valdaNia.Core.Helpers
{
    using LicenseMode = LicenseModes;
    using LicenseStatus = LicenseStatuses;

    /// <summary>
    /// Mode and status are the core state; every permission property below is computed from them on
    /// each read, so they change as soon as ValidateLicense runs again.
    /// </summary>
    public class ApplicationLicenseProvider
    {
        #region Fields

        /// <summary>
        /// Per-instance override of the key; while it is null the LicenseKey getter falls back to
        /// Settings.Default.LicenseKey.
        /// </summary>
        private string m_LicenseKey;
        /// <summary>
        /// Set only by GetLastUpdateTime from the local-machine value; it stays default(DateTime)
        /// when that value is absent or reading fails.
        /// </summary>
        private DateTime m_InstallDate;
        /// <summary>
        /// Cached start count; 0 means not yet computed, so the first read of BrowserStarts goes to
        /// the registry.
        /// </summary>
        private int m_BrowserStarts;

        private bool m_IsAutomated;

        #endregion

        #region Constructors
        /// <summary>
        /// Validation here can write registry values and save settings, and exceptions from parsing
        /// a malformed decoded key propagate out of the constructor.
        /// </summary>
        public ApplicationLicenseProvider() : base()
        {
            // Validate license
            this.ValidateLicense();
        }
        #endregion

        #region Public attributes

        public string LicenseKey
        {
            get { return this.m_LicenseKey ?? Settings.Default.LicenseKey; }
            // Assigning the value already held clears the override back to null, so the getter
            // returns the settings key again; for example, setting "X" twice stores "X" and then
            // null.
            set { this.m_LicenseKey = this.m_LicenseKey != value ? value : null; }
        }

        public DateTime ExpiryDate { get; private set; }

        public string Error { get; private set; }

        public int LicenseQuantity { get; private set; }

        public LicenseMode LicenseMode { get; private set; }

        public LicenseStatus LicenseStatus { get; private set; }

        public int TrialDue { get; private set; }

        #endregion
               
        #region Public Readonly properties
        public bool IsRecordingAllowed
        {
            get
            {
                // Recording is refused only in Deploy mode.
                return !(this.LicenseMode == LicenseMode.Deploy);
            }
        }

        public bool IsScriptingAllowed
        {
            get 
            { 
                // Because IsTrial includes Unregistered, a machine with no valid key still gets
                // scripting.
                return this.LicenseMode == LicenseMode.Script || 
                       this.LicenseMode == LicenseMode.Deploy || 
                       this.LicenseMode == LicenseMode.Evaluation || 
                       this.IsTrial; 
            }
        }

        /// <summary>
        /// Whether the scripting interface (the connector) may be used: the same rule as
        /// IsScriptingAllowed, under the name the hosts ask for.
        /// </summary>
        public bool CanScript
        {
            get { return this.IsScriptingAllowed; }
        }

        public bool IsTrial
        {
            get 
            { 
                // && binds tighter than ||, so this reads (Evaluation and TrialExpired) or
                // Unregistered or UpgradeExpired, the last in any mode.
                return this.LicenseMode == LicenseMode.Evaluation && 
                       this.LicenseStatus == LicenseStatus.TrialExpired || 
                       (LicenseMode == LicenseMode.Unregistered) || 
                       (LicenseStatus == LicenseStatus.UpgradeExpired); 
            }
        }


        public bool NeedsMaintenance
        {
            get
            {
                // True when expiry is within 180 days or already past, since a past expiry gives a
                // negative span; Evaluation and Unregistered are excluded regardless of date.
                return ((this.ExpiryDate - DateTime.Today <= TimeSpan.FromDays(180.0)) &&
                        (LicenseMode != LicenseMode.Evaluation) &&
                        (LicenseMode != LicenseMode.Unregistered));
            }
        }

        public bool IsBuiltinBrowserAllowed
        {
            // The built-in browser is refused only for Home and Freeware.
            get { return (this.LicenseMode != LicenseMode.Home) && (this.LicenseMode != LicenseMode.Freeware); }
        }

        public bool NeedsNagScreen
        {
            get
            {
                bool unregisteredOrUpgradeExpired = ((this.LicenseMode == LicenseMode.Unregistered) ||
                        (this.LicenseStatus == LicenseStatus.UpgradeExpired));

                // Reading BrowserStarts here increments and persists the start count the first
                // time it is evaluated on this instance.
                bool browserStartsExceedLimit = (this.BrowserStarts > 3);

                // In Evaluation mode any status other than Ok qualifies; in other modes this is
                // always false.
                bool isUpgradeAboutToExpire =
                                        ((this.LicenseMode == LicenseMode.Evaluation)
                                        ? (!(this.LicenseStatus == LicenseStatus.Ok)) : false);


                // An automated install with 29 or more trial days left suppresses the nag even
                // when the other conditions hold.
                bool isAutomatedAndTrialDueMoreThan29Days = (this.IsAutomated && !(this.TrialDue < 29));

                // Example: Unregistered with 4 starts and not automated returns true; the same
                // case with IsAutomated and TrialDue 29 returns false; with 3 starts it returns
                // false.
                if (unregisteredOrUpgradeExpired || isUpgradeAboutToExpire)
                {
                    if (browserStartsExceedLimit)
                    {
                        return !isAutomatedAndTrialDueMoreThan29Days;
                    }
                }
                return false;
            }
        }

        public DateTime InstallDate
        {
            get { return this.m_InstallDate; }
        }

        public int BrowserStarts
        {
            get
            {
                // After the first computation the value is at least 1, so later reads return the
                // cached count without touching the registry.
                if (m_BrowserStarts == 0)
                {
                    // The stored count is offset by the local-machine StarkDdd number (0 when
                    // absent), so both values are needed to recover it.
                    int hdr = GetDailyPings();

                    RegistryKey reg = null;
                    try { reg = Registry.CurrentUser.CreateSubKey("Software\\velneLin\\StRegister"); }
                    catch { reg = null; }

                    if (reg != null)
                    {
                        try
                        {
                            string ss = (string) reg.GetValue("StarkReg");

                            if (!string.IsNullOrEmpty(ss))
                                m_BrowserStarts = int.Parse(ss) - hdr;
                            m_BrowserStarts++;
                            // Above 10 the value is no longer written, so the stored count stops
                            // at hdr + 10 and later instances compute 11.
                            if (m_BrowserStarts <= 10)
                            {
                                string dd = (m_BrowserStarts + hdr).ToString();

                                reg.SetValue("StarkReg", dd);
                            }

                            reg.Close();
                            reg = null;
                        }
                        catch
                        {
                            // A parse failure lands here with the count still 0, so it ends as 1.
                            m_BrowserStarts++;
                        }
                    }
                    else m_BrowserStarts++;
                }
                return m_BrowserStarts;
            }
        }

        public bool IsAutomated
        {
            get { return this.m_IsAutomated; }
            set { this.m_IsAutomated = value; }
        }

        public bool IsUpdatePending { get; private set; }

        #endregion

        #region Public methods
        /// <summary>
        /// Opens the local-machine key read-only; a missing key, missing value or unparsable text
        /// all yield 0.
        /// </summary>
        private int GetDailyPings()
        {
            RegistryKey dwads = null;
            int hdr = 0;
            try { dwads = Registry.LocalMachine.OpenSubKey("Software\\velneLin\\StRegister"); }
            catch { }

            if (dwads != null) try
                {
                    string ss = (string)dwads.GetValue("StarkDdd");

                    if (!string.IsNullOrEmpty(ss))
                        hdr = int.Parse(ss);

                    dwads.Close();
                    dwads = null;
                }
                catch { }

            return hdr;
        }

        /// <summary>
        /// Returns whole days since the install date, 40 when the current-user date lies in the
        /// future, or -1 when either key or the local value is missing or anything throws; it also
        /// sets m_InstallDate and overwrites the current-user value with today's packed date.
        /// </summary>
        private int GetLastUpdateTime()
        {
            int res = -1;
            RegistryKey dwads = null;
            RegistryKey reg = null;
            try
            {
                dwads = Registry.LocalMachine.OpenSubKey("Software\\velneLin\\StRegister");
                reg = Registry.CurrentUser.CreateSubKey("Software\\velneLin\\StRegister");
            }
            catch { dwads = null; }

            if (dwads != null && reg != null) try
                {
                    string val = (string) dwads.GetValue("StarkDdd");
                    string reginfo = (string) reg.GetValue("StarkDdd");

                    if (!string.IsNullOrEmpty(val))
                    {
                        m_InstallDate = FromLongStartDays(val);
                        DateTime readFromRegistry = FromLongStartDays(reginfo);
                        // A missing current-user value decodes to UtcNow, which passes the
                        // comparison; example: install 10 days ago gives 10, while a stored future
                        // date gives 40, beyond the 29-day trial.
                        res = readFromRegistry <= DateTime.UtcNow ? (DateTime.UtcNow - m_InstallDate).Days : 40;
                        // update registry
                        reginfo = (11170825 ^ (DateTime.UtcNow.Day + 40 * (DateTime.UtcNow.Month + DateTime.UtcNow.Year * 40))).ToString();
                        // The value is packed as day + 40 × (month + 40 × year) and XOR-ed with
                        // the same constant that FromLongStartDays removes, so both must stay in
                        // step.
                        reg.SetValue("StarkDdd", reginfo);
                    }

                    reg.Close();
                    dwads.Close();
                    reg = null;
                    dwads = null;
                }catch { res = -1; }

            return res;
        }

        /// <summary>
        /// Reverses the packing: after the XOR, remainder by 40 is the day, the next remainder the
        /// month and the rest the year; null or empty returns UtcNow, non-numeric text throws
        /// FormatException, and an impossible day or month throws from the DateTime constructor.
        /// </summary>
        private DateTime FromLongStartDays(string str)
        {
            if (string.IsNullOrEmpty(str))
                return DateTime.UtcNow;
            int lg = int.Parse(str);
            lg = lg ^ 11170825;
            int dd = lg % 40;
            lg = lg / 40;
            int mm = lg % 40;
            int yy = lg / 40;
            return new DateTime(yy, mm, dd);
        }

        /// <summary>
        /// Called only while the mode is Unregistered; it turns the day count into a 29-day trial
        /// or, when the count is unavailable, into Freeware.
        /// </summary>
        private void SetLicenseMode(LicenseStatus licStat)
        {
            int v;
            
            try
            {
                v = GetLastUpdateTime();
            }
            catch { v = -1; }

            if (v >= 0)
            {
                // Example: v = 10 gives TrialDue 19 and keeps licStat; v = 40 gives -11 and
                // TrialExpired.
                TrialDue = 29 - v;

                LicenseStatus = (TrialDue >= 0 ? licStat : LicenseStatus.TrialExpired);
            }
            else
            { // set to freeware
                // Through the toggling setter this may clear the override instead of setting it,
                // but the settings value saved next makes the getter return "FRW" either way.
                LicenseKey = "FRW";
                Settings.Default.LicenseKey = "FRW";
                Settings.Default.Save();
                LicenseMode = LicenseMode.Freeware;
                LicenseStatus = LicenseStatus.Ok;
            }
        }

        /// <summary>
        /// Validates the license.
        /// </summary>
        public void ValidateLicense()
        {
            this.ValidateLicense(this.LicenseKey);
        }

        public void ValidateLicense(string key)
        {
            // Reset first so a repeated validation never keeps an earlier mode or status;
            // ExpiryDate, LicenseQuantity, TrialDue and Error are not reset here.
            this.LicenseMode = LicenseMode.Unregistered;
            this.LicenseStatus = LicenseStatus.Ok;

            if (!string.IsNullOrEmpty(key))
            {
                // Dashes are removed before the length test, so the 30 counts only the remaining
                // characters.
                key = key.Replace("-", string.Empty);
                // "FRW" anywhere in the key, in any case, means Freeware and returns before the
                // trial check.
                if (key.ToUpperInvariant().Contains("FRW"))
                {
                    this.LicenseMode = LicenseMode.Freeware;
                    this.LicenseStatus = LicenseStatus.Ok;
                    return;
                }

                if (key.Length == 30)
                {
                    // Drops the first three and the last character, passing 26 characters to the
                    // cipher.
                    string eKey = key.Substring(3, key.Length - 4);
                    string pcKey = null;
                    k1Class cipher = new k1Class();

                    try
                    {
                        cipher.IeHookDA("CUtil", eKey, 3, ref pcKey);
                    }
                    catch (Exception)
                    {
                        // Returns with Unregistered and Ok, skipping the trial fallback at the end
                        // of the method.
                        this.Error = "Error processing license key: ";
                        return;
                    }

                    // Index 12 is read below, so a decoded text shorter than 13 characters is
                    // rejected as WrongKey.
                    if (pcKey.Length < 13)
                    {
                        this.LicenseStatus = LicenseStatus.WrongKey;
                        return;
                    }

                    // Single-character fields: position 1 selects the mode, 2 the expiry kind, and
                    // 12 the layout of the two encoded fields that follow.
                    string lictype = pcKey.Substring(12, 1);
                    string origType = pcKey.Substring(0, 1);
                    string mode = pcKey.Substring(1, 1);
                    string expiry = pcKey.Substring(2, 1);
                    string lKey = null;
                    string lQty = null;

                    switch (mode)
                    {
                        case ("A"):
                            this.LicenseMode = LicenseMode.Script;
                            break;
                        case ("B"):
                            this.LicenseMode = LicenseMode.Pro;
                            break;
                        case ("C"):
                            this.LicenseMode = LicenseMode.Home;
                            break;
                        case ("D"):
                            this.LicenseMode = LicenseMode.Deploy;
                            break;
                        default:
                            this.LicenseMode = LicenseMode.Unregistered;
                            break;
                    }

                    // Under the "S" layout both fields end before index 12; the other layout
                    // shifts the quantity one place right to make room for a 6-character key
                    // field.
                    if (lictype == "S")
                    {
                        lKey = pcKey.Substring(3, 5);
                        lQty = pcKey.Substring(8, 3);
                    }
                    else
                    {
                        lKey = pcKey.Substring(3, 6);
                        lQty = pcKey.Substring(9, 3);
                    }

                    string expiryDays = null;
                    string licQty = null;
                    short retl = 0;

                    try
                    {
                        cipher.IeHookTest(lKey, null, ref expiryDays, ref retl);
                        cipher.IeHookTest(lQty, null, ref licQty, ref retl);
                    }
                    catch (Exception e)
                    {
                        this.Error = "Error processing license key: " + e.Message;
                        return;
                    }

                    // A non-numeric quantity throws here, and that exception is not caught inside
                    // this method.
                    this.LicenseQuantity = int.Parse(licQty);

                    // Seconds since 1970 are the decoded number plus 1060000000, plus 31622400
                    // (366 days) unless the type is "V"; example: decoded 0 with type "S" gives
                    // 1091622400.
                    double seconds = Convert.ToDouble(
                            (long.Parse(expiryDays) + 1060000000L));

                    seconds = seconds + ((lictype == "V") ? 0 : 31622400);

                    DateTime epoche = new DateTime(1970, 1, 1);
                    DateTime eDate = epoche.AddSeconds(seconds);
                    this.ExpiryDate = eDate;
                    // The assembly file's last write time is compared with the expiry to decide
                    // whether this build is newer than the license covers.
                    DateTime cDate = File.GetLastWriteTime(AssemblyHelper.AssemblyPath);

                    switch (expiry)
                    {
                        case ("S"):
                            // "S" keeps the decoded mode and marks UpgradeExpired only when the
                            // assembly was written more than 7 days after expiry.
                            if (cDate - eDate > TimeSpan.FromDays(7.0))
                            {
                                this.LicenseStatus = LicenseStatus.UpgradeExpired;
                            }
                            break;
                        case ("V"):
                            this.LicenseMode = LicenseMode.Evaluation;
                            // TrialDue turns negative once the date has passed, and the status
                            // becomes TrialExpired at the same time.
                            this.TrialDue = (eDate - DateTime.Today).Days;
                            if (DateTime.Today > eDate)
                            {
                                this.LicenseStatus = LicenseStatus.TrialExpired;
                            }
                            break;
                        default:
                            // Returns without the trial fallback, keeping whatever mode was
                            // decoded.
                            this.LicenseStatus = LicenseStatus.WrongKey;
                            return;
                    }
                }
                else
                { this.LicenseStatus = LicenseStatus.WrongKey; }
            }

            // check trial
            if (this.LicenseMode == (LicenseMode.Unregistered))
                SetLicenseMode(this.LicenseStatus);
        }

        /// <summary>
        /// Sets the interface type based on the license type
        /// </summary>
        public void UpdateInterfaceType()
        {
            // "Tree" requires both a Script or Deploy mode and Ok status; every other case clears
            // the setting, and the settings are saved on every call.
            if ((this.LicenseMode == LicenseMode.Script || this.LicenseMode == LicenseMode.Deploy) &&
                this.LicenseStatus == LicenseStatus.Ok)
            {
                Settings.Default.InterfaceType = "Tree";
            }
            else
            {
                Settings.Default.InterfaceType = string.Empty;
            }
            Settings.Default.Save();
        }

        /// <summary>
        /// Activates the valdaNia product and sends the report to this end.
        /// </summary>
        public void ActivatevaldaNia()
        {
            string version = AssemblyHelper.AssemblyVersion;
            // Without a key nothing is sent; the activation result is only logged.
            if (!string.IsNullOrEmpty(this.LicenseKey))
            {
                string activationResult = ActivationHelper.Activate(version, this.LicenseKey, InstallDate, SplitTest.AB, SplitTest.CD);
                Logger.WriteDebug("valdaNia activate report: {0}", activationResult);
            }
        }

        /// <summary>
        /// Checks for updates available
        /// </summary>
        public void CheckForUpdates(HostAppType browserType)
        {
            // Automated installs never check online, so IsUpdatePending keeps its current value.
            if (this.IsAutomated)
            {
                Logger.WriteDebug("IsUpdatePending has been set to false since this is an automated installation: {0}", this.IsAutomated);
            }
            else
            {
                // move task to background thread
                using (BackgroundWorker worker = new BackgroundWorker())
                {
                    worker.DoWork += (s, e) =>
                                         {
                                             string version = AssemblyHelper.AssemblyVersion;
                                             string browserVersion = string.Empty;

                                             // The install date is the reference unless a
                                             // LastUpdateCheck value exists, so the first check is
                                             // measured from installation.
                                             DateTime installDate = this.InstallDate;

                                             Logger.WriteDebug("Install Date: {0}", installDate.Date);
                                             switch (browserType)
                                             {
                                                 case HostAppType.valdaNiaBrowser:
                                                     browserVersion = "valdaNia";
                                                     break;
                                                 case HostAppType.IEPluginOld:
                                                 case HostAppType.IEPluginNew:
                                                     browserVersion = "IE";
                                                     break;
                                                 default:
                                                     browserVersion = string.Empty;
                                                     break;
                                             }

                                             RegistryKey reg = null;
                                             try { reg = Registry.CurrentUser.CreateSubKey("Software\\velneLin\\StRegister"); }
                                             catch { reg = null; }

                                             if (reg != null)
                                             {
                                                 try
                                                 {
                                                     string data = (string)reg.GetValue("LastUpdateCheck");
                                                     if (!string.IsNullOrEmpty(data))
                                                         installDate = this.FromLongStartDays(data);
                                                     Logger.WriteDebug("Last Check Date: {0}", installDate.Date);
                                                     var lastUpdate = DateTime.UtcNow - installDate;
                                                     // Example: a last check 8 days ago triggers an
                                                     // online query and rewrites the date; 6 days ago
                                                     // does nothing.
                                                     if (lastUpdate.Days >= 7)
                                                     {
                                                         // Only the key's presence is logged; the key itself
                                                         // is sent to ActivationHelper below.
                                                         string maskedKey = string.IsNullOrEmpty(this.LicenseKey) ? string.Empty : "***";
                                                         Logger.WriteDebug("Checking online: {0}, {1} ,{2}, {3}, {4}, {5}", new String[] { version, maskedKey, this.InstallDate.Date.ToString(), SplitTest.AB, SplitTest.CD, browserType.ToString() });
                                                         this.IsUpdatePending = ActivationHelper.CheckForUpdates(version, this.LicenseKey, this.InstallDate, SplitTest.AB, SplitTest.CD, browserVersion);
                                                         Logger.WriteDebug("Result of CheckForUpdates: {0}", this.IsUpdatePending);

                                                         // Same packed, XOR-masked form that
                                                         // FromLongStartDays reads back on the next call.
                                                         data = (11170825 ^ (DateTime.UtcNow.Day + 40 * (DateTime.UtcNow.Month + DateTime.UtcNow.Year * 40))).ToString();
                                                         reg.SetValue("LastUpdateCheck", data);
                                                     }

                                                 }
                                                 catch { }
                                                 // Reached whether the check succeeded or threw,
                                                 // because the catch above swallows every failure.
                                                 reg.Close();
                                                 reg = null;
                                             }
                                         };

                    // Returns at once; IsUpdatePending is set later on a worker thread, so a
                    // caller reading it immediately after this call may still see the old value.
                    worker.RunWorkerAsync(browserType);
                }
            }
        }
        #endregion
    }
}

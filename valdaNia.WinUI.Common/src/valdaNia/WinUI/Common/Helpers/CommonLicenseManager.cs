/*
 * Works out the program's license mode, expiry date, trial countdown and feature flags as one
 * shared instance, and writes an interface type into the application settings. The constructor and
 * SaveLicenseForGuard both run InitializeConstraints on the stored license path and then
 * UpdateInterfaceType, and that order matters because the second step reads the status and flags
 * the first one sets. InitializeConstraints takes the beta, freeware or iDrone branch when one of
 * those flags is set. Otherwise LoadLicense checks the assembly signature, reads name/value pairs
 * through IpswitchLicenseAPI into configNamesAndValues, and GetLicenseStatus derives a mode and
 * date from them. If no mode results, the trial path counts days from start dates kept in two
 * registry keys, which are stored in base 40 with an XOR mask. SetStateChecks then switches on the
 * features each mode grants.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Globalization;
using System.Text;
using Microsoft.Win32;
using valdaNia.Core.Helpers;
using valdaNia.WinUI.Common.Enums;

using IpswitchLicensing;


namespace valdaNia.WinUI.Common.Helpers
    {
    /// <summary>
    /// Manages the valdaNia license; provides the license values, such as the license mode, the license date, etc.
    /// </summary>
    public sealed class CommonLicenseManager
        {
        #region Fields

        /// <summary>
        /// Created during type initialization, so the license is evaluated once, including registry
        /// and settings access, before Instance can return it.
        /// </summary>
        static readonly CommonLicenseManager instance = new CommonLicenseManager();

        /// <summary>
        /// Either Ok or Expired; NeedsNagScreen, IsBetaExpired, UpdateInterfaceType and
        /// GenerateLicenseStatus all branch on it.
        /// </summary>
        private LicenseStatus status;
        /// <summary>
        /// Assigned only in the beta branch of InitializeConstraints; its Days value is what
        /// GenerateLicenseStatus reports as the beta days left.
        /// </summary>
        private TimeSpan remain;
        private string _licenseFilePath;
        /// <summary>
        /// Stays null until GetTrialDue assigns the decoded registry start date, or until the
        /// TrialCounter getter falls back to a default DateTime.
        /// </summary>
        private DateTime? _trialCounter;
        private LicenseModes _licenseMode;
        private DateTime licDate;
        /// <summary>
        /// Days left on a trial or evaluation; a negative value means expired.
        /// </summary>
        private int trialdue;
        private bool isAutomated = false;
        private bool isIpsactive = false;
        private bool isIdrone = false;
        private bool isFreeware = false;
        private bool isBeta = false;
        private bool hasImbrowser = false;
        private bool cliEnabled = false;
        private bool hasScripting = false;
        private bool hasPremiumCommands = false;
        private bool canRecord = false;
        private bool canEncrypt = false;
        private bool canSetHomepage = false;

        /// <summary>
        /// Holds lower-cased, trimmed attribute names mapped to untrimmed values; LoadConfig clears
        /// it, so a failed load leaves it empty.
        /// </summary>
        private Dictionary<string, string> configNamesAndValues = new Dictionary<string, string>();

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of valdaNia.WinUI.Common.Helpers.CommonLicenseManager class. Initializes its private fields.
        /// </summary>
        public CommonLicenseManager()
            {
            // Constraints must run first, because UpdateInterfaceType reads status, IsTrial,
            // CanScript and HasPremiumCommands.
            InitializeConstraints(LicenseFilePath);
            UpdateInterfaceType();
            }

        string LicenseFilePath
            {
            // Lazily reads the LicenseKey setting and caches it; if the setting is null, it is
            // read again on every access.
            get { return _licenseFilePath ?? (_licenseFilePath = Settings.Default.LicenseKey); }
            set
                {
                // Writes and saves the settings only when the path really changes, so setting the
                // same value causes no save.
                if (_licenseFilePath != value)
                    {
                    _licenseFilePath = value;
                    Settings.Default.LicenseKey = _licenseFilePath;
                    Settings.Default.Save();
                    }
                }
            }

        /// <summary>
        /// Start of the trial; GetTrialDue normally sets it as a side effect while it computes the
        /// elapsed days.
        /// </summary>
        DateTime TrialCounter
            {
            get
                {
                if (!_trialCounter.HasValue)
                    {
                    try
                        {
                        // Any non-negative result means GetTrialDue has already assigned
                        // TrialCounter from the registry; a negative result or an exception leaves
                        // it unset, so the getter falls back to DateTime's default value.
                        if (GetTrialDue() < 0)
                            _trialCounter = new DateTime();
                        }
                    catch
                        {
                        _trialCounter = new DateTime();
                        }
                    }
                return _trialCounter.Value;
                }
            set { _trialCounter = value; }
            }

        #endregion

        #region Public interface

        #region Properties

        /// <summary>
        /// Get the instance of the class.
        /// </summary>
        public static CommonLicenseManager Instance
            {
            get { return instance; }
            }

        /// <summary>
        /// Gets the license mode.
        /// </summary>
        public LicenseModes LicenseMode
            {
            get { return _licenseMode; }
            private set { _licenseMode = value; }
            }

        /// <summary>
        /// Gets the license date.
        /// </summary>
        public DateTime LicenseDate
            {
            get { return licDate; }
            private set { licDate = value; }
            }

        /// <summary>
        /// Gets a value whether license is trial or not.
        /// </summary>
        public bool IsTrial
            {
            // A trial is simply Unregistered mode; no separate flag is kept.
            get { return LicenseMode == LicenseModes.Unregistered; }
            }

        /// <summary>
        /// Gets the trial due.
        /// </summary>
        public int TrialDue
            {
            get { return trialdue; }
            private set { trialdue = value; }
            }

        /// <summary>
        /// Gets a value whether the license is a trial or an evaluation one, which needs to be bought.
        /// </summary>
        public bool NeedsBuy
            {
            get
                {
                if (IsTrial)
                    return true;

                // Taken together with the line above, Unregistered or Evaluation mode needs a
                // purchase.
                return LicenseMode == LicenseModes.Evaluation;
                }
            }

        /// <summary>
        /// Shows the nag for a trial unless an automated run has 29 or more days left, and for an
        /// evaluation whose status is Expired.
        /// </summary>
        public bool NeedsNagScreen
            {
            get
                {
                bool needsNag = true;

                // Despite its name, this is true for automated runs with TrialDue of at least 29.
                // For example, TrialDue 29 suppresses the nag when automated, while 28 shows it.
                var expired = IsAutomated && !(TrialDue < 29);

                return (IsTrial && needsNag && !expired) || (LicenseMode == LicenseModes.Evaluation
                                                             && status == LicenseStatus.Expired);
                }
            }

        /// <summary>
        /// Gets a value whether the license is an automated one.
        /// </summary>
        public bool IsAutomated
            {
            // The only setter that is public; NeedsNagScreen is the only shown reader.
            get { return isAutomated; }
            set { isAutomated = value; }
            }

        /// <summary>
        /// Gets whether the license is for Ipsactive.
        /// </summary>
        public bool IsIpsactive
            {
            get { return isIpsactive; }
            private set { isIpsactive = value; }
            }

        /// <summary>
        /// Gets whether the license is for Idrone.
        /// </summary>
        public bool IsIdrone
            {
            get { return isIdrone; }
            private set { isIdrone = value; }
            }

        /// <summary>
        /// Gets whether the license is for Freeware.
        /// </summary>
        public bool IsFreeware
            {
            get { return isFreeware; }
            private set { isFreeware = value; }
            }

        /// <summary>
        /// Gets whether the license is for Beta.
        /// </summary>
        public bool IsBeta
            {
            get { return isBeta; }
            private set { isBeta = value; }
            }

        /// <summary>
        /// Gets whether the license for Beta is expired.
        /// </summary>
        public bool IsBetaExpired
            {
            get
                {
                // Only meaningful for beta builds; any other build reports false, whatever the
                // status.
                if (!IsBeta)
                    return false;

                return status == LicenseStatus.Expired;
                }
            }

        /// <summary>
        /// Gets a value whether valdaNia browser is available for the license.
        /// </summary>
        public bool HasImBrowser
            {
            get { return hasImbrowser; }
            private set { hasImbrowser = value; }
            }

        /// <summary>
        /// Gets a value whether command line interface/mode is available for the license.
        /// </summary>
        public bool IsCliEnabled
            {
            get { return cliEnabled; }
            private set { cliEnabled = value; }
            }

        /// <summary>
        /// Gets a value whether the license allows for Scripting
        /// </summary>
        public bool CanScript
            {
            get { return hasScripting; }
            private set { hasScripting = value; }
            }

        /// <summary>
        /// Gets a value whether there are premium commands for the license.
        /// </summary>
        public bool HasPremiumCommands
            {
            get { return hasPremiumCommands; }
            private set { hasPremiumCommands = value; }
            }

        /// <summary>
        /// Gets a value whether the license allows for recording.
        /// </summary>
        public bool CanRecord
            {
            get { return canRecord; }
            private set { canRecord = value; }
            }

        /// <summary>
        /// Gets a value whether the license allows for encryption.
        /// </summary>
        public bool CanEncrypt
            {
            get { return canEncrypt; }
            private set { canEncrypt = value; }
            }

        /// <summary>
        /// Gets a value whether homepage can be set for the license.
        /// </summary>
        public bool CanSetHomepage
            {
            get { return canSetHomepage; }
            private set { canSetHomepage = value; }
            }

        #endregion

        /// <summary>
        /// Sets the license to be Trial.
        /// </summary>
        public void SetTrial()
            {
            // Forces Unregistered mode and recomputes the trial from the registry; the feature
            // flags and the saved interface type are left unchanged.
            LicenseMode = LicenseModes.Unregistered;
            SetTrialStatus(LicenseStatus.Ok);
            }

        /// <summary>
        /// Overrides System.Object.ToString() method.
        /// </summary>
        /// <returns>A formatted string describing valdaNia license status.</returns>
        public override string ToString()
            {
            return GenerateLicenseStatus();
            }

        /// <summary>
        /// Gets the licensed product name.
        /// </summary>
        public string GetLicensedProduct()
            {
            // The text comes from GetEnumDescription applied to the current LicenseModes value.
            return LicenseMode.GetEnumDescription();
            }

        #endregion

        #region  Private implementation

        /// <summary>
        /// After an activation, puts the licence file now in force into effect and stores what the
        /// other parts of the program read from it (the licence path and the interface type).
        /// </summary>
        internal void SaveLicenseForGuard()
            {
            InitializeConstraints(LicenseFilePath);
            UpdateInterfaceType();
            }

        /// <summary>
        /// Accepts an existing file, or an empty string to clear the license. The new path only
        /// takes effect when SaveLicenseForGuard re-runs InitializeConstraints. A null path fails
        /// File.Exists and then throws on path.Length.
        /// </summary>
        internal bool TrySetLicenseFile(string path)
            {
            if (File.Exists(path) || (path.Length == 0)) // allow for removal of the license
                {
                LicenseFilePath = path;
                return true;
                }
            return false;
            }

        /// <summary>
        /// Returns the stored path only if the file exists and passes the full LoadLicense check,
        /// otherwise an empty string. As a side effect, the call reloads or clears
        /// configNamesAndValues.
        /// </summary>
        internal string GetLicenseFilePath()
            {
            string configPath = LicenseFilePath;
            if (File.Exists(configPath))
                {
                // verify that it points to a valid license
                if (LoadLicense(configPath))
                    {
                    return configPath;
                    }
                }
            return string.Empty; // 'clear' license selection
            }

        /// <summary>
        /// Translates elapsed trial days into TrialDue and LicenseDate. Example: GetTrialDue
        /// returns 5, so TrialDue becomes 24 and LicenseDate becomes the start date plus 30 days.
        /// </summary>
        void SetTrialStatus(LicenseStatus stat)
            {
            int due;
            try
                {
                // GetTrialDue returns -1 when the registry keys are missing, and 40 when the
                // stored check date lies in the future.
                var due1 = GetTrialDue();
                due = due1;
                }
            catch
                {
                var due1 = -1;
                due = due1;
                }
            if (due >= 0)
                {
                // A 30-day trial counted from 0, so the 29 - due form yields 0 on the last day. A
                // result of 40 gives -11, which marks the trial as expired.
                TrialDue = 29 - due;
                LicenseDate = TrialCounter + TimeSpan.FromDays(30);
                }
            else
                {
                // Here due is negative (-1 when the keys are missing or reading threw), so
                // LicenseDate ends up in the past.
                TrialDue = due;
                LicenseDate = DateTime.Now + TimeSpan.FromDays(due);
                }

            // A negative TrialDue always overrides the requested status with Expired.
            status = TrialDue < 0 ? LicenseStatus.Expired : stat;
            }

        /// <summary>
        /// Checks signature.dat, found next to the loaded valdaNia.WinUI.Common assembly, against a
        /// SHA1 hash of that assembly file using the embedded RSA public key. A missing assembly,
        /// missing file, mismatch or any exception yields false.
        /// </summary>
        bool ValidateDigitalSignature()
            {
            // Find returns null when no loaded assembly has that simple name, and that case is
            // handled just below.
            Assembly assembly =
                new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies()).Find(
                    obj => obj.GetName().Name.Equals("valdaNia.WinUI.Common"));

            if (assembly == null)
                {
                System.Diagnostics.Trace.WriteLine("ValidateDigitalSignature: failed to locate valdaNia.WinUI.Common assembly!");
                return false;
                }

            try
                {
                Trace.WriteLine("ValidateDigitalSignature: Verifying valdaNia.WinUI.Common assembly" );

                // Only the modulus and exponent are imported, so this key can verify signatures
                // but not create them.
                var key = new RSACryptoServiceProvider();
                var pk = "<RSAKeyValue><Modulus>uJNT2BpjsWZR2c2U/ImG3nA2qEx5DBpVz/l0EbJF33DNwNkUUuEwDBHgvg3/J8Ew1vaToFPfi3vo8hNFspO/s97pKb800uiIuaIgNEplmU5Ddf78GqUtkAf66I84eE0AdlkK6Jq83Twx6GmxZ9hSFvCTOsh4bAGNziBxs9750r0=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

                key.FromXmlString(pk);

                byte[] asmBytes = File.ReadAllBytes(assembly.Location);
                SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();
                // The hash covers every byte of the assembly file on disk, so any change to the
                // file fails verification.
                byte[] dataHash = sha.ComputeHash(asmBytes);

                // signature.dat must sit in the same directory as the assembly.
                string sigFile = Path.Combine(Path.GetDirectoryName(assembly.Location), "signature.dat");

                Trace.WriteLine("ValidateDigitalSignature: Verifying the contents of " + sigFile + "\r\nComputed hash with SHA1: ");

                if (!File.Exists(sigFile))
                    {
                    Trace.WriteLine("ValidateDigitalSignature: signature file is not there! Failing validation...");
                    return false;
                    }

                byte[] dataToverify = File.ReadAllBytes(sigFile);
                // RSACryptoServiceProvider.VerifyHash checks a PKCS#1 v1.5 signature over the SHA1
                // hash, identified by its OID.
                if (!key.VerifyHash(dataHash, SignatureHashOids.signatureHashOid, dataToverify))
                    {
                    Trace.WriteLine("ValidateDigitalSignature: Invalid or absent digital signature! ");
                    return false;
                    }
                }
            catch (Exception ex)
                {
                // Any failure in reading, key import or hashing is logged and treated as an
                // invalid signature.
                Trace.WriteLine("ValidateDigitalSignature: error checking digital signature: \r\n" + ex.ToString()
                                + "\r\n Failing validation...");
                return false;
                }

            Trace.WriteLine("ValidateDigitalSignature: OK");
            return true;
            }

        /// <summary>
        /// Splits both strings on the marker and pairs them by index. Names are lower-cased and
        /// trimmed, blank names are skipped, and the first occurrence of a duplicate wins; values
        /// are stored untrimmed. Example: names "A\nb\n\nA" with values "1\n2\n3\n4" gives {a:1,
        /// b:2} and returns 2. If values has fewer parts than names, indexing it throws.
        /// </summary>
        private int FillNamesAndValues(string names, string values, char marker)
            {
            configNamesAndValues.Clear();
            List<string> lstNames = names.Split(marker).ToList();
            List<string> lstValues = values.Split(marker).ToList();
            string name = string.Empty;
            string value = string.Empty;

            for (int i = 0; i < lstNames.Count; i++)
                {
                // ToLower uses the current culture.
                name = lstNames[i].ToLower();
                // sanity check
                if (string.IsNullOrEmpty(name))
                    continue;

                // we have name(s) let's make sure it isn't in fact an empty string
                name = name.Trim();

                if (string.IsNullOrEmpty(name))
                    continue;

                // Values keep any surrounding whitespace, such as a trailing carriage return left
                // by splitting on newline.
                value = lstValues[i];

                // we now have a pair of non empty strings
                if (!configNamesAndValues.TryGetValue(name, out string _))
                    {
                    configNamesAndValues.Add(name, value);
                    }
                }

            return configNamesAndValues.Count;
            }

        /// <summary>
        /// The order of checks is: empty path, then the assembly signature, then reading the
        /// attributes, then requiring at least one pair. A signature failure returns LicenseInvalid
        /// before the license file is read.
        /// </summary>
        private LICENSE_STATUS LoadConfig(string configPath)
            {
            configNamesAndValues.Clear();
            if (configPath.Length == 0)// valdaNia is running in unregistered/default mode
                {
                return LICENSE_STATUS.LicenseFileDoesNotExist;
                }

            // verify digital signature
            if (!ValidateDigitalSignature())
                return LICENSE_STATUS.LicenseInvalid;


            // load information from the file into dictionary object
            string names = string.Empty;
            string values = string.Empty;

            // Fills names and values through ref parameters; the newline marker passed below is
            // how they are split into pairs.
            IpswitchLicensing.IpswitchLicenseAPI.GetAttributeNamesAndValues("GUID", configPath, ref names, ref values);
            // sanity check
            if (FillNamesAndValues(names, values, '\n') == 0)
                {
                return LICENSE_STATUS.LicenseInvalid;
                }

            return LICENSE_STATUS.Success;
            }

        /// <summary>
        /// A missing file skips LoadConfig, so the logged status stays NotInitialized; any other
        /// failure logs the status LoadConfig returned.
        /// </summary>
        private bool LoadLicense(string path)
            {
            bool ret = false;
            LICENSE_STATUS ls = LICENSE_STATUS.NotInitialized;
            if (File.Exists(path))
                {
                ls = LoadConfig(path);
                ret = ls == LICENSE_STATUS.Success;
                }

            if (!ret)
                {
                Logger.WriteLog("LoadLicense: failed: ", path, ls.ToString());
                }
            return ret;
            }

        /// <summary>
        /// Defaults to now and Unregistered. When both the mode entry and the evaluation entry
        /// exist, an evaluation value of "true" (in any case) parses the mode text as a
        /// LicenseModes name, ignoring case; any other value yields Evaluation.
        /// </summary>
        private LicenseRecord GetLicenseStatus()
            {
            // user interface defaults settings
            LicenseRecord licdata = new LicenseRecord(DateTime.Now, LicenseModes.Unregistered);

            string licence, expire, evaluation;

            if (configNamesAndValues.TryGetValue("Perpetual", out licence)
                && configNamesAndValues.TryGetValue("IsEvaluation", out evaluation))
                {
                if (evaluation.ToLowerInvariant() == "true")
                    {
                    try
                        {
                        // Enum.Parse also accepts numeric text; unparsable text falls back to the
                        // zero value of LicenseModes.
                        LicenseModes mode = (LicenseModes)Enum.Parse(typeof(LicenseModes), licence, true);
                        licdata.Mode = mode;
                        }
                    catch (Exception)
                        {
                        licdata.Mode = default(LicenseModes);
                        }
                    }
                else
                    {
                    licdata.Mode = LicenseModes.Evaluation;
                    }
                }

            if (configNamesAndValues.TryGetValue("Expiration", out expire))
                {
                try
                    {
                    // Parsed in month/day/year order under en-US. A missing entry keeps the
                    // default, and an unparsable one resets it to now.
                    licdata.Date = DateTime.Parse(expire, CultureInfo.CreateSpecificCulture("en-US"));
                    }
                catch (Exception)
                    {
                    licdata.Date = DateTime.Now;
                    }
                }
            return licdata;
            }

        /// <summary>
        /// Resets mode and status, then applies the first matching source in this order: beta,
        /// freeware, iDrone, license file, and finally the trial path. The feature flags are not
        /// reset here, so flags granted by an earlier call stay on.
        /// </summary>
        private void InitializeConstraints(string path)
            {
            LicenseMode = LicenseModes.Unregistered;
            status = LicenseStatus.Ok;

            if (IsBeta)
                {
                // Limit beta to 30 days from release date
                remain = TimeSpan.FromDays(30) - (NetTime() - AssemblyHelper.CompileDate);
                // Days truncates, so 0.5 days remaining gives 0 and counts as Expired. NetTime
                // falls back to local time when the network query fails.
                status = remain.Days > 0 ? LicenseStatus.Ok : LicenseStatus.Expired;
                SetStateChecks(LicenseModes.Beta);
                return;
                }

            if (IsFreeware)
                {
                status = LicenseStatus.Ok;
                SetStateChecks(LicenseModes.Freeware);
                return;
                }

            if (IsIdrone)
                {
                status = LicenseStatus.Ok;
                SetStateChecks(LicenseModes.iDrone);
                return;
                }

            // LoadLicense fills configNamesAndValues, which GetLicenseStatus reads next.
            if (!string.IsNullOrEmpty(path) && LoadLicense(path))
                {
                // Set on every successful load, which makes GenerateLicenseStatus print the
                // product details.
                IsIpsactive = true;
                var licenseData = GetLicenseStatus();
                LicenseMode = licenseData.Mode;
                LicenseDate = licenseData.Date;

                if (LicenseMode == LicenseModes.Evaluation)
                    {
                    // Whole days until expiry, truncated. Example: an expiry 3 days after today at
                    // midnight gives 3, and an expiry of yesterday gives -1, which makes the
                    // status Expired.
                    TrialDue = (LicenseDate - DateTime.Today).Days;
                    status = TrialDue < 0 ? LicenseStatus.Expired : LicenseStatus.Ok;
                    }
                SetStateChecks(LicenseMode);
                }

            // Reached when nothing assigned a non-zero mode, including when GetLicenseStatus fell
            // back to default after a parse failure; the beta, freeware and iDrone branches have
            // already returned.
            if (LicenseMode == default(LicenseModes))
                {
                SetTrialStatus(status);
                SetStateChecks(LicenseModes.Unregistered);
                }
            }

        /// <summary>
        /// Saves an empty string unless the status is Ok and the mode is not a trial. In that case
        /// scripting gives "SCR" and premium commands alone give "PRO". Example: Professional gives
        /// "PRO", Enterprise gives "SCR", and Personal gives an empty string.
        /// </summary>
        private void UpdateInterfaceType()
            {
            Settings.Default.InterfaceType = string.Empty;
            if (status == LicenseStatus.Ok && !IsTrial)
                {
                if (CanScript)
                    {
                    Settings.Default.InterfaceType = "SCR";
                    }
                else if (HasPremiumCommands)
                    {
                    Settings.Default.InterfaceType = "PRO";
                    }
                }

            // Saved on every call, even when the value is unchanged.
            Settings.Default.Save();
            }

        /// <summary>
        /// Only ever sets flags to true; a mode not listed here grants nothing. Unregistered and
        /// Evaluation get every feature except setting the homepage.
        /// </summary>
        private void SetStateChecks(LicenseModes mode)
            {
            switch (mode)
                {
                case LicenseModes.Freeware:
                    {
                    isFreeware = true;
                    canRecord = true;
                    break;
                    }
                case LicenseModes.Personal:
                    {
                    canRecord = true;
                    break;
                    }
                case LicenseModes.Professional:
                    {
                    hasImbrowser = true;
                    canSetHomepage = true;
                    cliEnabled = true;
                    hasPremiumCommands = true;
                    canRecord = true;
                    break;
                    }
                case LicenseModes.Enterprise:
                case LicenseModes.Beta:
                    {
                    hasImbrowser = true;
                    canSetHomepage = true;
                    cliEnabled = true;
                    hasScripting = true;
                    hasPremiumCommands = true;
                    canRecord = true;
                    canEncrypt = true;
                    break;
                    }
                case LicenseModes.Unregistered:
                case LicenseModes.Evaluation:
                    {
                    hasImbrowser = true;
                    cliEnabled = true;
                    hasScripting = true;
                    hasPremiumCommands = true;
                    canRecord = true;
                    canEncrypt = true;
                    break;
                    }
                case LicenseModes.Player:
                case LicenseModes.iDrone:
                    {
                    hasImbrowser = true;
                    canSetHomepage = true;
                    cliEnabled = true;
                    hasScripting = true;
                    hasPremiumCommands = true;
                    break;
                    }
                }
            }

        /// <summary>
        /// The first matching branch wins: license-file details, iDrone, freeware, trial, then
        /// beta.
        /// </summary>
        private string GenerateLicenseStatus()
            {
            string stats = string.Format("License type: {0}", LicenseMode.GetEnumDescription());
            if (IsIpsactive)
                {
                string ipsactivePrefix = "IpsActive license";
                // Indexes the dictionary directly, so a license without "Product" or "Application"
                // entries throws KeyNotFoundException.
                stats += Environment.NewLine + string.Format("Product: {0}", configNamesAndValues["Product"]);
                // The expiry text is left out only when the product value equals the fixed prefix
                // exactly.
                stats += configNamesAndValues["Product"] == ipsactivePrefix
                             ? string.Empty
                             : string.Format("(license holder subscription expires: {0})",
                                             LicenseDate.ToString("MM/dd/yyyy"));
                stats += Environment.NewLine
                         + string.Format("Used for {0}.", configNamesAndValues["Application"]);
                }
            else if (IsIdrone)
                {
                // A fixed licensee line used for iDrone builds.
                stats += Environment.NewLine + string.Format("This software is licensed by Calnelix University");
                }
            else if (IsFreeware)
                {
                stats += Environment.NewLine + string.Format("This software is Freeware!");
                }
            else if (IsTrial)
                {
                // An expired trial shows the purchase prompt; otherwise it shows TrialDue as the
                // number of days left.
                stats += Environment.NewLine + string.Format("{0} ", status == LicenseStatus.Expired ? "This trial has expired!\r\nPlease acquire license." : string.Format("\r\n{0} days left.", TrialDue));
                }
            else if (IsBeta)
                {
                // Reports the fixed 30-day grace period alongside the remain value computed in
                // InitializeConstraints.
                stats += Environment.NewLine + string.Format("Grace period of {0} days\r\n{1} days left", 30, remain.Days);
                }
            return stats;
            }

        /// <summary>
        /// Sends one SNTP client request over UDP port 123 with a one-second receive timeout. Any
        /// failure, including DNS lookup, an IPv6 first address on this IPv4 socket, or a timeout,
        /// returns local DateTime.Now instead.
        /// </summary>
        private static DateTime NetTime()
            {
            try
                {
                var ntpData = new byte[48];
                ntpData[0] = 0x1B; //LeapIndicator = 0 (no warning), VersionNum = 3 (IPv4 only), Mode = 3 (Client Mode)
                var addresses = Dns.GetHostEntry("time.nist.gov").AddressList;
                var endPoint = new IPEndPoint(addresses[0], 123);

                var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp)
                    {
                    ReceiveTimeout = 1000
                    };
                socket.Connect(endPoint);
                socket.Send(ntpData);
                socket.Receive(ntpData);
                socket.Close();

                // Bytes 40 to 47 hold the server's transmit timestamp in big-endian order: whole
                // seconds since 1900, then a 32-bit fraction.
                ulong intPart = (ulong)ntpData[40] << 24 | (ulong)ntpData[41] << 16 | (ulong)ntpData[42] << 8 | ntpData[43];
                ulong fractPart = (ulong)ntpData[44] << 24 | (ulong)ntpData[45] << 16 | (ulong)ntpData[46] << 8 | ntpData[47];

                // The fraction is scaled to milliseconds; for example, a fraction of 0x80000000
                // adds 500 ms.
                var milliseconds = (intPart * 1000) + ((fractPart * 1000) / 0x100000000L);
                // The network result is UTC with an unspecified Kind, while the fallback is local
                // time.
                return (new DateTime(1900, 1, 1)).AddMilliseconds((long)milliseconds);
                }
            catch (Exception)
                {
                return DateTime.Now;
                }
            }

        /// <summary>
        /// Reads the trial start from a value under HKLM and a last-check date under HKCU in the
        /// 32-bit registry view, creating the HKCU key if needed. It returns -1 when either key is
        /// unavailable or the HKLM value is empty, 40 when the HKCU date is in the future, and
        /// otherwise the whole days elapsed since the start. Exceptions from the HKLM open escape
        /// the try block and are caught by the callers.
        /// </summary>
        private int GetTrialDue()
            {
            string d;

            var macroengine =
                RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(Encoding.UTF8.GetString(System.Convert.FromBase64String("U09GVFdBUkVcdU1hY3JvbWVkaWE=")));
            RegistryKey create = null;
            int ret = -1;
            string startdate;

            try
                {
                create = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32).CreateSubKey(Encoding.UTF8.GetString(System.Convert.FromBase64String("U09GVFdBUkVcdU1hY3JvbWVkaWE=")));
                if (macroengine != null && create != null)
                    {
                    startdate = macroengine.GetValue(Encoding.UTF8.GetString(System.Convert.FromBase64String("U3RhcnREYXRl"))) as string;
                    d = create.GetValue(Encoding.UTF8.GetString(System.Convert.FromBase64String("U3RhcnREYXRl"))) as string;

                    if (!string.IsNullOrEmpty(startdate))
                        {
                        // TrialCounter is assigned before the branch, so both non-negative results
                        // leave it set.
                        TrialCounter = FromB40(startdate);
                        // An empty HKCU value decodes to the current UTC time, so the first run
                        // takes this branch.
                        if (FromB40(d) <= DateTime.UtcNow)
                            {
                            // Example: a start 10 days ago gives 10, which SetTrialStatus turns
                            // into 19 days left. The HKCU value is then rewritten with today's
                            // date.
                            ret = (DateTime.UtcNow - TrialCounter).Days;
                            d = B40();
                            create.SetValue(Encoding.UTF8.GetString(System.Convert.FromBase64String("U3RhcnREYXRl")), d);
                            }
                        else
                            {
                            // A future last-check date returns 40, which SetTrialStatus turns into
                            // TrialDue -11, an expired trial.
                            ret = 40;
                            }
                        }
                    }
                }
            finally
                {
                // Both keys are disposed even when reading or writing throws.
                if (create != null)
                    {
                    create.Dispose();
                    }
                if (macroengine != null)
                    {
                    macroengine.Dispose();
                    }
                }
            return ret;
            }

        /// <summary>
        /// Reverses B40: it decodes the base-40 text, removes the XOR mask, then unpacks day = t
        /// mod 32, month = (t/32) mod 13 and year = (t/32/13) mod 3000. Example: t = 932 gives day
        /// 4, month 3 and year 2. Empty input yields the current UTC time, and an impossible date
        /// yields DateTime.MinValue.
        /// </summary>
        private DateTime FromB40(string val)
            {
            int d;
            int m;
            int y;

            if (string.IsNullOrEmpty(val))
                return DateTime.UtcNow;

            long k = long.Parse(Encoding.UTF8.GetString(System.Convert.FromBase64String("MjM5MzIyOTcy")));

            long t = BaseConverter.FromBase(val, 40L) ^ k;

            d = (int)t % 32;
            t /= 32;

            m = (int)t % 13;
            t /= 13;

            y = (int)t % 3000;

            DateTime ret;
            try
                {
                ret = new DateTime(y, m, d);
                }
            catch (Exception)
                {
                return DateTime.MinValue;
                }
            return ret;
            }

        /// <summary>
        /// Packs today's UTC date as ((d*3000 + year)*13 + month)*32 + day, applies the XOR mask
        /// and writes it in base 40. FromB40 takes the year modulo 3000, which drops the d*3000
        /// term when decoding.
        /// </summary>
        private string B40()
            {
            DateTime now = DateTime.UtcNow;
            long k = long.Parse(Encoding.UTF8.GetString(System.Convert.FromBase64String("MjM5MzIyOTcy")));

            int d = int.Parse(Encoding.UTF8.GetString(System.Convert.FromBase64String("MjYxNjMwOQ==")));

            string ret = BaseConverter.ToBase(k ^ (((d * 3000 + now.Year) * 13 + now.Month) * 32 + now.Day), 40L);
            return ret;
            }

        #endregion

        #region Validating step #1

        /// <summary>
        /// enum LICENSE_STATUS provides the licensing verification status codes.
        /// </summary>
        public enum LICENSE_STATUS
            {
            /// <summary>
            /// The licensing system has been verified - okay.
            /// </summary>
            Success = 0x00000000,
            /// <summary>
            /// The licensing system not initialized.
            /// </summary>
            NotInitialized = 0x00000001,
            /// <summary>
            /// The license file specified does not exist.
            /// </summary>
            LicenseFileDoesNotExist = 0x00000002,
            /// <summary>
            /// The license file is corrupted
            /// </summary>
            LicenseInvalid = 0x00000003
            };

        /// <summary>
        /// The SHA1 OID is looked up once through CryptoConfig, for ValidateDigitalSignature to
        /// pass to VerifyHash.
        /// </summary>
        private static class SignatureHashOids
            {
            public static string signatureHashOid = CryptoConfig.MapNameToOID("SHA1");
            }

        /// <summary>
        /// The mode and expiry date that GetLicenseStatus derives from the license attributes.
        /// </summary>
        private struct LicenseRecord
            {
            public DateTime Date;
            public LicenseModes Mode;

            public LicenseRecord(DateTime date, LicenseModes mode)
                {
                Date = date;
                Mode = mode;
                }
            }

        #endregion
        }
    }

using valdaNia.Core;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public sealed class LicenseManager
{
    private bool isUpgrade;
    private bool needsUpdate;
    private string licenseKey;
    private DateTime? firstRunDate;
    private int usageCount;
    private DateTime licenseDate;
    private string serialNumber;
    private int productCode;
    private LicenseStatus status;
    private LicenseType licenseType;
    private int daysRemaining;
    private bool updateChecked;

    public string LicenseKey()
    {
        if (this.licenseKey == null)
        {
            return Settings.Default.LicenseKey;
        }
        return this.licenseKey;
    }

    public void StoreLicenseKey(string mValue)
    {
        licenseKey = mValue != licenseKey ? mValue : null;
    }

    public string ReadSavedLicenseKey()
    {
        return Settings.Default.LicenseKey;
    }

    public void SaveLicenseKey(string mValue)
    {
        Settings.Default.LicenseKey = mValue;
        Settings.Default.Save();
    }

    public DateTime LicenseDate()
    {
        return this.licenseDate;
    }

    private void SetLicenseDate(DateTime mValue)
    {
        licenseDate = mValue;
    }

    public string SerialNumber()
    {
        return this.serialNumber;
    }

    private void SetSerialNumber(string mValue)
    {
        serialNumber = mValue;
    }

    public int ProductCode()
    {
        return this.productCode;
    }

    private void SetProductCode(int mValue)
    {
        productCode = mValue;
    }

    public LicenseStatus Status()
    {
        return this.status;
    }

    private void SetStatus(LicenseStatus mValue)
    {
        status = mValue;
    }

    public LicenseType LicenseType()
    {
        return this.licenseType;
    }

    private void SetLicenseType(LicenseType mValue)
    {
        licenseType = mValue;
    }

    public int DaysRemaining()
    {
        return this.daysRemaining;
    }

    private void SetDaysRemaining(int mValue)
    {
        daysRemaining = mValue;
    }

    public bool IsBlocked()
    {
        if (Status() == LicenseStatus.Personal)
        {
            return false;
        }
        if (Status() != LicenseStatus.Business)
        {
            return true;
        }
        return false;
    }

    public bool IsLicensed()
    {
        if (Status() != LicenseStatus.Admin && Status() != LicenseStatus.Business && Status() != LicenseStatus.Personal && Status() != LicenseStatus.Expiring)
        {
            return IsEvaluation();
        }
        return true;
    }

    public bool IsRegistered()
    {
        if (Status() != LicenseStatus.Admin && Status() != LicenseStatus.Expiring)
        {
            return IsEvaluation();
        }
        return true;
    }

    public bool CanUseProduct()
    {
        return true;
    }

    public bool IsEvaluation()
    {
        if (Status() != LicenseStatus.Expiring || LicenseType() != global::LicenseType.GracePeriodOver)
        {
            if (Status() != LicenseStatus.Trial)
            {
                return LicenseType() == global::LicenseType.VersionNotCovered;
            }
            return true;
        }
        return true;
    }

    public bool IsUpgradeAllowed()
    {
        if (HasLicenseDate() && (LicenseDate() - DateTime.Today <= TimeSpan.FromDays(180.0)) && (Status() != LicenseStatus.Expiring))
        {
            return true;
        }
        return false;
    }

    public bool HasPaidLicense()
    {
        return Status() != LicenseStatus.Invalid;
    }

    public bool ShouldShowReminder()
    {
        bool expiringWithProblem = Status() == LicenseStatus.Expiring && LicenseType() != global::LicenseType.None;
        bool isTrial = Status() == LicenseStatus.Trial;
        bool versionNotCovered = LicenseType() == global::LicenseType.VersionNotCovered;
        bool usedOften = IncrementUsage() > 3;
        bool checkedWithTimeLeft = IsUpdateChecked() && !(DaysRemaining() < 29);
        bool exemptSerial = SettingsSplitter.GetSecondPart() == StringTable.act(-1313120828) && (IsUpdateChecked() && !(DaysRemaining() < 23));
        if (isTrial || expiringWithProblem || versionNotCovered)
        {
            if (usedOften && !checkedWithTimeLeft)
            {
                return !exemptSerial;
            }
        }
        return false;
    }

    public DateTime FirstRunDate()
    {
        if (!firstRunDate.HasValue)
        {
            try
            {
                if (GetDaysSinceFirstRun() < 0)
                {
                    firstRunDate = new DateTime?(default(DateTime));
                }
            }
            catch (Exception)
            {
                firstRunDate = new DateTime?(default(DateTime));
            }
        }
        return firstRunDate.Value;
    }

    public void SetFirstRunDate(DateTime mValue)
    {
        firstRunDate = new DateTime?(mValue);
    }

    public int IncrementUsage()
    {
        if (usageCount == 0)
        {
            int num = GetInstallStamp();
            RegistryKey key = null;
            try
            {
                key = Registry.CurrentUser.CreateSubKey(StringTable.act(-1313120804));
            }
            catch (Exception)
            {
                key = null;
            }
            if (key != null)
            {
                try
                {
                    string str = (string)key.GetValue(StringTable.act(-1313120859));
                    if (!string.IsNullOrEmpty(str))
                    {
                        usageCount = int.Parse(str) - num;
                    }
                    usageCount++;
                    if (usageCount <= 10 && Status() != LicenseStatus.Invalid)
                    {
                        key.SetValue(StringTable.act(-1313120859), (usageCount + num).ToString());
                    }
                    key.Close();
                    key = null;
                }
                catch (Exception)
                {
                    usageCount++;
                }
            }
            else
            {
                usageCount++;
            }
        }
        return usageCount;
    }

    public bool IsUpdateChecked()
    {
        return this.updateChecked;
    }

    public void SetUpdateChecked(bool mValue)
    {
        updateChecked = mValue;
    }

    public bool NeedsPurchase()
    {
        return (Status() != LicenseStatus.Business && Status() != LicenseStatus.Invalid && Status() != LicenseStatus.Trial) && (LicenseType() != global::LicenseType.Corrupted);
    }

    public bool HasLicenseDate()
    {
        return LicenseDate() - DateTime.MinValue > TimeSpan.FromDays(1.0);
    }

    private int GetInstallStamp()
    {
        RegistryKey key = null;
        int num = 0;
        try
        {
            key = Registry.LocalMachine.OpenSubKey(StringTable.act(-1313120804));
        }
        catch (Exception)
        {
        }
        if (key != null)
        {
            try
            {
                string str = (string)key.GetValue(StringTable.act(-1313120837));
                if (!string.IsNullOrEmpty(str))
                {
                    num = int.Parse(str);
                }
                key.Close();
                key = null;
            }
            catch (Exception)
            {
            }
        }
        return num;
    }

    private int GetDaysSinceFirstRun()
    {
        int num = -1;
        RegistryKey key = null;
        RegistryKey key2 = null;
        try
        {
            key = Registry.LocalMachine.OpenSubKey(StringTable.act(-1313120804));
            key2 = Registry.CurrentUser.CreateSubKey(StringTable.act(-1313120804));
        }
        catch (Exception)
        {
            key = null;
        }
        if (key != null && key2 != null)
        {
            try
            {
                string str = (string)key.GetValue(StringTable.act(-1313120837));
                string str2 = (string)key2.GetValue(StringTable.act(-1313120837));
                if (!string.IsNullOrEmpty(str))
                {
                    DateTime mValue = this.DecodeDate(str);
                    this.SetFirstRunDate(mValue);
                    DateTime time2 = this.DecodeDate(str2);
                    if (time2 <= DateTime.UtcNow)
                    {
                        num = (DateTime.UtcNow - mValue).Days;
                        str2 = (int.Parse(StringTable.act(-1313120847)) ^ (DateTime.UtcNow.Day + 40 * (DateTime.UtcNow.Month + DateTime.UtcNow.Year * 40))).ToString();
                        key2.SetValue(StringTable.act(-1313120837), str2);
                    }
                    else
                    {
                        num = 40;
                    }
                }
                key2.Close();
                key.Close();
                key2 = null;
                key = null;
            }
            catch (Exception)
            {
                num = -1;
            }
        }
        return num;
    }

    private DateTime DecodeDate(string mValue)
    {
        if (string.IsNullOrEmpty(mValue))
        {
            return DateTime.UtcNow;
        }
        int num = int.Parse(mValue);
        int num2 = num ^ int.Parse(StringTable.act(-1313120847));
        int day = num2 % 40;
        num2 /= 40;
        int month = num2 % 40;
        int year = num2 / 40;
        return new DateTime(year, month, day);
    }

    private void ApplyTrialPeriod(LicenseType mChangerProblems)
    {
        int num;
        try
        {
            num = this.GetDaysSinceFirstRun();
        }
        catch (Exception)
        {
            num = -1;
        }
        if (num >= 0)
        {
            this.SetDaysRemaining(0x1d - num);
            if (this.DaysRemaining() < 0)
            {
                this.SetLicenseType(global::LicenseType.GracePeriodOver);
                return;
            }
            this.SetLicenseType(mChangerProblems);
        }
        else
        {
            this.StoreLicenseKey(StringTable.act(-1313120896));
            Settings.Default.LicenseKey = StringTable.act(-1313120896);
            Settings.Default.Save();
            this.SetStatus(LicenseStatus.Invalid);
            this.SetLicenseType(global::LicenseType.None);
        }
    }

    private bool DecodeLicense(string mLic)
    {
        int autoSize = 0x10;
        int num2 = 2 * autoSize;
        byte[] bufferBytes = LicenseCodec.djz(mLic);
        if (bufferBytes == null)
        {
            return false;
        }
        byte[] iV = new byte[num2];
        byte[] bytes = Encoding.ASCII.GetBytes(StringTable.act(-1313120877));
        Array.ConstrainedCopy(bytes, 0, iV, 0, bytes.Length);
        string str2 = string.Empty;
        try
        {
            byte[] bIV = new byte[autoSize];
            SymmetricAlgorithm crypto = Rijndael.Create();
            crypto.Padding = PaddingMode.Zeros;
            crypto.Key = iV;
            crypto.IV = bIV;
            MemoryStream stream = new MemoryStream();
            CryptoStream stream2 = new CryptoStream(stream, crypto.CreateDecryptor(), CryptoStreamMode.Write);
            stream2.Write(bufferBytes, 0, bufferBytes.Length);
            stream2.Close();
            str2 = Encoding.ASCII.GetString(stream.ToArray());
        }
        catch (Exception)
        {
            return false;
        }
        if (Strings.Len(str2) < 13)
        {
            return false;
        }
        string expression1 = Strings.Mid(str2, 2, 1);
        if (Operators.CompareString(expression1, StringTable.act(-1313120921), false) == 0)
        {
            this.SetStatus(LicenseStatus.Admin);
        }
        else if (Operators.CompareString(expression1, StringTable.act(-1313120897), false) == 0)
        {
            this.SetStatus(LicenseStatus.Internal);
        }
        else if (Operators.CompareString(expression1, StringTable.act(-1313120905), false) == 0)
        {
            this.SetStatus(LicenseStatus.OEM);
        }
        else if (Operators.CompareString(expression1, StringTable.act(-1313120945), false) == 0)
        {
            this.SetStatus(LicenseStatus.Personal);
        }
        else if (Operators.CompareString(expression1, StringTable.act(-1313120953), false) == 0)
        {
            this.SetStatus(LicenseStatus.Business);
        }
        else
        {
            this.SetStatus(LicenseStatus.Trial);
        }
        this.SetProductCode((int)LicenseCodec.dka(Strings.Mid(str2, 10, 3)));
        double num = Convert.ToDouble(LicenseCodec.dka(Strings.Mid(str2, 4, 6)) + 1060000000L);
        if (Operators.CompareString(Strings.Mid(str2, 13, 1), StringTable.act(-1313120929), false) != 0)
        {
            num += 31622400.0;
        }
        DateTime time = new DateTime(0x7b2, 1, 1);
        DateTime time2 = time.AddSeconds(num);
        this.SetLicenseDate(time2);
        DateTime time3 = File.GetLastWriteTime(AssemblyInfoProvider.GetLocation());
        string str3 = Strings.Mid(str2, 3, 1);
        if (Operators.CompareString(str3, StringTable.act(-1313120937), false) == 0)
        {
            if (time3.Subtract(time2).TotalDays > 7.0)
            {
                this.SetLicenseType(global::LicenseType.VersionNotCovered);
            }
        }
        else if (Operators.CompareString(str3, StringTable.act(-1313120929), false) == 0)
        {
            this.SetStatus(LicenseStatus.Expiring);
            this.SetDaysRemaining((time2 - DateTime.Today).Days);
            if (DateTime.Today > time2)
            {
                this.SetLicenseType(global::LicenseType.GracePeriodOver);
            }
        }
        else
        {
            this.SetLicenseType(global::LicenseType.Corrupted);
            return false;
        }
        return true;
    }

    public void MarkUnlicensed()
    {
        this.SetStatus(LicenseStatus.Open);
        this.SetLicenseType(global::LicenseType.None);
    }

    public void RefreshLicense()
    {
        this.ApplyLicenseKey(this.LicenseKey());
        this.ClearInterfaceType();
    }

    public void ApplyLicenseKey(string mLic)
    {
        if ((this.Status() == LicenseStatus.Open) && (this.LicenseType() == global::LicenseType.None))
        {
            return;
        }
        this.SetStatus(LicenseStatus.Trial);
        this.SetLicenseType(global::LicenseType.None);
        if (!string.IsNullOrEmpty(mLic))
        {
            mLic = mLic.Replace(StringTable.act(-1313120977), string.Empty);
            if (mLic.ToUpperInvariant().Contains(StringTable.act(-1313120896)))
            {
                this.SetStatus(LicenseStatus.Invalid);
                this.SetLicenseType(global::LicenseType.None);
                return;
            }
            if ((mLic.Length == 30) && mLic.EndsWith(StringTable.act(-1313120985)))
            {
                string keyBody = mLic.Substring(3, 26);
                if (!this.DecodeLicense(keyBody))
                {
                    this.SetLicenseType(global::LicenseType.Corrupted);
                    return;
                }
            }
            else
            {
                this.SetLicenseType(global::LicenseType.Corrupted);
            }
        }
        if (this.Status() == LicenseStatus.Trial)
        {
            this.ApplyTrialPeriod(this.LicenseType());
        }
    }

    public void ClearInterfaceType()
    {
        if ((this.Status() != LicenseStatus.Admin) && (this.Status() != LicenseStatus.Personal) && ((this.Status() != LicenseStatus.Business) || (this.LicenseType() != global::LicenseType.None)))
        {
            Settings.Default.InterfaceType = string.Empty;
        }
        else
        {
            Settings.Default.InterfaceType = StringTable.act(-1313120961);
        }
        Settings.Default.Save();
    }

    public string BuildServerRequest()
    {
        string str = EnvironmentCheck.axu();
        if (!string.IsNullOrEmpty(this.LicenseKey()))
        {
            return LicenseServer.dlf(str, this.LicenseKey(), this.LicenseDate(), this.FirstRunDate(), SettingsSplitter.GetFirstPart(), SettingsSplitter.GetSecondPart());
        }
        return string.Empty;
    }

    public void CheckForUpdates(BrowserKind source)
    {
        this.isUpgrade = Settings.Default.IsUpgrade;
        if (!this.IsUpdateChecked())
        {
            using (BackgroundWorker worker = new BackgroundWorker())
            {
                worker.DoWork += new DoWorkEventHandler(CheckForUpdatesWork);
                worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler((sender, w) =>
                    {
                        if (!w.Cancelled)
                        {
                            if (this.needsUpdate != Settings.Default.NeedsUpdate)
                            {
                                Settings.Default.NeedsUpdate = this.needsUpdate;
                                Settings.Default.Save();
                            }
                        }
                    });
                worker.RunWorkerAsync(source);
            }
        }
    }

    private void CheckForUpdatesWork(object sender, DoWorkEventArgs e)
    {
        string str = EnvironmentCheck.axu();
        BrowserKind source = (BrowserKind)e.Argument;
        string str2 = string.Empty;
        DateTime lastCheck = this.FirstRunDate();
        switch (source)
        {
            case BrowserKind.valdaNiaBrowser:
            case BrowserKind.valdaNiaComponent:
                str2 = StringTable.act(-1313120971);
                break;

            case BrowserKind.IEPluginOld:
            case BrowserKind.IEPluginNew:
            case BrowserKind.valdaNiaSidebar:
                str2 = StringTable.act(-1313121014);
                break;

            default:
                str2 = string.Empty;
                break;
        }
        RegistryKey key = null;
        try
        {
            key = Registry.CurrentUser.CreateSubKey(StringTable.act(-1313120804));
        }
        catch (Exception)
        {
            key = null;
        }
        if (key != null)
        {
            try
            {
                string str3 = (string)key.GetValue(StringTable.act(-1313121021));
                if (!string.IsNullOrEmpty(str3))
                {
                    lastCheck = this.DecodeDate(str3);
                }
                if ((DateTime.UtcNow - lastCheck).Days >= 7 || this.isUpgrade)
                {
                    string response = LicenseServer.dlg(str, this.LicenseKey(), this.LicenseDate(), this.FirstRunDate(), SettingsSplitter.GetFirstPart(), SettingsSplitter.GetSecondPart(), str2);
                    if (response == DescriptionHelper.GetEnumDescription(LicenseServer.ServerResponse.InvalidKey))
                    {
                        this.SaveLicenseKey(string.Empty);
                        this.ClearInterfaceType();
                    }
                    this.needsUpdate = response == DescriptionHelper.GetEnumDescription(LicenseServer.ServerResponse.Update);
                    str3 = (int.Parse(StringTable.act(-1313120847)) ^ (DateTime.UtcNow.Day + 40 * (DateTime.UtcNow.Month + DateTime.UtcNow.Year * 40))).ToString();
                    key.SetValue(StringTable.act(-1313121021), str3);
                }
            }
            catch (Exception)
            {
            }
            key.Close();
            key = null;
        }
    }
}

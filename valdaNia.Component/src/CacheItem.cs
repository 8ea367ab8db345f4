/*
 * Tracks a keyed macro item with a mode flag, held in expired, and created and accessed UTC times.
 * A non-persistent item enters the mode at construction through Activate and leaves it through
 * Release, and both run under syncRoot. A persistent item is never flagged and cannot be released.
 * GetLifetime and ToString report the gap between the two timestamps.
 */
using System;

public sealed class CacheItem
{
    private string key;
    private bool persistent;
    private bool expired;
    private Nullable<DateTime> createdUtc;
    private Nullable<DateTime> accessedUtc;
    private object syncRoot = new object();
    /// <summary>
    /// A persistent item takes its created time from the host's ank() and its accessed time from
    /// now, so its lifetime is fixed at construction.
    /// </summary>
    public CacheItem(string key, bool persistent) { SetKey(key); SetPersistent(persistent); if ((persistent)) { SetCreatedUtc(MacroHost.GetInstance().GetAutomationHost().ank()); SetAccessedUtc(new Nullable<DateTime>(DateTime.UtcNow)); SetExpired(false); } else { Activate(); } }
    public string GetKey() { return key; }
    public void SetKey(string value) { key = value; }
    public bool IsPersistent() { return persistent; }
    public void SetPersistent(bool value) { persistent = value; }
    public bool IsExpired() { return expired; }
    private void SetExpired(bool value) { expired = value; }
    protected internal Nullable<DateTime> GetCreatedUtc() { return createdUtc; }
    private void SetCreatedUtc(Nullable<DateTime> value) { createdUtc = value; }
    protected internal Nullable<DateTime> GetAccessedUtc() { return accessedUtc; }
    private void SetAccessedUtc(Nullable<DateTime> value) { accessedUtc = value; }
    /// <summary>
    /// For created 10:00:00.0 and accessed 10:00:02.5 this gives 2.5 seconds, which ToString shows
    /// as 2.50. If either time is missing the result is zero.
    /// </summary>
    public TimeSpan GetLifetime() { return ((((GetCreatedUtc().HasValue && GetAccessedUtc().HasValue)) ? (GetAccessedUtc().Value - GetCreatedUtc().Value) : TimeSpan.Zero)); }
    public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "Macro \"{0}\" ({1:f2} seconds)", new object[] { GetKey(), GetLifetime().TotalSeconds }); }
    /// <summary>
    /// A second Activate without a Release in between throws SaveAsException with code -1610.
    /// </summary>
    protected void Activate() { lock ((syncRoot)) { if ((IsExpired())) throw new SaveAsException(MacroHost.GetInstance().GetAutomationHost().ang(), string.Format("error_already_in_mode", GetKey()), -1610); SetCreatedUtc(new Nullable<DateTime>(DateTime.UtcNow)); SetExpired(true); } }
    public void Release() { lock ((syncRoot)) { if ((IsPersistent())) throw new InvalidOperationException(); if ((!(IsExpired()))) throw new SaveAsException(MacroHost.GetInstance().GetAutomationHost().ang(), string.Format(Messages.releaseErrorMessage, GetKey()), -1620); SetAccessedUtc(new Nullable<DateTime>(DateTime.UtcNow)); SetExpired(false); } }
    private static class Messages
    {
        public static string releaseErrorMessage = "error_not_in_mode";
    }
}

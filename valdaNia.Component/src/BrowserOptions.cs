/// <summary>
/// Browser option flags with an optional text value.
/// </summary>
public sealed class BrowserOptions
{
    private string text;
    /// <summary>
    /// Bit set read and written only through GetFlags and SetFlags; each option pair tests or
    /// changes one fixed mask.
    /// </summary>
    private int flags;

    /// <summary>
    /// Initializes a new instance as a copy of another instance.
    /// </summary>
    public BrowserOptions(BrowserOptions other)
    {
        // Copies the text field directly, so it is not trimmed again; a null other throws.
        SetFlags(other.GetFlags());
        text = other.text;
    }

    public int GetFlags()
    {
        return flags;
    }

    private void SetFlags(int value)
    {
        flags = value;
    }

    public string GetText()
    {
        return text;
    }

    /// <summary>
    /// Sets the trimmed text; empty text is stored as null.
    /// </summary>
    public void SetText(string value)
    {
        // Null and whitespace-only input both end as null; "  a b " is stored as "a b".
        string trimmed = value != null ? value.Trim() : string.Empty;
        text = trimmed.Length > 0 ? trimmed : null;
    }

    public bool GetOption112()
    {
        // 112 spans three bits (16, 32, 64), so this is true only when all three are set.
        return HasFlag(112);
    }

    public void SetOption112(bool value)
    {
        SetFlag(value, 112);
    }

    public bool GetOption384()
    {
        return HasFlag(384);
    }

    public void SetOption384(bool value)
    {
        SetFlag(value, 384);
    }

    public bool GetOption4096()
    {
        return HasFlag(4096);
    }

    public void SetOption4096(bool value)
    {
        SetFlag(value, 4096);
    }

    public bool GetOption8192()
    {
        return HasFlag(8192);
    }

    public void SetOption8192(bool value)
    {
        SetFlag(value, 8192);
    }

    public bool GetOption16384()
    {
        return HasFlag(16384);
    }

    public void SetOption16384(bool value)
    {
        SetFlag(value, 16384);
    }

    public bool GetOption1073741824()
    {
        return HasFlag(1073741824);
    }

    public void SetOption1073741824(bool value)
    {
        SetFlag(value, 1073741824);
    }

    public bool GetOptionMinValue()
    {
        // int.MinValue is the sign bit alone, so this option is set exactly when flags is
        // negative.
        return HasFlag(int.MinValue);
    }

    public void SetOptionMinValue(bool value)
    {
        SetFlag(value, int.MinValue);
    }

    private bool HasFlag(int mask)
    {
        // Every bit of mask must be set: with mask 384 (128+256), flags holding only 128 gives
        // false.
        return (GetFlags() & mask) == mask;
    }

    private void SetFlag(bool value, int mask)
    {
        if (value)
        {
            SetFlags(GetFlags() | mask);
            return;
        }
        // The complement clears every bit of mask and leaves the other bits unchanged.
        SetFlags(GetFlags() & ~mask);
    }
}

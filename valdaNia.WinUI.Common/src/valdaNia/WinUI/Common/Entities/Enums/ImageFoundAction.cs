namespace valdaNia.WinUI.Common.Entities.Enums
{
    /// <summary>
    /// What the command built by the Image Recognition Wizard does once the image is found.
    /// </summary>
    public enum ImageFoundAction
    {
        DoNothing = 0,
        SendMouseClick,
        SendMouseClickAndText,
        SendMouseOver
    }
}

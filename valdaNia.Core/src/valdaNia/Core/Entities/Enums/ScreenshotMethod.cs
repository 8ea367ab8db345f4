namespace valdaNia.Core.Entities.Enums
{
    /// <summary>
    /// SET !X_V7_SCREENSHOT_METHOD DEFAULT|GDI|JAVA.
    /// </summary>
    public enum ScreenshotMethod
    {
        Default,
        Gdi,
        Java
    }
}

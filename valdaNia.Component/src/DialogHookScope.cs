/*
 * Brackets a dialog while recording: when the hook is Active, construction calls blr on the data
 * exporter and disposal calls blq.
 */
using System;

internal sealed class DialogHookScope : IDisposable
{
    private bool isActive;

    public DialogHookScope()
    {
        // Captured once. Disposal calls blq only if this held at construction and recording is
        // still on with the hook still Active.
        this.isActive = MacroHost.GetInstance().IsRecording() && MacroHost.GetInstance().GetDataExporter().bkd() == HookState.Active;
        if (!this.isActive)
            return;
        DataExporter exporter = MacroHost.GetInstance().GetDataExporter();
        exporter.blr(MacroHost.GetInstance().GetBrowser(), MacroHost.GetInstance().GetBrowserHandle(), exporter.bkd());
    }

    protected void Dispose(bool disposing)
    {
        if (disposing)
        {
            DataExporter exporter = MacroHost.GetInstance().GetDataExporter();
            if (this.isActive && MacroHost.GetInstance().IsRecording() && exporter.bkd() == HookState.Active)
                exporter.blq(MacroHost.GetInstance().GetBrowser(), MacroHost.GetInstance().GetBrowserHandle(), exporter.bkd(), exporter.bkn());
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize((object)this);
    }
}

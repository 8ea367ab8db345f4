// Example host of the in-browser sidebar (valdaNia.Sidebar.Content.Logic). It does the browser's
// part and no more: the browser (the stand-in WebBrowserClass) shows a page in its tab, creates the
// explorer bar (SidebarWindow) in its frame's bar pane and sites it with itself, as the browser
// sites a bar; the bar then starts its CoreInitializer. The user plays TAB commands with the
// bar's Play, and finally the browser closes the bar (takes the site away).
// Usage: mono SidebarInBrowser.exe [tabs]
// The browser's tabbed browsing is off unless "tabs" is given; with it on, the bar reaches the
// frame's tab row, which only a real browser window has (see the README).
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using SHDocVw;
using valdaNia.Core.ComInterop.Interfaces;
using valdaNia.Core.Entities;
using valdaNia.Sidebar.Content.Logic;

internal static class Program
{
    [STAThread]
    private static int Main(string[] args)
    {
        // The browser's Internet Options switch for tabbed browsing, which the bar reads.
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Internet Explorer\\TabbedBrowsing"))
        {
            key.SetValue("Enabled", args.Contains("tabs") ? 1 : 0, RegistryValueKind.DWord);
        }

        var browser = new WebBrowserClass();
        browser.Navigate(new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sidebar.html")).AbsoluteUri);
        Console.WriteLine("Browser tab: {0} ({1})", browser.LocationName, browser.LocationURL);

        var frame = new Form { Text = "Browser frame", Width = 900, Height = 600 };
        var bar = new SidebarWindow { Dock = DockStyle.Left, Width = 220 };
        frame.Controls.Add(bar);
        try
        {
            ((IObjectWithSite)bar).SetSite(new BrowserSite(browser));
        }
        catch (Exception ex)
        {
            Console.WriteLine("The bar could not attach the browser: {0}", ex.Message);
            return 1;
        }
        CoreInitializer core = bar.CoreInitializer;
        Console.WriteLine("Bar sited; its core runs on the engine ({0}).", core.MacroManager.GetType().FullName);

        Console.WriteLine("Attached browser: {0}", core.MacroManager.WebBrowser == null ? "none" : core.MacroManager.WebBrowser.LocationURL);
        frame.Show();

        // 500 ms after it starts, the core looks for the active tab's window among the frame's
        // windows, to reattach through the global interface table; only a real browser has them.
        DateTime until = DateTime.UtcNow.AddMilliseconds(700);
        while (DateTime.UtcNow < until)
        {
            try
            {
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                Console.WriteLine("The core's look for the active tab's window stopped: {0}: {1}", ex.GetType().Name, ex.Message);
            }
            Thread.Sleep(20);
        }

        SidebarControl sidebar = bar.Controls.OfType<SidebarControl>().Single();
        foreach (string line in new[] { "TAB T=1", "TAB T=2", "TAB OPEN", "TAB CLOSE", "TAB CLOSEALLOTHERS" })
        {
            int result = sidebar.PlayMacro(Macro.FromString(line), 1);
            Console.WriteLine("{0,-18} -> {1} {2}", line, result, result == 1 ? string.Empty : core.MacroManager.Player.ErrorText);
        }
        Console.WriteLine("Status text in the browser: \"{0}\"", browser.StatusText);

        // The browser closes the bar: the site is taken away and the core lets go.
        ((IObjectWithSite)bar).SetSite(null);
        frame.Close();
        Console.WriteLine("Bar closed.");
        return 0;
    }
}

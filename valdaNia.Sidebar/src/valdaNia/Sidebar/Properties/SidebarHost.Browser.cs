using SHDocVw;

public sealed partial class SidebarHost
{
	/// <summary>
	/// Moves the browser events this host follows from the browser it leaves to the one it takes:
	/// new windows, navigations and the browser quitting. Either side may be null.
	/// </summary>
	private void RewireBrowserEvents(WebBrowserClass oldBrowser, WebBrowserClass newBrowser)
	{
		if (oldBrowser != null)
		{
			oldBrowser.NewWindow3 -= OnNewWindow3;
			oldBrowser.BeforeNavigate2 -= OnBeforeNavigate2;
			oldBrowser.NavigateComplete2 -= OnNavigateComplete2;
			oldBrowser.OnQuit -= OnBrowserQuit;
		}
		if (newBrowser != null)
		{
			newBrowser.NewWindow3 += OnNewWindow3;
			newBrowser.BeforeNavigate2 += OnBeforeNavigate2;
			newBrowser.NavigateComplete2 += OnNavigateComplete2;
			newBrowser.OnQuit += OnBrowserQuit;
		}
	}
}

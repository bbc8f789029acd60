/*
 * Dialog that announces an available update. It embeds a web view of the version history inside an
 * expander. Skip stores this version in the options as the one to skip and saves them. Visit
 * Website opens the download page for the current edition.
 */
namespace Client.Windows
{
    using System;
    using Client.Controls;
    using Client.Helpers;
    using Daldevel.RemoteDesktopManager;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using Gtk;
    using UI = Gtk.Builder.ObjectAttribute;

	public class UpdateAvailableWindow : BaseModalDialog
	{
		[UI]
		private readonly Expander historyExpander = null;

		private Version version = null;
		private WebView webView = null;

		public UpdateAvailableWindow(Version version, string versionHistoryUrl) : this(version, versionHistoryUrl, BuilderHelper.CreateBuilder()) { }

		private UpdateAvailableWindow(Version version, string versionHistoryUrl, Builder builder)
			: base(builder.GetRawOwnedObject("UpdateAvailableWindow"))
		{
			builder.Autoconnect(this);
			this.Translate();
			this.version = version;
		    
		    // The native web view is created first, and its handle plus its view widget are
		    // wrapped into the managed WebView.
		    var webKitPtr = WebView.NewWebView();
		    this.webView = new WebView(webKitPtr, WebView.webview_get_view(webKitPtr));
            this.webView.Open(versionHistoryUrl);
			// A fixed requested height of 400 gives the history panel a usable size when the
			// expander is opened.
			this.webView.HeightRequest = 400;
            
			this.historyExpander.Add(this.webView);
			// ShowAll is needed because a widget added after construction is hidden until it is
			// shown.
			this.historyExpander.ShowAll();
		}

		private void OnSkip(object sender, EventArgs args)
		{
			// The version is stored as its ToString form, for example "2.1.0", and the options are
			// saved right away.
			OptionManager.Options.CheckForUpdateVersionToSkip = this.version.ToString();
			OptionManager.SaveOptions(false);

			this.Hide();
		}

		private void OnVisitWebsite(object sender, EventArgs args)
		{
			// Free editions get the free download page, and all other editions get the regular
			// one.
			string webSiteUrl = RegistrationManager.IsFreeEdition ? ApplicationManager.Descriptor.WebSiteDownloadFree : ApplicationManager.Descriptor.WebSiteDownload;
			TrackingManager.OpenUrl(webSiteUrl);
			this.Hide();
		}
	}
}

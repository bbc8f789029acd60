using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of a web entry, and the base of the types whose settings are web-like.
    /// </summary>
    [Serializable]
    public class WebConnection
    {
        public string Domain { get; set; }

        public EquivalentUrlItem[] EquivalentUrlItems { get; set; }

        public bool ForceHttps { get; set; }

        public string Password { get; set; }

        public string UserName { get; set; }

        public WebBrowserAuthenticationMode AuthenticationMode { get; set; }

        /// <summary>
        /// The wait, in seconds, before the sign-in form is filled, when
        /// <see cref="EnableAutoFillDelay"/> is set.
        /// </summary>
        public int AutoFillDelay { get; set; }

        public bool AutoFillLogin { get; set; }

        /// <summary>
        /// The page reloads every <see cref="AutomaticRefreshTime"/> seconds.
        /// </summary>
        public bool AutomaticRefresh { get; set; }

        public int AutomaticRefreshTime { get; set; }

        public bool AutoSubmit { get; set; }

        public BrowserExtensionLinkerCompareType BrowserExtensionLinkerCompareType { get; set; }

        /// <summary>
        /// The script run on the page for a custom sign-in.
        /// </summary>
        public string CustomJavaScript { get; set; }

        /// <summary>
        /// The page reloads once after this many seconds; 0: never.
        /// </summary>
        public int DelayedRefreshTime { get; set; }

        public bool EnableAutoFillDelay { get; set; }

        /// <summary>
        /// The browser extension may fill the site's sign-in form from this entry.
        /// </summary>
        public bool EnableWebBrowserExtension { get; set; }

        /// <summary>
        /// <see cref="EquivalentUrlItems"/> as a list; empty when there are none.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public System.Collections.Generic.List<EquivalentUrlItem> EquivalentUrlItemsList => new System.Collections.Generic.List<EquivalentUrlItem>(this.EquivalentUrlItems ?? new EquivalentUrlItem[0]);

        public bool OnlySendPasswordInPasswordField { get; set; }

        /// <summary>
        /// The IDs of the HTML controls of the sign-in form.
        /// </summary>
        public string PasswordControlID { get; set; }

        public bool PrivateSession { get; set; }

        /// <summary>
        /// The expression the browser extension matches addresses with, for the regular
        /// expression compare types.
        /// </summary>
        public string RegularExpression { get; set; }

        public bool ShowFavicon { get; set; }

        public bool ShowToolbar { get; set; }

        public bool ShowUrl { get; set; }

        public bool SkipCredentialConfirmationWhenUsingBasicAuth { get; set; }

        public string SubmitControlID { get; set; }

        public WebTabPageMode TabPageMode { get; set; }

        public bool UrlEncodeBasicAuthentication { get; set; }

        public string UserNameControlID { get; set; }
    }
}

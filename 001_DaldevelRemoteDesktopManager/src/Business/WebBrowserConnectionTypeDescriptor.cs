/*
 * Describes the web browser connection type: the features it supports, the browsers offered as sub
 * types, the icon for each, and where installs of Chrome, Firefox and Safari are looked for. Most
 * host, credential and URL accessors read or write the entry's URL and its Web fields directly.
 * GetHostPort and GetHostWithPort parse WebBrowserUrlMain as an absolute URI. SetHost is the one
 * place that rebuilds the URL from a bare host, and SetHostPort goes through it, so both share its
 * HTTP, HTTPS and host variable rules. The constructor sets the support flags and images, then
 * registers the installation paths last.
 */
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using RemoteDesktopManager.AddOn;
using System;
using System.Collections.Generic;
using System.Data.Sql;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class WebBrowserConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        /// <summary>
        /// Passed as the file name of the matching entry in RegisterInstallationPaths.
        /// </summary>
        public const string FIREFOX_APPLICATION_FILE_NAME = "firefox.app";
        public const string GOOGLE_CHROME_APPLICATION_FILE_NAME = "chrome.app";
        public const string SAFARI_APPLICATION_FILE_NAME = "safari.app";

        /// <summary>
        /// Display names shared by the installation path entries and the SupportedApplications
        /// list.
        /// </summary>
        public const string FIREFOX_APPLICATION_NAME = "Firefox";
        public const string GOOGLE_CHROME_APPLICATION_NAME = "Google Chrome";
        public const string SAFARI_APPLICATION_NAME = "Apple Safari";

        /// <summary>
        /// Adds one entry each for Chrome, Firefox and Safari, all starting from the same Program
        /// Files folder; only the constructor calls this, so the list is filled once per
        /// descriptor.
        /// </summary>
        private void RegisterInstallationPaths()
        {
            String currentPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            InstallationPathInfoList.Add(new InstallationPathInfo(string.Empty, GOOGLE_CHROME_APPLICATION_NAME, ConnectionType.WebBrowser,
                "GoogleChromeInstallationPath", currentPath, GOOGLE_CHROME_APPLICATION_FILE_NAME,
                "Google Chrome (chrome.exe) " + MsgResources.InstallationPath, "Web", "http://www.google.com/chrome", SvgNames.GoogleChrome, false, false, false, "GoogleChrome"));
            InstallationPathInfoList.Add(new InstallationPathInfo(string.Empty, FIREFOX_APPLICATION_NAME, ConnectionType.WebBrowser,
                "FirefoxInstallationPath", currentPath, FIREFOX_APPLICATION_FILE_NAME,
                "Mozilla Firefox (firefox.exe) " + MsgResources.InstallationPath, "Web", "http://www.mozilla.com/en-US/firefox/firefox.html", SvgNames.Firefox, false, true, false, FIREFOX_APPLICATION_NAME));
            InstallationPathInfoList.Add(new InstallationPathInfo(string.Empty, SAFARI_APPLICATION_NAME, ConnectionType.WebBrowser,
                "SafariInstallationPath", currentPath, SAFARI_APPLICATION_FILE_NAME,
                "Safari (safari.exe) " + MsgResources.InstallationPath, "Web", "http://www.apple.com/safari/download/", SvgNames.Safari, false, false, false, "safari"));
        }

        public WebBrowserConnectionTypeDescriptor() :
            base(BusinessResources.ConnectionType_WebBrowser, ConnectionType.WebBrowser, SvgNames.Web)
        {
            SupportEmbedded = true;
            SupportExternal = true;
            SupportPreConnect = true;
            SupportBatchEdit = true;
            SupportCredentialRepository = true;
            SupportCredentials = true;
            SupportConnectionOverrides = true;
            SupportNetworkScan = true;
            SupportSessionRecording = true;
            this.ConnectionSubCategory = ConnectionRemoteConnectionCategory.Web;

            // The default image pair sits beside one pair per browser; the fields are readonly, so
            // they can only be set here in the constructor.
            smallImageDefault = Daldevel.RemoteDesktopManager.Managers.ImageResources.SessionWebBrowserSmall;
            largeImageDefault = Daldevel.RemoteDesktopManager.Managers.ImageResources.SessionWebBrowserLarge;

            smallImageFirefoxMozNET = Daldevel.RemoteDesktopManager.Managers.ImageResources.SessionFirefoxSmall;
            largeImageFirefoxMozNET = Daldevel.RemoteDesktopManager.Managers.ImageResources.SessionFirefoxLarge;

            smallImageIE = Daldevel.RemoteDesktopManager.Managers.ImageResources.SessionIESmall;
            largeImageIE = Daldevel.RemoteDesktopManager.Managers.ImageResources.SessionIELarge;

            smallImageSafari = Daldevel.RemoteDesktopManager.Managers.ImageResources.SessionSafariSmall;
            largeImageSafari = Daldevel.RemoteDesktopManager.Managers.ImageResources.SessionSafariLarge;

            smallImageChrome = Daldevel.RemoteDesktopManager.Managers.ImageResources.SessionGoogleChromeSmall;
            largeImageChrome = Daldevel.RemoteDesktopManager.Managers.ImageResources.SessionGoogleChromeLarge;

            smallImageChrome = Daldevel.RemoteDesktopManager.Managers.ImageResources.SessionGoogleChromeSmall;
            largeImageChrome = Daldevel.RemoteDesktopManager.Managers.ImageResources.SessionGoogleChromeLarge;

            smallImageEdge = Daldevel.RemoteDesktopManager.Managers.ImageResources.SessionEdgeSmall;
            largeImageEdge = Daldevel.RemoteDesktopManager.Managers.ImageResources.SessionEdgeLarge;

            smallImageOpera = Daldevel.RemoteDesktopManager.Managers.ImageResources.SessionOperaSmall;
            largeImageOpera = Daldevel.RemoteDesktopManager.Managers.ImageResources.SessionOperaLarge;

            SupportBuiltIn = true;
            // Display names of the browsers that can be chosen; Internet Explorer, Microsoft Edge
            // and Opera are written as literals because no constants exist for them.
            SupportedApplications = new string[] { SAFARI_APPLICATION_NAME, GOOGLE_CHROME_APPLICATION_NAME, "Internet Explorer", FIREFOX_APPLICATION_NAME, "Microsoft Edge", "Opera" };
            // Host repository support follows HostTypeManager.IsRepositorySupported as read when
            // the descriptor is constructed.
            SupportHostRepository = Managers.HostTypeManager.IsRepositorySupported;

            // Registered last, after every flag and image above has been set.
            RegisterInstallationPaths();
        }

        /// <summary>
        /// A new array holding only Safari is built on each access, so a caller changing it does
        /// not affect others.
        /// </summary>
        public static WebBrowserApplication[] ExcludedExternalTypes => new WebBrowserApplication[] { WebBrowserApplication.Safari };

        private readonly Image smallImageDefault;
        private readonly Image largeImageDefault;

        private readonly Image smallImageFirefoxMozNET;
        private readonly Image largeImageFirefoxMozNET;

        private readonly Image smallImageIE;
        private readonly Image largeImageIE;

        private readonly Image smallImageSafari;
        private readonly Image largeImageSafari;

        private readonly Image smallImageChrome;
        private readonly Image largeImageChrome;

        private readonly Image smallImageEdge;
        private readonly Image largeImageEdge;

        private readonly Image smallImageOpera;
        private readonly Image largeImageOpera;


        /// <summary>
        /// Sub type values are the enum names, in the order built-in, Firefox, Chrome, IE, Safari,
        /// Opera, Edge; GetSvgName compares against these same strings.
        /// </summary>
        public override string[] ConnectionSubTypeValues => new string[] { WebBrowserApplication.BuiltInBrowser.ToString(), WebBrowserApplication.Firefox.ToString(), WebBrowserApplication.GoogleChrome.ToString(), WebBrowserApplication.IE.ToString(), WebBrowserApplication.Safari.ToString(), WebBrowserApplication.Opera.ToString(), WebBrowserApplication.Edge.ToString() };

        public override string DefaultOS => "None";

        public override string[] Keywords => new string[] { "CHROME", "FIREFOX", "IE", "INTERNET EXPLORER", "GOOGLE", "SAFARI", "GECKO", "MOZNET", "EDGE", "OPERA" };

        /// <summary>
        /// Writes the Host and URL nodes, a blank line, an optional Credential block and then the
        /// custom nodes, in that order.
        /// </summary>
        public override string ExportToXml(Connection connection, bool allowPassword)
        {
            StringBuilder builder = new StringBuilder();

            ExportXmlManager.AddXmlNode(builder, "Host", ConnectionTypeService.GetHost(connection), true);
            ExportXmlManager.AddXmlNode(builder, "URL", connection.WebBrowserUrl, true);
            builder.AppendLine();

            if (SupportCredentials)
            {
                String username = ConnectionTypeService.GetHostUserName(connection, false);
                String domain = ConnectionTypeService.GetHostDomain(connection, false);
                String password = ConnectionTypeService.GetHostPassword(connection, false);

                // The Credential element is written only when at least one of user name, domain
                // and password has text; with all three empty no element appears.
                if (!String.IsNullOrEmpty(username) || !String.IsNullOrEmpty(domain) || !String.IsNullOrEmpty(password))
                {
                    builder.AppendLine("<Credential>");
                    ExportXmlManager.AddXmlNode(builder, "UserName", ConnectionTypeService.GetHostUserName(connection, false), true);
                    ExportXmlManager.AddXmlNode(builder, "Domain", ConnectionTypeService.GetHostDomain(connection, false), true);

                    // When revealing is disabled globally or not allowed for this connection, the
                    // Password node is left out but the element still closes.
                    if (!SecurityManager.RevealPasswordDisabled && SecurityManager.AllowRevealPassword(connection, false))
                        ExportXmlManager.AddXmlNode(builder, "Password", ConnectionTypeService.GetHostPassword(connection, false), true);
                    builder.AppendLine("</Credential>");
                }
            }

            this.ExportToXmlCustom(connection, builder);

            return builder.ToString();
        }

        public override string[] GetCsvColumns(Connection connection)
        {
            // The first six names line up with the six values from GetCsvValues; custom columns
            // are appended after them.
            List<string> result = new List<string>(new string[] { "Host", "URL", "Port", "CredentialUserName", "CredentialDomain", "CredentialPassword" });

            this.GetCsvColumnsCustom(connection, result);

            return result.ToArray();
        }

        public override string[] GetCsvValues(Connection connection, bool allowPassword)
        {
            String host = ConnectionTypeService.GetHost(connection);
            String url = connection.WebBrowserUrl;
            // The port uses invariant culture and is left empty when HostPort is zero or negative,
            // e.g. 8080 gives "8080" and 0 gives "".
            String port = connection.HostPort > 0 ? connection.HostPort.ToString(CultureInfo.InvariantCulture) : String.Empty;

            String credentialUserName = string.Empty;
            String credentialDomain = string.Empty;
            String credentialPassword = string.Empty;

            if (SupportCredentials)
            {
                credentialUserName = ConnectionTypeService.GetHostUserName(connection, false);
                credentialDomain = ConnectionTypeService.GetHostDomain(connection, false);

                // Without reveal permission the password value stays an empty string rather than
                // being dropped, so the value count does not change.
                if (!SecurityManager.RevealPasswordDisabled && SecurityManager.AllowRevealPassword(connection, false))
                    credentialPassword = ConnectionTypeService.GetHostPassword(connection, false);
            }

            List<string> result = new List<string>(new string[] { host, url, port, credentialUserName, credentialDomain, credentialPassword });

            return result.ToArray();
        }

        public override int GetDefaultPort(Connection connection)
        {
            if (connection == null)
            {
                return 80;
            }

            if (connection.WebBrowserUrlMain.ToUpperInvariant().StartsWith("HTTPS://"))
            {
                return 443;
            }
            else
            {
                return 80;
            }
        }

        public override string GetHost(Connection connection)
        {
            return ConnectionBusinessHelper.GetWebBrowserHost(connection);
        }

        public override string GetHostDomain(Connection connection)
        {
            return connection.Web.Domain;
        }

        public override string GetHostFull(Connection connection)
        {
            return connection.WebBrowserUrlMain;
        }

        public override string GetHostPassword(Connection connection, bool resolving = true)
        {
            return connection.Web.Password;
        }

        public override int GetHostPort(Connection connection)
        {
            Uri result = null;

            Uri.TryCreate(connection.WebBrowserUrlMain, UriKind.Absolute, out result);

            return result?.Port ?? 80;
        }

        public override string GetHostUserName(Connection connection)
        {
            return connection.Web.UserName;
        }

        public override string GetHostWithPort(Connection connection)
        {
            Uri uri = null;

            Uri.TryCreate(connection.WebBrowserUrlMain, UriKind.Absolute, out uri);

            // An unparsable or relative URL yields null, not an empty string.
            if (uri == null)
            { return null; }

            if (uri.Port == 80)
            {
                return uri.Host;
            }
            else
            {
                return string.Format("{0}:{1}", uri.Host, uri.Port);
            }
        }

        public override string GetParameter(Connection connection)
        {
            return connection.WebBrowserUrlMain;
        }

        public override string GetSvgName(string connectionSubType)
        {
            // Sub types are matched by exact, case-sensitive comparison with the enum names.
            if (connectionSubType == WebBrowserApplication.BuiltInBrowser.ToString())
            {
                return SvgNames.Web;
            }
            else if (connectionSubType == WebBrowserApplication.Firefox.ToString())
            {
                return SvgNames.Firefox;
            }
            else if (connectionSubType == WebBrowserApplication.IE.ToString())
            {
                return SvgNames.IE;
            }
            else if (connectionSubType == WebBrowserApplication.GoogleChrome.ToString())
            {
                return SvgNames.GoogleChrome;
            }
            else if (connectionSubType == WebBrowserApplication.Safari.ToString())
            {
                return SvgNames.Safari;
            }
            else if (connectionSubType == WebBrowserApplication.Opera.ToString())
            {
                return SvgNames.Opera;
            }
            else if (connectionSubType == WebBrowserApplication.Edge.ToString())
            {
                return SvgNames.Edge;
            }

            // Anything unmatched, including null, falls back to the descriptor's own icon.
            return this.SvgName;
        }

        public override string GetUrl(Connection connection)
        {
            return connection.WebBrowserUrlMain;
        }

        public override bool IsOfType(ConnectionType connectionType, string connectionSubType)
        {
            // The sub type is not consulted, so every sub type of WebBrowser matches.
            return this.ConnectionType == connectionType;
        }

        /// <summary>
        /// Turns a host into the entry's URL. A value starting with http is stored as given, a URL
        /// holding host variables gets them filled in, and otherwise a scheme is put in front of
        /// the host.
        /// </summary>
        public override void SetHost(Connection connection, string host)
        {
            // A null or empty host leaves the URL unchanged.
            if (string.IsNullOrEmpty(host))
            {
                return;
            }

            if (host.ToUpper().StartsWith("HTTP"))
            {
                //Make sure to keep HTTPS if Force HTTPS is checked
                if (host.ToUpper().StartsWith("HTTP://"))
                {
                    if (connection.Web.ForceHttps)
                    {
                        host = Regex.Replace(host, "http://", "https://", RegexOptions.IgnoreCase);
                    }
                }
                connection.WebBrowserUrl = host;
                return;
            }

            // The port is read before any branch so that a host such as "srv:443" can select HTTPS
            // below.
            int port = BusinessManager.HelperService.ExtractPort(host);

            // A URL still holding host variables keeps its shape: the variables are replaced in
            // place, and the port and ForceHttps checks are skipped.
            if (connection.WebBrowserUrl != null && (connection.WebBrowserUrl.Contains(VariableManager.HostVariable) ||
                                                     connection.WebBrowserUrl.Contains(VariableManager.HostParentVariable) ||
                                                     connection.WebBrowserUrl.Contains(VariableManager.HostWithoutDomainVariable)))
            {
                connection.WebBrowserUrl = connection.WebBrowserUrl.Replace(VariableManager.HostVariable, host);
                // The parent-host variable gets the same full host as the host variable; only the
                // without-domain variable goes through GetHostWithoutDomain.
                connection.WebBrowserUrl = connection.WebBrowserUrl.Replace(VariableManager.HostParentVariable, host);
                connection.WebBrowserUrl = connection.WebBrowserUrl.Replace(VariableManager.HostWithoutDomainVariable, VariableManager.GetHostWithoutDomain(host));
            }
            else if (port == 443 || connection.Web.ForceHttps)
            {
                // Port 443 or ForceHttps gives an https URL, with the host passed through TrimPort
                // first.
                connection.WebBrowserUrl = "https://" + BusinessManager.HelperService.TrimPort(host);
            }
            else
            {
                connection.WebBrowserUrl = "http://" + host;
            }
        }

        public override void SetHostDomain(Connection connection, string domain)
        {
            connection.Web.Domain = domain;
        }

        public override void SetHostFull(Connection connection, string host)
        {
            connection.WebBrowserUrl = host;
        }

        /// <summary>
        /// Always reports success.
        /// </summary>
        public override bool SetHostPassword(Connection connection, string password)
        {
            connection.Web.Password = password;

            return true;
        }

        public override void SetHostPort(Connection connection, int port)
        {
            // The $DYNAMIC_PORT$ token in the current URL is replaced by the port, and the result
            // goes back through SetHost, which applies its ForceHttps rule again; a URL without
            // the token is handed to SetHost as it is.
            this.SetHost(connection, connection.WebBrowserUrl.Replace("$DYNAMIC_PORT$", port.ToString()));
        }

        public override void SetHostUserName(Connection connection, string userName)
        {
            connection.Web.UserName = userName;
        }
    }
}

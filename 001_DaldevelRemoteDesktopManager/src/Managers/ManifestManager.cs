/*
 * Reads resources embedded in the loaded assemblies, by manifest name, as streams, text or images,
 * and wraps CSS text in a style element for HTML output. GetManifestResource is the single lookup
 * the other readers use. A name that is not found gives null, and the readers pass that null back.
 * The constants hold the manifest names of the bundled HTML, CSS, script and PowerShell resources.
 */
using System;
using System.Text;
using System.IO;
using WinImage = Daldevel.Drawing.Image;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ManifestManager
    {
        public static WinImage GetImage(string manifestName)
        {
            Stream stream = GetManifestResource(manifestName);
            return stream == null ? null : WinImage.FromStream(stream);
        }

        public static string GetText(string manifestName)
        {
            return GetText(manifestName, null);
        }

        public static string GetText(string manifestName, Encoding encoding)
        {
            Stream stream = GetManifestResource(manifestName);

            if (stream == null)
                return null;

            string returnValue;
            // With no encoding given, the reader picks one from a byte order mark and otherwise
            // reads UTF-8. Disposing the reader also closes the resource stream.
            if (encoding == null)
            {
                using (StreamReader reader = new StreamReader(stream, true))
                {
                    returnValue = reader.ReadToEnd();
                }
            }
            else
            {
                using (StreamReader reader = new StreamReader(stream, encoding))
                {
                    returnValue = reader.ReadToEnd();
                }
            }
            return returnValue;
        }

        public static string PrepareCssText(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            // The test looks for the opening of the same tag this method writes, so passing its
            // own output in again returns it unchanged.
            if (text.Contains("<style type=\"text/css\""))
                return text;


            // For example, "body{}" becomes the style opening tag, a CRLF, "body{}", a CRLF and
            // "</style>".
            return "<style type=\"text/css\" >\r\n" + text + "\r\n</style>";
        }




        public static Stream GetManifestResource(string manifestName)
        {
            if (string.IsNullOrEmpty(manifestName))
                return null;

            Stream returnValue = null;

            // Assemblies are searched in the order the app domain lists them, and the first one
            // holding the name wins. Dynamic assemblies are skipped because they cannot return
            // manifest resources.
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic) continue;

                returnValue = assembly.GetManifestResourceStream(manifestName);
                if (returnValue != null) break;
            }

            return returnValue;
        }


        /// <summary>
        /// Each name is the dotted resource path that GetManifestResource looks up. A wrong name
        /// makes the readers return null.
        /// </summary>
        public const string DiffPlexHtml = "Daldevel.RemoteDesktopManager.Resources.Html.DiffPlex.htm";

        public const string EntryInformationReportHtmlStyle = "Daldevel.RemoteDesktopManager.Resources.CSS.EntryInformationReportHtmlStyle.css";

        public const string ExportDashboardHtmlStyleBlack = "Daldevel.RemoteDesktopManager.Resources.CSS.black.dashboard.min.css";
        public const string ExportDashboardHtmlStyle = "Daldevel.RemoteDesktopManager.Resources.CSS.dashboard.min.css";

        public const string ExportHtmlStyle = "Daldevel.RemoteDesktopManager.Resources.CSS.ExportHtmlStyle.css";
        public const string ExportHtmlStyleBlack = "Daldevel.RemoteDesktopManager.Resources.CSS.black.ExportHtmlStyleBlack.css";

        public const string HelpPasswordPattern = "Daldevel.RemoteDesktopManager.Resources.Html.HelpPasswordPattern.htm";
        public const string HelpTerminalScript = "Daldevel.RemoteDesktopManager.Resources.Html.HelpTerminalScript.htm";

        public const string JSEncryption = "Daldevel.RemoteDesktopManager.Resources.Javascript.jsencryption.js";

        public const string MyDataSourceInformationHtmlStyle = "Daldevel.RemoteDesktopManager.Resources.CSS.MyDataSourceInformationHtmlStyle.css";
        public const string PowerCliCommands = "Daldevel.RemoteDesktopManager.Resources.Powershell.PowerCLICommands.ps1";
        public const string WebFillerCredentialQuery = "Daldevel.RemoteDesktopManager.Resources.Html.CredentialsQuery.htm";
        public const string WebFillerCredentialSuccess = "Daldevel.RemoteDesktopManager.Resources.Html.CredentialsSuccess.htm";
    }
}

/*
 * Describes the deprecated credential data entry, which holds a user name, domain and password and
 * can be used as an external credential source. HTML export masks the password behind the usual
 * reveal rules. XML and CSV apply their own gate, which includes the password only when reveal is
 * not globally disabled and the entry is either not restricted to administrators or the connection
 * allows reveal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager;
using Daldevel.Utils;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.Automation;
using Daldevel.Automation.Data;
using RemoteDesktopManager.PluginInterface;
using Daldevel.RemoteDesktopManager.ScriptConsole;
using System.Web;
using Daldevel.RemoteDesktopManager.Views;
using RemoteDesktopManager.AddOn;
using Daldevel.OPVault;
using Daldevel.OPVault.Style;
using Daldevel.Offline.Otp;
using System.Security.Cryptography;
using static Daldevel.Resources.UIResources;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class DataEntryCredentialConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public DataEntryCredentialConnectionTypeDescriptor() : base(BusinessResources.DataEntryConnectionType_Credential, DataEntryConnectionType.Credential, SvgNames.Account)
        {
            // Marked deprecated on construction, so every instance of this descriptor reports it.
            IsDeprecated = true;
        }

		public override DataEntryCategory Category => DataEntryCategory.Company;

		public override bool SupportExternal
        {
            get
            {
                // The only descriptor here that opts in to external support. The base default is
                // false.
                return true;
            }
        }

        public override OverviewRow[] ExportToHtml(Connection connection, HtmlExportParameters parameters)
        {
            if (parameters == null) return Array.Empty<OverviewRow>();


            DataEntryConnection de = connection.DataEntry;
            return new List<OverviewRow>() 
            {
                new OverviewRow(){ClassName = "Username", Label = UIResources.lblUserName, Value = de.UserName},
                new OverviewRowHref(){ClassName = "Domain", Label = UIResources.lblDomain, Value = de.Domain, Href = de.Domain, ButtonSvg = ImageResources.GetSvgRaw(SvgNames.Home, Managers.ImagePaletteType.Warning)},
                new OverviewRowPassword(UIResources.lblPassword, de.Password, parameters.Password, 
                    parameters.Mode != HtmlExportMode.Database &&
                    !SecurityManager.RevealPasswordDisabled &&
                    SecurityManager.AllowRevealPassword(connection, false)),
            }.ToArray();
        }

        public override string ExportToXml(Connection connection)
        {
            StringBuilder xml = new StringBuilder();
            xml.AppendLine("<Credential>");
            xml.AppendLine(ExportXmlManager.GetXmlNode("UserName", connection.DataEntry.UserName));
            xml.AppendLine(ExportXmlManager.GetXmlNode("Domain", connection.DataEntry.Domain));
            // When reveal is disabled, the Password node is left out entirely rather than written
            // empty.
            if (!SecurityManager.RevealPasswordDisabled)
            {
                if (!connection.DataEntry.WebPasswordForAdministrator || SecurityManager.AllowRevealPassword(connection, false))
                {
                    xml.AppendLine(ExportXmlManager.GetXmlNode("Password", connection.DataEntry.Password));
                }
            }
            xml.AppendLine("</Credential>");
            return xml.ToString();
        }

        public override string[] GetCsvColumns(Connection connection)
        {
            return (new string[] { "CredentialUserName", "CredentialDomain", "CredentialPassword" });
        }

        public override string[] GetCsvValues(Connection connection)
        {
            DataEntryConnection de = connection.DataEntry;

            // An empty password is used when it is withheld, so the row keeps three values
            // matching the three CSV columns.
            string password = string.Empty;

            if (!SecurityManager.RevealPasswordDisabled)
            {
                if (!connection.DataEntry.WebPasswordForAdministrator || SecurityManager.AllowRevealPassword(connection, false))
                {
                    password = de.Password;
                }
            }
            return (new string[] { de.UserName, de.Domain, password });
        }
    }
}

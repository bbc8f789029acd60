/*
 * Describes the general web credential entry: user name, domain, password and equivalent URLs.
 * HTML export resolves the credentials through GetCredentialInfo before building rows, while XML
 * and CSV read the DataEntry fields directly. In XML and CSV the password is included only if
 * revealing is not disabled globally and either the password is not reserved for administrators or
 * AllowRevealPassword allows it.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    
    /// <summary>
    /// Class connection type desriptor for Connection: DataEntryWeb
    /// </summary>
    public class DataEntryWebConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public DataEntryWebConnectionTypeDescriptor()
            : base(
                BusinessResources.DataEntryConnectionType_Web,
                DataEntryConnectionType.Web, SvgNames.Web)
        {
            this.IsGeneral = true;
        }
        
        public override bool SupportExternal
        {
            get { return true; }
        }

        public override OverviewRow[] ExportToHtml(Connection connection, HtmlExportParameters parameters)
        {

            if (parameters == null)
                return Array.Empty<OverviewRow>();

            List<OverviewRow> list = new List<OverviewRow>();

            var entry = connection.DataEntry;

            // GetCredentialInfo gets the raw web fields, the export mode and the Web type; when it
            // returns null no credential rows are added, and only the vault search row below can
            // appear.
            var info = GetCredentialInfo(connection, parameters.Mode, connection.DataEntry.WebUserName, connection.DataEntry.WebDomain, connection.DataEntry.WebPassword, DataEntryConnectionType.Web);

            if (info != null)
            {
                var userName = info.UserName;
                var domain = info.Domain;
                var pwd = info.Password;

                list.Add(new OverviewRow() { ClassName = "UserName", Label = UIResources.lblUserName, Value = userName });
                // The domain is both the shown value and the link target, with an open-web button
                // icon.
                list.Add(new OverviewRowHref() { ClassName = "Domain", Label = UIResources.lblDomain, Value = domain, Href = domain, ButtonSvg = ImageResources.GetSvgRaw(SvgNames.OpenWeb, ImagePaletteType.Copy) });
                // An administrator-only password can be revealed only if AllowRevealPassword
                // agrees; otherwise NoDecrypt mode and the global switch alone decide.
                list.Add(new OverviewRowPassword(UIResources.lblPassword, pwd, parameters.Password, parameters.Mode != HtmlExportMode.NoDecrypt && !SecurityManager.RevealPasswordDisabled &&
                                                                                                      (!entry.WebPasswordForAdministrator || SecurityManager.AllowRevealPassword(connection, false))));

                // Equivalent URLs are shown as one description string built from
                // entry.EquivalentUrlItems.
                list.Add(new OverviewRow() { ClassName = "EquivalentUrls", Label = UIResources.lblEquivalentURLs, Value = DataEntryConnection.GetEquivalentUrlDescription(entry.EquivalentUrlItems) });
            }

            // This row depends only on a non-empty vault search string, not on the credential
            // info.
            if (!string.IsNullOrEmpty(connection.DataEntry.PrivateVaultSearchString))
                list.Add(new OverviewRow() { ClassName = "UserVaultString", Label = UIResources.gbFindByNameValue, Value = entry.PrivateVaultSearchString });

            return list.ToArray();
        }

        public override string ExportToXml(Connection connection)
        {
            StringBuilder xml = new StringBuilder();

            xml.AppendLine("<Web>");
            xml.AppendLine(ExportXmlManager.GetXmlNode("UserName", connection.DataEntry.WebUserName));
            // UserName is always written, while a null or empty domain leaves out the Domain node.
            if (!string.IsNullOrEmpty(connection.DataEntry.WebDomain))
            {
                xml.AppendLine(ExportXmlManager.GetXmlNode("Domain", connection.DataEntry.WebDomain));
            }

            // When revealing is not permitted the Password node is left out entirely rather than
            // written empty.
            if (!SecurityManager.RevealPasswordDisabled)
            {
                if (!connection.DataEntry.WebPasswordForAdministrator || SecurityManager.AllowRevealPassword(connection, false))
                {
                    xml.AppendLine(ExportXmlManager.GetXmlNode("Password", connection.DataEntry.WebPassword));
                }
            }

            xml.AppendLine("</Web>");
            return xml.ToString();
        }

        public override string[] GetCsvColumns(Connection connection)
        {
            return new[] { "WebUserName" , "WebDomain", "WebPassword"};
        }

        public override string[] GetCsvValues(Connection connection)
        {
            DataEntryConnection entry = connection.DataEntry;
            // The password stays empty unless the same reveal rules as the XML export pass, so the
            // result keeps three values aligned with the three columns.
            var password = string.Empty;

            if (!SecurityManager.RevealPasswordDisabled)
            {
                if (!connection.DataEntry.WebPasswordForAdministrator || SecurityManager.AllowRevealPassword(connection, false))
                {
                    password = entry.WebPassword;
                }
            }

            return new[] { entry.WebUserName, entry.WebDomain, password };
        }
    }
}

/*
 * Describes the wallet social security number entry, centred on the single value
 * DataEntry.WalletSocialSecurityNumber. It is exported as a maskable password row in HTML, as a
 * SocialSecurityNumber node inside a Wallet element in XML, and as one CSV column. The constructor
 * registers a clipboard action that copies the number, with an enabled check on the same field.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    using System;
    using System.Text;

    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    
    /// <summary>
    /// Class connection type desriptor for Connection: DataEntrySocialSecurityNumber
    /// </summary>
    public class DataEntrySocialSecurityNumberConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public DataEntrySocialSecurityNumberConnectionTypeDescriptor()
            : base(
                BusinessResources.DataEntryConnectionType_SocialSecurityNumber,
                DataEntryConnectionType.WalletSocialSecurityNumber, SvgNames.SocialNumber)
        {
            // The copy handler and enabled predicate are instance methods, so they see this
            // descriptor's ConnectionType and SubType.
            this.ClipboardCustomActionList.Add(new ConnectionCustomAction(UIResources.butSocialSecurityNumber, SvgNames.SocialNumber, this.OnClipboardSocialSecurityNumberExecute, this.OnClipboardSocialSecurityNumberIsEnabled));
        }
        
        public override DataEntryCategory Category
        {
            get { return DataEntryCategory.Wallet; }
        }

        public override string[] Keywords
        {
            get
            {
                return new string[]
                {
                    "SSN",
                    "WALLET"
                };
            }
        }

        public override OverviewRow[] ExportToHtml(Connection connection, HtmlExportParameters parameters)
        {

            // Null parameters return an empty array, leaving this entry out of the HTML export.
            if (parameters == null)
                return Array.Empty<OverviewRow>();

            // The number can be revealed only outside NoDecrypt mode, with global revealing
            // enabled and AllowRevealPassword allowing it for this connection.
            return new OverviewRow[]
            {
                new OverviewRowPassword(UIResources.lblSocialSecurityNumber,
                    connection.DataEntry.WalletSocialSecurityNumber, parameters.Password,
                    parameters.Mode != HtmlExportMode.NoDecrypt && !SecurityManager.RevealPasswordDisabled &&
                    SecurityManager.AllowRevealPassword(connection, false))
            };
        }

        public override string ExportToXml(Connection connection)
        {
            StringBuilder xml = new StringBuilder();

            xml.AppendLine("<Wallet>");
            xml.AppendLine(ExportXmlManager.GetXmlNode("SocialSecurityNumber", connection.DataEntry.WalletSocialSecurityNumber));
            xml.AppendLine("</Wallet>");

            return xml.ToString();
        }

        public override string[] GetCsvColumns(Connection connection)
        {
            // Exactly one column, matching the one value from GetCsvValues.
            return new[] { "WalletSocialSecurityNumber" };
        }

        public override string[] GetCsvValues(Connection connection)
        {
            DataEntryConnection entry = connection.DataEntry;
            return new[]
                       {
                           entry.WalletSocialSecurityNumber,
                       };
        }

        private bool OnClipboardSocialSecurityNumberExecute(object sender, Connection connection)
        {
            // The viewed message is obtained before the status check and later passed to the copy
            // call with the number.
            OpenSessionComment messagePasswordViewed = ConnectionManager.GetMessagePasswordViewed(connection);

            // When ProcessStatus refuses, no copy happens and false is returned.
            if (!ConnectionStatusUIManager.ProcessStatus(connection, true))
            {
                return false;
            }

            return CopyToClipboardCustomData(sender, connection, connection.DataEntry.WalletSocialSecurityNumber, messagePasswordViewed);
        }

        private bool OnClipboardSocialSecurityNumberIsEnabled(object sender, Connection connection)
        {
            // Enabled only when data of this type and subtype exists and the number is neither
            // null nor empty.
            return connection.DataEntry.Find(this.ConnectionType, SubType) != null && !string.IsNullOrEmpty(connection.DataEntry.WalletSocialSecurityNumber);
        }
    }
}

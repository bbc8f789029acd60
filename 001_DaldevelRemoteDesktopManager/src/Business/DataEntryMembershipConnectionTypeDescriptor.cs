/*
 * Describes the wallet membership entry, built around the single value DataEntry.WalletMembership.
 * That value becomes a maskable password row labelled as a membership number in HTML, a Membership
 * node wrapped in a Wallet element in XML, and one CSV column. The constructor adds a clipboard
 * action that copies the number, guarded by an enabled check on the same field.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    using System;
    using System.Text;

    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    
    /// <summary>
    /// Class connection type desriptor for Connection: DataEntryMembership
    /// </summary>
    public class DataEntryMembershipConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public DataEntryMembershipConnectionTypeDescriptor()
            : base(
                BusinessResources.DataEntryConnectionType_Membership,
                DataEntryConnectionType.WalletMembership, SvgNames.Membership)
        {
            // The action's execute and enabled delegates point to the private handlers below and
            // use this descriptor's ConnectionType and SubType.
            this.ClipboardCustomActionList.Add(new ConnectionCustomAction(UIResources.butMembership, SvgNames.Membership, this.OnClipboardMembershipExecute, this.OnClipboardMembershipIsEnabled));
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
                    "CLUB",
                    "WALLET"
                };
            }
        }

        public override OverviewRow[] ExportToHtml(Connection connection, HtmlExportParameters parameters)
        {

            // Null parameters produce an empty array, so the entry adds no HTML rows.
            if (parameters == null)
                return Array.Empty<OverviewRow>();

            // Reveal needs a mode other than NoDecrypt, global revealing left enabled, and
            // AllowRevealPassword approving this connection.
            return new OverviewRow[]
            {
                new OverviewRowPassword(UIResources.lblMembershipNumber,
                    connection.DataEntry.WalletMembership, parameters.Password,
                    parameters.Mode != HtmlExportMode.NoDecrypt && !SecurityManager.RevealPasswordDisabled &&
                    SecurityManager.AllowRevealPassword(connection, false))
            };
        }

        public override string ExportToXml(Connection connection)
        {
            StringBuilder xml = new StringBuilder();

            xml.AppendLine("<Wallet>");
            xml.AppendLine(ExportXmlManager.GetXmlNode("Membership", connection.DataEntry.WalletMembership));
            xml.AppendLine("</Wallet>");

            return xml.ToString();
        }

        public override string[] GetCsvColumns(Connection connection)
        {
            return new[] { "WalletMembership" };
        }

        public override string[] GetCsvValues(Connection connection)
        {
            DataEntryConnection entry = connection.DataEntry;
            // One value, in the same position as the WalletMembership column from GetCsvColumns.
            return new[]
                       {
                           entry.WalletMembership,
                       };
        }

        private bool OnClipboardMembershipExecute(object sender, Connection connection)
        {
            // The viewed message is fetched first so it can be passed along with the copied
            // number.
            OpenSessionComment messagePasswordViewed = ConnectionManager.GetMessagePasswordViewed(connection);

            // A refused status stops the copy and returns false.
            if (!ConnectionStatusUIManager.ProcessStatus(connection, true))
            {
                return false;
            }

            return CopyToClipboardCustomData(sender, connection, connection.DataEntry.WalletMembership, messagePasswordViewed);
        }

        private bool OnClipboardMembershipIsEnabled(object sender, Connection connection)
        {
            // The action is enabled only when the entry has data of this type and subtype and a
            // non-empty membership number.
            return connection.DataEntry.Find(this.ConnectionType, SubType) != null && !string.IsNullOrEmpty(connection.DataEntry.WalletMembership);
        }
    }
}

/*
 * Describes the wallet driver-license entry, whose single value is DataEntry.WalletDriverLicense.
 * It exports that value as a maskable HTML password row, a DriverLicense node inside a Wallet XML
 * element and one CSV column. The constructor registers a clipboard action whose enabled check and
 * copy handler are the two private methods at the end.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    using System;
    using System.Text;

    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    
    /// <summary>
    /// Class connection type desriptor for Connection: DataEntryDriverLicense
    /// </summary>
    public class DataEntryDriverLicenseConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public DataEntryDriverLicenseConnectionTypeDescriptor()
            : base(
                BusinessResources.DataEntryConnectionType_DriverLicense,
                DataEntryConnectionType.WalletDriverLicense, SvgNames.DriverLicense)
        {
            // Both callbacks are bound to this instance, so the enabled check uses this
            // descriptor's ConnectionType and SubType.
            this.ClipboardCustomActionList.Add(new ConnectionCustomAction(UIResources.butDriverLicense, SvgNames.DriverLicense, this.OnClipboardDriverLicenseExecute, this.OnClipboardDriverLicenseIsEnabled));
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
                    "CAR",
                    "WALLET"
                };
            }
        }
        
        public override OverviewRow[] ExportToHtml(Connection connection, HtmlExportParameters parameters)
        {

            if (parameters == null)
                return Array.Empty<OverviewRow>();

            // The row may be revealed only outside NoDecrypt mode, with revealing not disabled
            // globally and AllowRevealPassword granting it for this connection.
            return new[]
            {
                new OverviewRowPassword(UIResources.lblDriverLicense, connection.DataEntry.WalletDriverLicense,
                    parameters.Password,
                    parameters.Mode != HtmlExportMode.NoDecrypt && !SecurityManager.RevealPasswordDisabled &&
                    SecurityManager.AllowRevealPassword(connection, false))
            };
        }

        public override string ExportToXml(Connection connection)
        {
            StringBuilder xml = new StringBuilder();

            xml.AppendLine("<Wallet>");
            xml.AppendLine(ExportXmlManager.GetXmlNode("DriverLicense", connection.DataEntry.WalletDriverLicense));
            xml.AppendLine("</Wallet>");

            return xml.ToString();
        }

        public override string[] GetCsvColumns(Connection connection)
        {
            // The single column name matches the single value returned by GetCsvValues.
            return new[] {"WalletDriverLicense"};
        }

        public override string[] GetCsvValues(Connection connection)
        {
            return new[] {connection.DataEntry.WalletDriverLicense};
        }

        private bool OnClipboardDriverLicenseExecute(object sender, Connection connection)
        {
            // The viewed message is taken before the status check and handed to the copy call
            // together with the license number.
            OpenSessionComment messagePasswordViewed = ConnectionManager.GetMessagePasswordViewed(connection);

            // If ProcessStatus refuses the connection, nothing is copied and the action reports
            // false.
            if (!ConnectionStatusUIManager.ProcessStatus(connection, true))
            {
                return false;
            }

            return CopyToClipboardCustomData(sender, connection, connection.DataEntry.WalletDriverLicense, messagePasswordViewed);
        }

        private bool OnClipboardDriverLicenseIsEnabled(object sender, Connection connection)
        {
            // Enabled only when the entry holds data for this type and subtype and the license
            // number is neither null nor empty.
            return connection.DataEntry.Find(this.ConnectionType, SubType) != null && !string.IsNullOrEmpty(connection.DataEntry.WalletDriverLicense);
        }
    }
}

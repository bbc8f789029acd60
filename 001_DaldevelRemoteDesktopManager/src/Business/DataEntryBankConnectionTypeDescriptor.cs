/*
 * Describes a bank data entry. It exports the entry's bank fields as HTML overview rows, an XML
 * element and a fixed set of CSV columns. It also adds a clipboard action that copies the account
 * number. The HTML overview shows more fields than the XML and CSV exports, which carry only name,
 * account number, PIN, phone, address and contact.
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
    public class DataEntryBankConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public DataEntryBankConnectionTypeDescriptor() : base(BusinessResources.DataEntryConnectionType_BankInfo, DataEntryConnectionType.Bank, SvgNames.Bank)
        {
            // Registered in the constructor so the shared ClipboardCustomActions array includes it
            // for every instance. The enable callback decides per connection whether it can run.
            ClipboardCustomActionList.Add(new ConnectionCustomAction(
                UIResources.butBankAccountNumber,
                SvgNames.Bank,
                OnClipboardBankAccountNumberExecute,
                OnClipboadBankAccountNumberIsEnabled));
        }

        public override DataEntryCategory Category => DataEntryCategory.Company;

        public override OverviewRow[] ExportToHtml(Connection connection, HtmlExportParameters parameters)
        {
            // Without parameters there is no password or export mode, so nothing is exported.
            if (parameters == null) return Array.Empty<OverviewRow>();

            var de = connection.DataEntry;
            // Rows appear in this order in the overview. ClassName tags each value so the page can
            // style it.
            List<OverviewRow> rows = new List<OverviewRow>() 
            {
                new OverviewRow(){ClassName = "BankName", Label = UIResources.lblBankName, Value = de.BankName},
                new OverviewRow(){ClassName = "BankBranch", Label = UIResources.lblBankBranch, Value = de.BankBranch},
                new OverviewRow(){ClassName = "BankAccountType", Label = UIResources.lblAccountType, Value = de.BankAccountType},
                new OverviewRow(){ClassName = "BankAccountOwner", Label = UIResources.lblAccountOwner, Value = de.BankAccountOwner},
                new OverviewRow(){ClassName = "BankAccountNumber", Label = UIResources.lblAccountNumber, Value = de.BankAccountNumber},
                new OverviewRow(){ClassName = "BankRoutingNumber", Label = UIResources.lblRoutingNumber, Value = de.BankRoutingNumber},
                new OverviewRowPassword(UIResources.lblSecureCode, de.BankPin, 
                    parameters.Password,
                    parameters.Mode != HtmlExportMode.Database &&
                    !SecurityManager.RevealPasswordDisabled &&
                    SecurityManager.AllowRevealPassword(connection, false)),
                new OverviewRow(){ClassName = "BankSWIFT", Label = UIResources.lblSWIFT, Value = de.BankSWIFT},
                new OverviewRowHref(){ClassName = "BankPhone", Label = UIResources.lblPhone, Value = de.BankPhone, Href = $"tel:{de.BankPhone}", ButtonSvg = ImageResources.GetSvgRaw(SvgNames.Telephone, Managers.ImagePaletteType.Highlight)},
                new OverviewRow(){ClassName = "BankAccountAddress", Label = UIResources.lblAddress, Value = de.BankAccountAddress},
                new OverviewRow(){ClassName = "BankContact", Label = UIResources.lblContact, Value = de.BankContact},
            };
            return rows.ToArray();
        }

        public override string ExportToXml(Connection connection)
        {
            // Each field is wrapped by GetXmlNode, which encodes names and values inside the Bank
            // element.
            StringBuilder xml = new StringBuilder();
            xml.AppendLine("<Bank>");
            xml.AppendLine(GetXmlNode("BankName", connection.DataEntry.BankName));
            xml.AppendLine(GetXmlNode("BankAccountNumber", connection.DataEntry.BankAccountNumber));
            xml.AppendLine(GetXmlNode("BankPin", connection.DataEntry.BankPin));
            xml.AppendLine(GetXmlNode("BankPhone", connection.DataEntry.BankPhone));
            xml.AppendLine(GetXmlNode("BankAccountAddress", connection.DataEntry.BankAccountAddress));
            xml.AppendLine(GetXmlNode("BankContact", connection.DataEntry.BankContact));
            xml.AppendLine("</Bank>");
            return xml.ToString();
        }

        public override string[] GetCsvColumns(Connection connection)
        {
            // Order must match GetCsvValues exactly, since callers pair columns and values by
            // position.
            return (new string[] { "BankName", "BankAccountNumber", "BankPin", "BankPhone", "BankAccountAddress", "BankContact" });
        }

        public override string[] GetCsvValues(Connection connection)
        {
            DataEntryConnection de = connection.DataEntry;
            // Same six fields in the same order as GetCsvColumns.
            return (new string[] { de.BankName, de.BankAccountNumber, de.BankPin, de.BankPhone, de.BankAccountAddress, de.BankContact });
        }

        private static string GetHtmlBlock(string className, string labelValue, string value) 
            => $"<tr><td class=\"label {className}\">{labelValue}</td><td class=\"value {className}\">{value}</td></tr>";

        private bool OnClipboadBankAccountNumberIsEnabled(object sender, Connection connection)
        {
            // Disabled when the entry has no record of this type and sub type, even if an account
            // number is stored.
            if (connection.DataEntry.Find(this.ConnectionType, SubType) == null) return false;
            return !String.IsNullOrEmpty(connection.DataEntry.BankAccountNumber);
        }
        private bool OnClipboardBankAccountNumberExecute(object sender, Connection connection)
        {
            // Goes through the shared helper, which resolves the value, copies it, records the
            // copy and shows a tray notice. The helper returns false if the sender is not a custom
            // action.
            return CopyToClipboardCustomData(sender, connection, connection.DataEntry.BankAccountNumber);
        }
    }
}

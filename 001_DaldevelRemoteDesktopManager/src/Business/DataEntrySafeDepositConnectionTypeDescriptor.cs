/*
 * Describes the safe deposit data entry kind and exports its institution, address, service number,
 * box number and passcode as HTML overview rows, an XML fragment and CSV columns. In HTML both the
 * box number and the passcode are password rows sharing one reveal flag, while XML and CSV write
 * every field as plain text. One clipboard action copies the passcode, guarded by the enabled
 * check below.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Shell;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business
{

	public class DataEntrySafeDepositConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
	{
		public DataEntrySafeDepositConnectionTypeDescriptor()
			: base(Properties.BusinessResources.DataEntryConnectionType_SafetyDeposit, DataEntryConnectionType.SafeDeposit, Managers.SvgNames.SafeDeposit)
		{
			// The copy action is wired to the passcode handlers, so it follows the passcode field,
			// not the box number.
			ClipboardCustomActionList.Add(new ConnectionCustomAction(Properties.UIResources.butSafetyDepositPasscode, Managers.SvgNames.SafeDeposit, this.OnClipboardSafetyDepositPasscodeExecute, this.OnClipboadSafetyDepositIsEnabled));
		}

		public override DataEntryCategory Category => DataEntryCategory.Other;

		public override OverviewRow[] ExportToHtml(Connection connection, HtmlExportParameters parameters)
		{
			// A null parameters object yields an empty array before any entry field is read.
			if (parameters == null)
			{
				return Array.Empty<OverviewRow>();
			}

			DataEntryConnection entry = connection.DataEntry;

			List<OverviewRow> rows = new List<OverviewRow>();

			// One flag governs both secret rows; it is false in Protected mode or when revealing
			// is disabled, and in those cases AllowRevealPassword is not called.
			var isPasswordValid = parameters.Mode != HtmlExportMode.Protected &&
			                      !Managers.SecurityManager.RevealPasswordDisabled &&
			                      Managers.SecurityManager.AllowRevealPassword(connection, false);

			rows.Add(new OverviewRow { ClassName = "SafeDepositInstitution", Label = Properties.UIResources.lblInstitution, Value = entry.SafeDepositInstitution });
			rows.Add(new OverviewRow { ClassName = "SafeDepositAddress", Label = Properties.UIResources.lblAddress, Value = entry.SafeDepositAddress });
			rows.Add(new OverviewRow { ClassName = "SafeDepositCustomerServiceNumber", Label = Properties.UIResources.lblCustomerServiceNumber, Value = entry.SafeDepositCustomerServiceNumber });
			// Box number and passcode rows come last in HTML; the XML and CSV order puts the box
			// number third instead.
			rows.Add(new OverviewRowPassword(Properties.UIResources.lblBoxNumber, entry.SafeDepositBoxNumber, parameters.Password, isPasswordValid));
			rows.Add(new OverviewRowPassword(Properties.UIResources.lblPasscode, entry.SafeDepositPasscode, parameters.Password, isPasswordValid));

			return rows.ToArray();
		}

		public override string ExportToXml(Connection connection)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("<SafeDeposit>");
			sb.AppendLine(ExportXmlManager.GetXmlNode("SafeDepositInstitution", connection.DataEntry.SafeDepositInstitution));
			sb.AppendLine(ExportXmlManager.GetXmlNode("SafeDepositAddress", connection.DataEntry.SafeDepositAddress));
			sb.AppendLine(ExportXmlManager.GetXmlNode("SafeDepositBoxNumber", connection.DataEntry.SafeDepositBoxNumber));
			sb.AppendLine(ExportXmlManager.GetXmlNode("SafeDepositCustomerServiceNumber", connection.DataEntry.SafeDepositCustomerServiceNumber));
			sb.AppendLine(ExportXmlManager.GetXmlNode("SafeDepositPasscode", connection.DataEntry.SafeDepositPasscode));
			sb.AppendLine("</SafeDeposit>");
			return sb.ToString();
		}

		public override string[] GetCsvColumns(Connection connection)
		{
			// Column order matches GetCsvValues element by element: five names, five values.
			return new[] { "SafeDepositInstitution", "SafeDepositAddress", "SafeDepositBoxNumber", "SafeDepositCustomerServiceNumber", "SafeDepositPasscode" };
		}

		public override string[] GetCsvValues(Connection connection)
		{
			DataEntryConnection entry = connection.DataEntry;
			return new[]
			{
				entry.SafeDepositInstitution,
				entry.SafeDepositAddress,
				entry.SafeDepositBoxNumber,
				entry.SafeDepositCustomerServiceNumber,
				entry.SafeDepositPasscode
			};
		}

		/// <summary>
		/// Builds one table row whose label and value cells both carry the given class name; the
		/// value text goes in unchanged.
		/// </summary>
		private static string GetHtmlBlock(string className, string labelValue, string value)
		{
			return $"<tr><td class=\"label {className}\">{labelValue}</td><td class=\"value {className}\">{value}</td></tr>";
		}

		/// <summary>
		/// Same row shape, but the value sits inside pre so its line breaks and spacing are kept.
		/// </summary>
		private static string GetHtmlBlockWithReturns(string className, string labelValue, string value)
		{
			return $"<tr><td class=\"label {className}\">{labelValue}</td><td class=\"value {className}\"><pre>{value}</pre></td></tr>";
		}

		private bool OnClipboadSafetyDepositIsEnabled(object sender, Connection connection)
		{
			// Enabled only for entries holding data of this type and subtype with a non-empty
			// passcode.
			if (connection.DataEntry.Find(ConnectionType, SubType) == null)
			{
				return false;
			}

			return !string.IsNullOrEmpty(connection.DataEntry.SafeDepositPasscode);
		}

		private bool OnClipboardSafetyDepositPasscodeExecute(object sender, Connection connection)
		{
			// As with the passport action, the viewed-password comment is fetched first and a
			// failed status check returns false without copying.
			OpenSessionComment additionalComment = ConnectionManager.GetMessagePasswordViewed(connection);
			if (!ConnectionStatusUIManager.ProcessStatus(connection, true))
			{
				return false;
			}
			return CopyToClipboardCustomData(sender, connection, connection.DataEntry.SafeDepositPasscode, additionalComment);
		}
	}
}

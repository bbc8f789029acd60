/*
 * Describes the Wi-Fi data entry kind and exports base station, server address, AirPort ID,
 * network, security, three passwords and a support phone number. HTML rows mask the three
 * passwords behind one shared reveal flag and turn the phone number into a tel link with a
 * telephone button; XML and CSV write all nine fields, passwords included, as plain text in one
 * fixed order.
 */
using System.Collections.Generic;
using System.Text;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class DataEntryWifiConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
	{
		public DataEntryWifiConnectionTypeDescriptor()
			: base(Properties.BusinessResources.DataEntryConnectionType_Wifi, DataEntryConnectionType.Wifi, Managers.SvgNames.Wifi)
		{
		}

		public override DataEntryCategory Category => DataEntryCategory.Other;

		public override OverviewRow[] ExportToHtml(Connection connection, HtmlExportParameters parameters)
		{
			// No parameters, no rows: the mode and password needed below come from this object.
			if (parameters == null)
			{
				return System.Array.Empty<OverviewRow>();
			}

			DataEntryConnection entry = connection.DataEntry;

			List<OverviewRow> rows = new List<OverviewRow>();

			// Shared by all three password rows; in Protected mode or with revealing disabled the
			// AllowRevealPassword call is skipped by short-circuit.
			var isPasswordValid = parameters.Mode != HtmlExportMode.Protected &&
			                      !Managers.SecurityManager.RevealPasswordDisabled &&
			                      Managers.SecurityManager.AllowRevealPassword(connection, false);

			rows.Add(new OverviewRow { ClassName = "WifiBaseStationName", Label = Properties.UIResources.lblBaseStationName, Value = entry.WifiBaseStationName });
			rows.Add(new OverviewRowPassword(Properties.UIResources.lblBaseStationPassword, entry.WifiBaseStationPassword, parameters.Password, isPasswordValid));
			rows.Add(new OverviewRow { ClassName = "WifiServerIpAddress", Label = Properties.UIResources.lblServerIpAddress, Value = entry.WifiServerIpAddress });
			rows.Add(new OverviewRow { ClassName = "WifiAirPortId", Label = Properties.UIResources.lblAirPortId, Value = entry.WifiAirPortId });
			rows.Add(new OverviewRow { ClassName = "WifiNetworkName", Label = Properties.UIResources.lblNetworkName, Value = entry.WifiNetworkName });
			// The security setting is shown as localized enum text; XML and CSV use
			// LocalizationService for the same conversion.
			rows.Add(new OverviewRow { ClassName = "WifiWirelessSecurity", Label = Properties.UIResources.lblWirelessSecurity, Value = Managers.LocalizationManager.GetEnumText<WifiSecurity>(entry.WifiWirelessSecurity) });
			rows.Add(new OverviewRowPassword(Properties.UIResources.lblWirelessNetworkPassword, entry.WifiWirelessNetworkPassword, parameters.Password, isPasswordValid));
			rows.Add(new OverviewRowPassword(Properties.UIResources.lblAttachedStoragePassword, entry.WifiAttachedStoragePassword, parameters.Password, isPasswordValid));

			// The link prefixes the raw number with tel:, so an empty number still yields the bare
			// tel: scheme.
			rows.Add(new OverviewRowHref
			{
				ClassName = "WifiSupportPhoneNumber",
				Label = Properties.UIResources.lblSupportPhoneNumber,
				Value = entry.WifiSupportPhoneNumber,
				Href = "tel:" + entry.WifiSupportPhoneNumber,
				ButtonSvg = Managers.ImageResources.GetSvgRaw(Managers.SvgNames.Telephone, Managers.ImagePaletteType.Button)
			});

			return rows.ToArray();
		}

		public override string ExportToXml(Connection connection)
		{
			// Node order here matches the CSV column order below.
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("<Wifi>");
			stringBuilder.AppendLine(ExportXmlManager.GetXmlNode("WifiBaseStationName", connection.DataEntry.WifiBaseStationName));
			stringBuilder.AppendLine(ExportXmlManager.GetXmlNode("WifiBaseStationPassword", connection.DataEntry.WifiBaseStationPassword));
			stringBuilder.AppendLine(ExportXmlManager.GetXmlNode("WifiServerIpAddress", connection.DataEntry.WifiServerIpAddress));
			stringBuilder.AppendLine(ExportXmlManager.GetXmlNode("WifiAirPortId", connection.DataEntry.WifiAirPortId));
			stringBuilder.AppendLine(ExportXmlManager.GetXmlNode("WifiNetworkName", connection.DataEntry.WifiNetworkName));
			stringBuilder.AppendLine(ExportXmlManager.GetXmlNode("WifiWirelessSecurity", LocalizationService.GetEnumText<WifiSecurity>(connection.DataEntry.WifiWirelessSecurity)));
			stringBuilder.AppendLine(ExportXmlManager.GetXmlNode("WifiWirelessNetworkPassword", connection.DataEntry.WifiWirelessNetworkPassword));
			stringBuilder.AppendLine(ExportXmlManager.GetXmlNode("WifiAttachedStoragePassword", connection.DataEntry.WifiAttachedStoragePassword));
			stringBuilder.AppendLine(ExportXmlManager.GetXmlNode("WifiSupportPhoneNumber", connection.DataEntry.WifiSupportPhoneNumber));
			stringBuilder.AppendLine("</Wifi>");
			return stringBuilder.ToString();
		}

		public override string[] GetCsvColumns(Connection connection)
		{
			// Nine names in the same order as the nine values of GetCsvValues; edit both lists
			// together.
			return new[] { "WifiBaseStationName", "WifiBaseStationPassword", "WifiServerIpAddress", "WifiAirPortId", "WifiNetworkName", "WifiWirelessSecurity", "WifiWirelessNetworkPassword", "WifiAttachedStoragePassword", "WifiSupportPhoneNumber" };
		}

		public override string[] GetCsvValues(Connection connection)
		{
			return new[]
			{
				connection.DataEntry.WifiBaseStationName,
				connection.DataEntry.WifiBaseStationPassword,
				connection.DataEntry.WifiServerIpAddress,
				connection.DataEntry.WifiAirPortId,
				connection.DataEntry.WifiNetworkName,
				LocalizationService.GetEnumText<WifiSecurity>(connection.DataEntry.WifiWirelessSecurity),
				connection.DataEntry.WifiWirelessNetworkPassword,
				connection.DataEntry.WifiAttachedStoragePassword,
				connection.DataEntry.WifiSupportPhoneNumber
			};
		}
	}
}

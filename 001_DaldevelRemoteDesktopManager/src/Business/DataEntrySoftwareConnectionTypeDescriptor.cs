/*
 * Describes the software licence data entry kind and exports product, version, licensee, e-mail,
 * optional count and dates, and the serial list. Serials are stored as one newline-separated
 * string; every export splits it the same way, dropping empty lines, so each serial becomes its
 * own keyword, XML node or CSV column. In HTML the serials are shown in clear only when hiding is
 * explicitly off; otherwise they go into a password row.
 */
using System;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Business
{

	public class DataEntrySoftwareConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
	{
		public DataEntrySoftwareConnectionTypeDescriptor()
			: base(Properties.BusinessResources.DataEntryConnectionType_Serial, DataEntryConnectionType.Software, Managers.SvgNames.Software)
		{
		}

		public override DataEntryCategory Category => DataEntryCategory.Other;

		public override OverviewRow[] ExportToHtml(Connection connection, HtmlExportParameters parameters)
		{
			if (parameters == null)
			{
				return Array.Empty<OverviewRow>();
			}

			List<OverviewRow> rows = new List<OverviewRow>();

			DataEntryConnection entry = connection.DataEntry;

			rows.Add(new OverviewRow { ClassName = "Software", Label = Properties.UIResources.lblSoftware, Value = entry.Software });
			rows.Add(new OverviewRow { ClassName = "Version", Label = Properties.UIResources.lblVersion, Value = entry.SoftwareVersion });
			rows.Add(new OverviewRow { ClassName = "LicensedTo", Label = Properties.UIResources.lblLicencedTo, Value = entry.SoftwareUserName });
			// A licence count of zero or less is treated as unset and produces no row.
			if (entry.SoftwareLicenseCount > 0)
			{
				rows.Add(new OverviewRow { ClassName = "LicenseCount", Label = Properties.UIResources.lblLicenseCount, Value = entry.SoftwareLicenseCount.ToString() });
			}
			rows.Add(new OverviewRow { ClassName = "Email", Label = Properties.UIResources.lblAssociatedEmail, Value = entry.SoftwareEmail });
			// Purchase and renewal rows appear only when the nullable dates have values.
			if (entry.SoftwarePurchase.HasValue)
			{
				rows.Add(new OverviewRow { ClassName = "Purchase", Label = Properties.UIResources.lblPurchaseDate, Value = Managers.HtmlExportManager.GetRowValueDate(entry.SoftwarePurchase, false) });
			}
			if (entry.SoftwareExpiration.HasValue)
			{
				rows.Add(new OverviewRow { ClassName = "Renewal", Label = Properties.UIResources.lblRenewalDate, Value = Managers.HtmlExportManager.GetRowValueDate(entry.SoftwareExpiration, false) });
			}
			// Only an explicit Off shows the serials in clear as keywords; True or the default
			// value masks them.
			if (entry.SoftwareHidden == DefaultBoolean.Off)
			{
				// Normalising CRLF first lets one split on LF handle both line endings; for
				// example "A\r\n\r\nB\n" gives the keywords A and B.
				rows.Add(new OverviewRowKeyword
				{
					ClassName = "Serials",
					Label = Properties.UIResources.lblLicenses,
					Value = entry.SoftwareSerials,
					// Remove empty elements
					Keywords = entry.SoftwareSerials.Replace("\r\n", "\n").Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries)
				});
			}
			else
			{
				// Masked case: the whole serial string goes into one password row with the export
				// password and the reveal flag.
				rows.Add(new OverviewRowPassword(Properties.UIResources.lblLicenses, entry.SoftwareSerials, parameters.Password, 
					parameters.Mode != HtmlExportMode.Protected &&
					!Managers.SecurityManager.RevealPasswordDisabled &&
					Managers.SecurityManager.AllowRevealPassword(connection, false)));
			}

			return rows.ToArray();
		}

		public override string ExportToXml(Connection connection)
		{
			// The XML omits the licence count and both dates, and writes each non-empty serial as
			// a Serial node inside Serials.
			DataEntryConnection entry = connection.DataEntry;
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.AppendLine("<Serial>");
			stringBuilder.AppendLine(GetXmlNode("Software", entry.Software));
			stringBuilder.AppendLine(GetXmlNode("Version", entry.SoftwareVersion));
			stringBuilder.AppendLine(GetXmlNode("LicensedTo", entry.SoftwareUserName));
			stringBuilder.AppendLine(GetXmlNode("Email", entry.SoftwareEmail));

			// Remove empty elements
			var licenses = entry.SoftwareSerials.Replace("\r\n", "\n").Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
			stringBuilder.AppendLine("<Serials>");
			foreach (var license in licenses)
			{
				stringBuilder.AppendLine(GetXmlNode("Serial", license));
			}
			stringBuilder.AppendLine("</Serials>");
			stringBuilder.AppendLine("</Serial>");
			return stringBuilder.ToString();
		}

		public override string[] GetCsvColumns(Connection connection)
		{
			// Remove empty elements
			string[] licenses = connection.DataEntry.SoftwareSerials.Replace("\r\n", "\n")
				.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);

			// The column count depends on the entry: four fixed names plus one per serial,
			// numbered from 1, so two serials give SerialNumber1 and SerialNumber2, six columns in
			// all.
			List<string> columns = new List<string>(5 + licenses.Length);

			columns.Add("SerialSoftware");
			columns.Add("SerialVersion");
			columns.Add("SerialLicensedTo");
			columns.Add("SerialEmail");

			for (var i = 0; i < licenses.Length; i++)
			{
				var number = (i + 1).ToString();
				columns.Add("SerialNumber" + number);
			}

			return columns.ToArray();
		}

		public override string[] GetCsvValues(Connection connection)
		{
			var entry = connection.DataEntry;
			
			// Remove empty elements
			var licenses = entry.SoftwareSerials.Replace("\r\n", "\n")
				.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);

			// Must split exactly as GetCsvColumns does so each serial lands under its numbered
			// column.
			List<string> values = new List<string>(5 + licenses.Length);

			values.Add(entry.Software);
			values.Add(entry.SoftwareVersion);
			values.Add(entry.SoftwareUserName);
			values.Add(entry.SoftwareEmail);
			values.AddRange(licenses);

			return values.ToArray();
		}
	}
}

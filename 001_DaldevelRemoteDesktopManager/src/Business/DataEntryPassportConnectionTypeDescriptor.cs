/*
 * Describes the passport data entry kind and turns an entry's passport fields into HTML overview
 * rows, an XML fragment and CSV columns with matching values. The constructor adds one clipboard
 * action, handled by the two private methods at the end. In HTML the passport number is the only
 * field placed in a password row; XML and CSV write it as plain text.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Business
{

	public class DataEntryPassportConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
	{
		public DataEntryPassportConnectionTypeDescriptor()
			: base(Properties.BusinessResources.DataEntryConnectionType_Passport, DataEntryConnectionType.Passport, Managers.SvgNames.Passport)
		{
			// Pairs the copy handler with its enabled check, so the action depends on a non-empty
			// passport number.
			this.ClipboardCustomActionList.Add(new ConnectionCustomAction(Properties.UIResources.butPassportNumber, Managers.SvgNames.Passport, this.OnClipboardPassportNumberExecute, this.OnClipboadPassportIsEnabled));
		}

		public override DataEntryCategory Category => DataEntryCategory.Other;

		public override OverviewRow[] ExportToHtml(Connection connection, HtmlExportParameters parameters)
		{
			// Without parameters there is no export mode or password, so no rows are produced at
			// all.
			if (parameters == null)
			{
				return Array.Empty<OverviewRow>();
			}

			DataEntryConnection entry = connection.DataEntry;

			List<OverviewRow> rows = new List<OverviewRow>();

			// Computed once for the password row; && short-circuits, so AllowRevealPassword is not
			// called in Protected mode or when revealing is disabled.
			var isPasswordValid = parameters.Mode != HtmlExportMode.Protected &&
			                      !Managers.SecurityManager.RevealPasswordDisabled &&
			                      Managers.SecurityManager.AllowRevealPassword(connection, false);

			rows.Add(new OverviewRow { ClassName = "PassportLastName", Label = Properties.UIResources.lblLastName, Value = entry.PassportLastName });
			rows.Add(new OverviewRow { ClassName = "PassportFirstName", Label = Properties.UIResources.lblFirstName, Value = entry.PassportFirstName });
			rows.Add(new OverviewRow { ClassName = "PassportMiddleName", Label = Properties.UIResources.lblMiddleName, Value = entry.PassportMiddleName });
			// Gender and country are turned into display text here, not written as raw enum or
			// code values.
			rows.Add(new OverviewRow { ClassName = "PassportGender", Label = Properties.UIResources.lblGender, Value = Managers.LocalizationManager.GetEnumText<Gender>(entry.PassportGender) });
			// The passport number is the only row built as a password row, given the export
			// password and the reveal flag.
			rows.Add(new OverviewRowPassword(Properties.UIResources.lblPassportNumber, entry.PassportNumber, parameters.Password, isPasswordValid));
			rows.Add(new OverviewRow { ClassName = "PassportExpirationDate", Label = Properties.UIResources.lblExpiration, Value = Managers.HtmlExportManager.GetRowValueDate(entry.PassportExpiration, false) });
			rows.Add(new OverviewRow { ClassName = "PassportCountry", Label = Properties.UIResources.lblCountryOfIssue, Value = Managers.CountryManager.GetCountryName(entry.PassportCountryCode) });

			return rows.ToArray();
		}

		public override string ExportToXml(Connection connection)
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("<Passport>");
			stringBuilder.AppendLine(GetXmlNode("PassportLastName", connection.DataEntry.PassportLastName));
			stringBuilder.AppendLine(GetXmlNode("PassportFirstName", connection.DataEntry.PassportFirstName));
			stringBuilder.AppendLine(GetXmlNode("PassportMiddleName", connection.DataEntry.PassportMiddleName));
			// XML uses Kernel services for gender and country text where the HTML export uses
			// Managers, and ToShortDateString makes the date format follow the current culture.
			stringBuilder.AppendLine(GetXmlNode("PassportGender", Kernel.LocalizationService.GetEnumText<Gender>(connection.DataEntry.PassportGender)));
			stringBuilder.AppendLine(GetXmlNode("PassportNumber", connection.DataEntry.PassportNumber));
			stringBuilder.AppendLine(GetXmlNode("PassportExpirationDate", connection.DataEntry.PassportExpiration.ToShortDateString()));
			stringBuilder.AppendLine(GetXmlNode("PassportCountry", Kernel.CountryService.GetCountryName(connection.DataEntry.PassportCountryCode)));
			stringBuilder.AppendLine("</Passport>");
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Seven fixed column names, in the same order as the seven values from GetCsvValues;
		/// change both together or the CSV columns shift.
		/// </summary>
		public override string[] GetCsvColumns(Connection connection)
		{
			return new[] { "PassportLastName", "PassportFirstName", "PassportMiddleName", "PassportGender", "PassportNumber", "PassportExpirationDate", "PassportCountry" };
		}

		public override string[] GetCsvValues(Connection connection)
		{
			DataEntryConnection entry = connection.DataEntry;
			return new[]
			{
				entry.PassportLastName,
				entry.PassportFirstName,
				entry.PassportMiddleName,
				Kernel.LocalizationService.GetEnumText<Gender>(connection.DataEntry.PassportGender),
				entry.PassportNumber,
				entry.PassportExpiration.ToShortDateString(),
				Kernel.CountryService.GetCountryName(connection.DataEntry.PassportCountryCode)
			};
		}

		private bool OnClipboadPassportIsEnabled(object sender, Connection connection)
		{
			// Disabled when the entry holds no data of this descriptor's type and subtype, or when
			// the passport number is empty.
			if (connection.DataEntry.Find(ConnectionType, SubType) == null)
			{
				return false;
			}

			return !string.IsNullOrEmpty(connection.DataEntry.PassportNumber);
		}

		private bool OnClipboardPassportNumberExecute(object sender, Connection connection)
		{
			// The viewed-password comment is built before the status check and passed with the
			// number to the shared copy helper.
			OpenSessionComment additionalComment = Managers.ConnectionManager.GetMessagePasswordViewed(connection);

			// A false status result stops here: nothing is copied and the action reports false.
			if (!Managers.ConnectionStatusUIManager.ProcessStatus(connection, true))
			{
				return false;
			}

			return CopyToClipboardCustomData(sender, connection, connection.DataEntry.PassportNumber, additionalComment);
		}
	}
}

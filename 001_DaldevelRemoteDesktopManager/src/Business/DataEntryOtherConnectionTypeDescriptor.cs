/*
 * Describes the custom "other" data entry type, whose content is a list of name/value pairs from
 * GetDataEntryOtherValues. HTML renders the pairs as one two-column table, encrypting the values
 * marked protected. XML and CSV emit the pairs in list order. CSV numbers them from 1 and returns
 * null when GetDataEntryConnectionTypeInfo finds nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class DataEntryOtherConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
	{
		public DataEntryOtherConnectionTypeDescriptor() : base(Properties.BusinessResources.DataEntryConnectionType_Custom, DataEntryConnectionType.Other, Managers.SvgNames.Other) { }

		public override DataEntryCategory Category => DataEntryCategory.PasswordAccount;

		public override OverviewRow[] ExportToHtml(Connection connection, HtmlExportParameters parameters)
		{
			if (parameters == null) return Array.Empty<OverviewRow>();

			// Here reveal depends on the mode not being Protected, combined with the same global
			// and per-connection checks.
			var allowReveal = parameters.Mode != HtmlExportMode.Protected
				&& !Managers.SecurityManager.RevealPasswordDisabled
				&& Managers.SecurityManager.AllowRevealPassword(connection, false); 

			// Always returns a single table. Protected values get an entry with the export
			// password and reveal flag, and Value is "Table" only when at least one pair exists.
			var otherValues = connection.DataEntry.GetDataEntryOtherValues();

			return new []
			{
				new OverviewTable
				{
					Headers = new[] { Properties.UIResources.lblName, Properties.UIResources.lblValue },
					Rows = otherValues.Select(x => new[] { new OverviewTable.Entry(x.Name), x.IsProtected ? new OverviewTable.Entry(x.Value, parameters.Password, allowReveal) : new OverviewTable.Entry(x.Value) }).ToArray(),
					Value = otherValues.Any() ? "Table" : string.Empty
				}
			};
		}

		public override string ExportToXml(Connection connection) 
		{
			// With no type info the base XML is returned instead.
			if (GetDataEntryConnectionTypeInfo(connection) == null)
			{
				return base.ExportToXml(connection);
			}

			var otherValues = connection.DataEntry.GetDataEntryOtherValues();
			var xml = new StringBuilder();
			xml.AppendLine("<Other>");
			xml.AppendLine("<Items>");

			// A null list still yields empty Items and Other wrappers.
			if (otherValues != null)
			{
				otherValues.ToList().ForEach(dataEntryOtherValue =>
				{
					xml.AppendLine("<Item>");
					xml.AppendLine(GetXmlNode("OtherName", dataEntryOtherValue.Name));
					xml.AppendLine(GetXmlNode("OtherValue", dataEntryOtherValue.Value));
					xml.AppendLine("</Item>");
				}
				);
			}

			xml.AppendLine("</Items>");
			xml.AppendLine("</Other>");
			return xml.ToString();
		}

		public override string[] GetCsvColumns(Connection connection)
		{
			if (GetDataEntryConnectionTypeInfo(connection) == null)
			{
				return null;
			}

			var otherValues = connection.DataEntry.GetDataEntryOtherValues();
			// Capacity is two slots per pair.
			var cols = new List<string>(otherValues.Length * 2);

			for (var a = 0; a < otherValues.Length; a++)
			{
				// Numbering starts at 1, so two pairs give OtherName1, OtherValue1, OtherName2,
				// OtherValue2.
				var number = (a + 1).ToString();
				cols.Add("OtherName" + number);
				cols.Add("OtherValue" + number);
			}

			return cols.ToArray();
		}

		public override string[] GetCsvValues(Connection connection)
		{
			if (GetDataEntryConnectionTypeInfo(connection) == null)
			{
				return null;
			}

			var otherValues = connection.DataEntry.GetDataEntryOtherValues();
			var values = new List<string>(otherValues.Length * 2);

			// Names and values are interleaved in list order so that each one lines up with the
			// numbered columns built by GetCsvColumns.
			otherValues.ForEach(a =>
			{
				values.Add(a.Name);
				values.Add(a.Value);
			});

			return values.ToArray();

		}
	}
}

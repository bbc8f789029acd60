/*
 * Describes the door-code data entry, which holds a list of location and code pairs read from
 * connection.DataEntry.GetDataEntryDoorCodeValues(). Each export reads that list afresh: HTML gets
 * one two-column overview table, XML gets one Code element per pair, and CSV gets two columns per
 * pair. It is placed in the Additional category.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using Daldevel.Utils;

    public class DataEntryDoorCodeConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public DataEntryDoorCodeConnectionTypeDescriptor()
            : base(
                BusinessResources.DataEntryConnectionType_DoorEntryCode,
                DataEntryConnectionType.DoorEntryCode, SvgNames.Door)
        {

        }

        public override DataEntryCategory Category
        {
            get { return DataEntryCategory.Additional; }
        }

        public override OverviewRow[] ExportToHtml(Connection connection, HtmlExportParameters parameters)
        {

            // A null parameters object yields an empty row array, so this entry adds nothing to
            // the HTML export.
            if (parameters == null)
                return Array.Empty<OverviewRow>();

            // Reveal is allowed only when the export mode is not NoDecrypt, revealing is not
            // disabled globally and AllowRevealPassword accepts this connection; it only affects
            // codes marked protected.
            var allowReveal = parameters.Mode != HtmlExportMode.NoDecrypt &&
                              !SecurityManager.RevealPasswordDisabled &&
                              SecurityManager.AllowRevealPassword(connection, false);
            var items = connection.DataEntry.GetDataEntryDoorCodeValues();

            // One table row per code: the location is always a plain entry, while a protected code
            // becomes a masked entry tied to parameters.Password and allowReveal. Value is "Table"
            // when there is at least one code and empty otherwise.
            var table = new OverviewTable()
                { Headers = new[] { UIResources.lblLocation, UIResources.lblCode },
                    Rows = items.Select(x => new[]
                    {
                        new OverviewTable.Entry(x.DoorLocation, false),
                        x.IsProtected
                            ? new OverviewTable.Entry(x.DoorCode, parameters.Password, allowReveal)
                            : new OverviewTable.Entry(x.DoorCode, false)
                    }).ToArray(),
                    Value = items.Any() ? "Table" : string.Empty
                };

            
            return new[] { table };
        }

        public override string ExportToXml(Connection connection)
        {
            // Custom XML is written only when type info exists for this connection; otherwise the
            // base export is used.
            if (GetDataEntryConnectionTypeInfo(connection) != null)
            {
                var items = connection.DataEntry.GetDataEntryDoorCodeValues();
                var xml = new StringBuilder();
                xml.AppendLine("<DoorCodes>");
                xml.AppendLine("<Codes>");

                // A null list still yields the empty DoorCodes and Codes wrappers.
                if (items != null)
                {
                    items.ToList().ForEach(dataEntryDoorCodeValue =>
                    {
                        xml.AppendLine("<Code>");
                        xml.AppendLine(ExportXmlManager.GetXmlNode("DoorLocation", dataEntryDoorCodeValue.DoorLocation));
                        xml.AppendLine(ExportXmlManager.GetXmlNode("DoorCode", dataEntryDoorCodeValue.DoorCode));
                        xml.AppendLine("</Code>");
                    });
                }

                xml.AppendLine("</Codes>");
                xml.AppendLine("</DoorCodes>");
                return xml.ToString();
            }
            else
            {
                return base.ExportToXml(connection);
            }
        }

        public override string[] GetCsvColumns(Connection connection)
        {
            // Two columns per code, numbered from 1, in the order of GetCsvValues.
            var vals = new List<string>();
            // For two codes this yields DoorLocation1, DoorCode1, DoorLocation2, DoorCode2; no
            // codes gives an empty array.
            for (var i = 1; i <= connection.DataEntry.GetDataEntryDoorCodeValues().Length; i++)
                vals.AddRange(new[] { "DoorLocation" + i, "DoorCode" + i });
            return vals.ToArray();
        }

        public override string[] GetCsvValues(Connection connection)
        {
            if (GetDataEntryConnectionTypeInfo(connection) != null)
            {
                var items = connection.DataEntry.GetDataEntryDoorCodeValues();
                // Capacity is twice the code count since each code adds a location and a code.
                List<String> values = new List<string>(items.Length * 2);
                items.ForEach(a =>
                {
                    values.Add(a.DoorLocation);
                    values.Add(a.DoorCode);
                });

                return values.ToArray();
            }
            // Without type info the method returns null rather than an empty array.
            return null;
        }

        private static string GetHtmlBlock(string className, string value)
        {
            return "<td class=\"value " + className + "\">" + value + "</td>";
        }
    }
}

/*
 * Builds the HTML overview, XML and CSV exports for an alarm data entry, whose data is a list of
 * codes, each holding an employee name, an alarm code and an employee code. All three export paths
 * read the list from GetDataEntryAlarmValues and emit each code's fields in that same order. The
 * XML and CSV paths first check that the entry holds an alarm type record. Without one, XML falls
 * back to the base element and CSV returns null.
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
    public class DataEntryAlarmConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public DataEntryAlarmConnectionTypeDescriptor() : base(BusinessResources.DataEntryConnectionType_Alarm, DataEntryConnectionType.Alarm, SvgNames.Alarm)
        {

        }

		public override DataEntryCategory Category => DataEntryCategory.Company;

		public override OverviewRow[] ExportToHtml(Connection connection, HtmlExportParameters parameters)
        {
            // With no export parameters there is no password or mode to decide reveal rules, so an
            // empty overview is returned.
            if (parameters == null) return Array.Empty<OverviewRow>();

            // Computed once and shared by every row. Database-mode exports never allow reveal,
            // whatever the security settings.
            var allowReveal = parameters.Mode != HtmlExportMode.Database &&
              !SecurityManager.RevealPasswordDisabled &&
              SecurityManager.AllowRevealPassword(connection, false);
            var entries = connection.DataEntry.GetDataEntryAlarmValues();

            return new OverviewRow[] {
                new OverviewTable {
                    // Header order must match the three entries built per row below: name, alarm
                    // code, employee code.
                    Headers = new string[] {
                        UIResources.lblName,
                        UIResources.lblAlarmCode,
                        UIResources.lblEmployeeCode
                    },
                    Rows = entries.Select(x => new OverviewTable.Entry[] {
                        new OverviewTable.Entry(x.Employee, false),
                        new OverviewTable.Entry(x.AlarmCode, parameters.Password, allowReveal),
                        new OverviewTable.Entry(x.EmployeeCode, false)
                    }).ToArray(),
                    Value = (entries.Any()) ? "Table" : string.Empty,
                }
            };
        }

        public override string ExportToXml(Connection connection)
        {
            // GetDataEntryConnectionTypeInfo matches on ConnectionType only, so this branch runs
            // whenever the entry carries an alarm type record.
            if (GetDataEntryConnectionTypeInfo(connection) != null)
            {
                var dataEntryAlarmValues = connection.DataEntry.GetDataEntryAlarmValues();

                StringBuilder xml = new StringBuilder();
                xml.AppendLine("<Alarm>");
                xml.AppendLine("<Codes>");
                if (dataEntryAlarmValues != null)
                {
                    dataEntryAlarmValues.ToList().ForEach(dataEntryAlarmValue =>
                    {
                        xml.AppendLine("<Code>");
                        // GetXmlNode encodes both the element name and the value, so free text in
                        // these fields cannot break the element structure.
                        xml.AppendLine(GetXmlNode("AlarmEmployee", dataEntryAlarmValue.Employee));
                        xml.AppendLine(GetXmlNode("AlarmCode", dataEntryAlarmValue.AlarmCode));
                        xml.AppendLine(GetXmlNode("AlarmEmployeeCode", dataEntryAlarmValue.EmployeeCode));
                        xml.AppendLine("</Code>");
                    }
                    );

                    xml.AppendLine("</Codes>");
                    xml.AppendLine("</Alarm>");
                }
                return xml.ToString();
            }
            else
            {
                return base.ExportToXml(connection);
            }
           
        }

        public override string[] GetCsvColumns(Connection connection)
        {
            if (GetDataEntryConnectionTypeInfo(connection) != null)
            {
                DataEntryAlarmValue[] values = connection.DataEntry.GetDataEntryAlarmValues();
                // Capacity is three columns per code.
                List<String> columns = new List<String>(values.Length * 3);

                for (int i = 0; i < values.Length; i++)
                {
                    // Columns are numbered from one. For two codes the result is AlarmEmployee1,
                    // AlarmCode1, AlarmEmployeeCode1, AlarmEmployee2, AlarmCode2,
                    // AlarmEmployeeCode2.
                    string index = (i + 1).ToString();
                    columns.Add("AlarmEmployee" + index);
                    columns.Add("AlarmCode" + index);
                    columns.Add("AlarmEmployeeCode" + index);
                }

                return columns.ToArray();
            }
            // Null means this entry contributes no CSV columns.
            return null;


        }

        public override string[] GetCsvValues(Connection connection)
        {
                if (GetDataEntryConnectionTypeInfo(connection) != null)
                {
                DataEntryAlarmValue[] values = connection.DataEntry.GetDataEntryAlarmValues();
                List<String> values2 = new List<String>(values.Length * 3);
                // Values are appended in the same per-code triple order as GetCsvColumns, so the
                // Nth value lines up with the Nth column name.
                values.ForEach(a =>
                {
                    values2.Add(a.Employee);
                    values2.Add(a.AlarmCode);
                    values2.Add(a.EmployeeCode);
                });
                return values2.ToArray();                
                }
                else
                {
                    return null;
                }

        }

        private static string GetHtmlBlock(string className, string value) 
            => $"<td class=\"value {className}\">{value}</td>";
    }
}

/*
 * Describes the email account data entry type, with no clipboard actions. The HTML export starts
 * with the identity rows and a spacer. It then adds one table holding a row for each of the POP3,
 * IMAP and SMTP sections that has a host name. The XML export always writes all three sections,
 * and the SMTP section varies with the use-same-as-incoming flag. The CSV export writes 23 columns
 * flat, with values in matching order, whatever the flags say.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class DataEntryEmailAccountConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
	{
		public DataEntryEmailAccountConnectionTypeDescriptor() : base(Properties.BusinessResources.DataEntryConnectionType_EmailAccount, DataEntryConnectionType.EmailAccount, Managers.SvgNames.Email)
		{
		}

		/// <summary>
		/// Returns an empty array for null parameters. S/MIME shows the localized "yes" label when
		/// set and an empty string otherwise.
		/// </summary>
		public override OverviewRow[] ExportToHtml(Connection connection, HtmlExportParameters parameters)
		{
			if (parameters == null) return Array.Empty<OverviewRow>();

			var dataEntry = connection.DataEntry;

			var ret = new List<OverviewRow>
			{
				new OverviewRow { ClassName = "EmailYourName", Label = Properties.UIResources.lblYourName, Value = dataEntry.EmailYourName },
				new OverviewRow { ClassName = "Email", Label = Properties.UIResources.lblEmail, Value = dataEntry.Email },
				new OverviewRow { ClassName = "EmailSMIME", Label = Properties.UIResources.lblUseSMIME, Value = dataEntry.EmailSMIME ? Properties.UIResources.lblYes : string.Empty },
				new OverviewRowSpace()
			};

			var tableRows = new List<OverviewTable.Entry[]>();

			// This one reveal flag is shared by the password cells of all three protocol rows.
			var allowReveal = parameters.Mode != HtmlExportMode.Dynamic
				&& !Managers.SecurityManager.RevealPasswordDisabled
				&& Managers.SecurityManager.AllowRevealPassword(connection, false);

			// Each protocol row holds seven entries. The first is the section label with flag
			// true, and the password entry carries parameters.Password and the reveal flag. A
			// section whose host name is null or empty is left out entirely.
			if (!string.IsNullOrEmpty(dataEntry.EmailPOP3HostName))
			{
				tableRows.Add(new[]
				{
					new OverviewTable.Entry(Properties.UIResources.gbPOP3, true),
					new OverviewTable.Entry(dataEntry.EmailPOP3HostName),
					new OverviewTable.Entry(dataEntry.EmailPOP3Port.ToString()),
					new OverviewTable.Entry(dataEntry.EmailPOP3UserName),
					new OverviewTable.Entry(dataEntry.EmailPOP3Password,parameters.Password, allowReveal),
					new OverviewTable.Entry(dataEntry.EmailPOP3SSL ? Properties.UIResources.lblYes : string.Empty),
					new OverviewTable.Entry(dataEntry.EmailPOP3Authentication.ToString())
				});
			}

			if (!string.IsNullOrEmpty(dataEntry.EmailIMAPHostName))
			{
				tableRows.Add(new[]
				{
					new OverviewTable.Entry(Properties.UIResources.gbIMAP, true),
					new OverviewTable.Entry(dataEntry.EmailIMAPHostName),
					new OverviewTable.Entry(dataEntry.EmailIMAPPort.ToString()),
					new OverviewTable.Entry(dataEntry.EmailIMAPUserName),
					new OverviewTable.Entry(dataEntry.EmailIMAPPassword,parameters.Password, allowReveal),
					new OverviewTable.Entry(dataEntry.EmailIMAPSSL ? Properties.UIResources.lblYes : string.Empty),
					new OverviewTable.Entry(dataEntry.EmailIMAPAuthentication.ToString())
				});
			}

			if (!string.IsNullOrEmpty(dataEntry.EmailSMTPHostName))
			{
				tableRows.Add(new[]
				{
					new OverviewTable.Entry(Properties.UIResources.gbSMTP, true),
					new OverviewTable.Entry(dataEntry.EmailSMTPHostName),
					new OverviewTable.Entry(dataEntry.EmailSMTPPort.ToString()),
					new OverviewTable.Entry(dataEntry.EmailSMTPUserName),
					new OverviewTable.Entry(dataEntry.EmailSMTPPassword,parameters.Password, allowReveal),
					new OverviewTable.Entry(dataEntry.EmailSMTPSSL ? Properties.UIResources.lblYes : string.Empty),
					new OverviewTable.Entry(dataEntry.EmailSMTPAuthentication.ToString())
				});
			}

			// The table is added only when at least one protocol row exists, so Value is always
			// "Table" here. The seven headers are a blank one for the label column plus six,
			// matching the entry count per row.
			if (tableRows.Count>0)
			{
				ret.Add(new OverviewTable
				{
					Headers = new[]
					{
						string.Empty,

						Properties.UIResources.lblPOP3HostName,
						Properties.UIResources.lblPOP3Port,
						Properties.UIResources.lblPOP3UserName,
						Properties.UIResources.lblPOP3Password,
						Properties.UIResources.lblUseSSL,
						Properties.UIResources.lblPOP3Authentication
					},
					Rows = tableRows.ToArray(),
					Value = tableRows.Count>0 ? "Table" : string.Empty
				});
			}

			return ret.ToArray();
		}

		

		/// <summary>
		/// All three sections are written even when their host names are empty. Booleans and enums
		/// are written through ToString, so a bool becomes "True" or "False".
		/// </summary>
		public override string ExportToXml(Connection connection)
		{
			var str = new StringBuilder();

			str.AppendLine("<EmailAccount>");
			str.AppendLine(GetXmlNode("Name", connection.DataEntry.EmailYourName));
			str.AppendLine(GetXmlNode("Email", connection.DataEntry.Email));
			str.AppendLine(GetXmlNode("SMIME", connection.DataEntry.EmailSMIME.ToString()));

			str.AppendLine("<POP3>");
			str.AppendLine(GetXmlNode("HostName", connection.DataEntry.EmailPOP3HostName));
			str.AppendLine(GetXmlNode("Port", connection.DataEntry.EmailPOP3Port.ToString()));
			str.AppendLine(GetXmlNode("UserName", connection.DataEntry.EmailPOP3UserName));
			str.AppendLine(GetXmlNode("Password", connection.DataEntry.EmailPOP3Password));
			str.AppendLine(GetXmlNode("SSL", connection.DataEntry.EmailPOP3SSL.ToString()));
			str.AppendLine(GetXmlNode("Authentication", connection.DataEntry.EmailPOP3Authentication.ToString()));

			str.AppendLine("</POP3>");

			str.AppendLine("<IMAP>");
			str.AppendLine(GetXmlNode("HostName", connection.DataEntry.EmailIMAPHostName));
			str.AppendLine(GetXmlNode("Port", connection.DataEntry.EmailIMAPPort.ToString()));
			str.AppendLine(GetXmlNode("UserName", connection.DataEntry.EmailIMAPUserName));
			str.AppendLine(GetXmlNode("Password", connection.DataEntry.EmailIMAPPassword));
			str.AppendLine(GetXmlNode("SSL", connection.DataEntry.EmailIMAPSSL.ToString()));
			str.AppendLine(GetXmlNode("Authentication", connection.DataEntry.EmailIMAPAuthentication.ToString()));

			str.AppendLine("</IMAP>");

			str.AppendLine("<SMTP>");
			str.AppendLine(GetXmlNode("HostName", connection.DataEntry.EmailSMTPHostName));
			str.AppendLine(GetXmlNode("Port", connection.DataEntry.EmailSMTPPort.ToString()));
			str.AppendLine(GetXmlNode("RequiresAuthentication", connection.DataEntry.EmailSMTPRequiresAuthentication.ToString()));

			// When SMTP reuses the incoming settings, only that flag is written. Otherwise the
			// SMTP user name, password, SSL (under the node name EmailSMTPSSL) and authentication
			// are written.
			if (connection.DataEntry.EmailSMTPUseSamesAsIncoming)
			{
				str.AppendLine(GetXmlNode("UseSamesAsIncoming", connection.DataEntry.EmailSMTPUseSamesAsIncoming.ToString()));
			}
			else
			{
				str.AppendLine(GetXmlNode("UserName", connection.DataEntry.EmailSMTPUserName));
				str.AppendLine(GetXmlNode("Password", connection.DataEntry.EmailSMTPPassword));
				str.AppendLine(GetXmlNode("EmailSMTPSSL", connection.DataEntry.EmailSMTPSSL.ToString()));
				str.AppendLine(GetXmlNode("Authentication", connection.DataEntry.EmailSMTPAuthentication.ToString()));
			}


			str.AppendLine("</SMTP>");

			str.AppendLine("</EmailAccount>");

			return str.ToString();
		}

		/// <summary>
		/// 23 names: 3 identity, 6 POP3, 6 IMAP and 8 SMTP. They must stay aligned with
		/// GetCsvValues.
		/// </summary>
		public override string[] GetCsvColumns(Connection connection)
		{
			return new[] { "EmailYourName", "Email", "EmailSMIME", "EmailPOP3HostName", "EmailPOP3Port", "EmailPOP3UserName", "EmailPOP3Password", "EmailPOP3SSL", "EmailPOP3Authentication",
				"EmailIMAPHostName", "EmailIMAPPort", "EmailIMAPUserName", "EmailIMAPPassword", "EmailIMAPSSL", "EmailIMAPAuthentication",
				"EmailSMTPHostName", "EmailSMTPPort", "EmailSMTPRequiresAuthentication", "EmailSMTPUseSamesAsIncoming", "EmailSMTPUserName", "EmailSMTPPassword", "EmailSMTPSSL", "EmailSMTPAuthentication" };
		}

		/// <summary>
		/// Unlike the XML export, this writes the SMTP credentials even when
		/// EmailSMTPUseSamesAsIncoming is true.
		/// </summary>
		public override string[] GetCsvValues(Connection connection)
		{
			var dataEntry = connection.DataEntry;

			return new[] { dataEntry.EmailYourName, dataEntry.Email, dataEntry.EmailSMIME.ToString(), dataEntry.EmailPOP3HostName, dataEntry.EmailPOP3Port.ToString(), dataEntry.EmailPOP3UserName, dataEntry.EmailPOP3Password, dataEntry.EmailPOP3SSL.ToString(), dataEntry.EmailPOP3Authentication.ToString(),
                dataEntry.EmailIMAPHostName, dataEntry.EmailIMAPPort.ToString(), dataEntry.EmailIMAPUserName, dataEntry.EmailIMAPPassword, dataEntry.EmailIMAPSSL.ToString(), dataEntry.EmailIMAPAuthentication.ToString(),
				dataEntry.EmailSMTPHostName, dataEntry.EmailSMTPPort.ToString(), dataEntry.EmailSMTPRequiresAuthentication.ToString(), dataEntry.EmailSMTPUseSamesAsIncoming.ToString(), dataEntry.EmailSMTPUserName, dataEntry.EmailSMTPPassword, dataEntry.EmailSMTPSSL.ToString(), dataEntry.EmailSMTPAuthentication.ToString() };
		}

		public override DataEntryCategory Category => DataEntryCategory.PasswordAccount;
	}
}

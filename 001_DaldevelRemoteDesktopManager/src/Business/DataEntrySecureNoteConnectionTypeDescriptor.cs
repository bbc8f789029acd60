/*
 * Describes the secure note data entry kind, which counts as general, and exports the note as a
 * single HTML row, an XML Note node or one CSV column. The HTML path picks the text by note type
 * and drops the row when nothing is left; XML and CSV always convert the stored RTF to text.
 */
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;
using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class DataEntrySecureNoteConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
	{
		public DataEntrySecureNoteConnectionTypeDescriptor()
			: base(Properties.BusinessResources.DataEntryConnectionType_SecureNote, DataEntryConnectionType.SecureNote, Managers.SvgNames.SecureNote)
		{
			IsGeneral = true;
		}

		public override OverviewRow[] ExportToHtml(Connection connection, HtmlExportParameters parameters)
		{
			if (parameters == null)
			{
				return Array.Empty<OverviewRow>();
			}
			
			// Note types other than the two cases below keep the stored string unchanged.
			string content = connection.DataEntry.SecureNoteRtf;
			switch (connection.DataEntry.SecureNoteType)
			{
				case SecureNoteType.PlainText:
					// Plain text that looks like RTF is converted; real plain text is blanked in
					// Protected mode, which then yields no row.
					content = StringUtils.IsRtf(connection.DataEntry.SecureNoteRtf) ?
						RtfHelperService.ToText(connection.DataEntry.SecureNoteRtf) :
						parameters.Mode == HtmlExportMode.Protected ? string.Empty : connection.DataEntry.SecureNoteRtf;
					break;
				case SecureNoteType.RichText:
					content = RtfHelperService.ToText(connection.DataEntry.SecureNoteRtf);
					break;
			}

			// Empty or whitespace-only content produces no rows rather than an empty note row.
			if (string.IsNullOrWhiteSpace(content))
			{
				return Array.Empty<OverviewRow>();
			}
			
			// A protected note becomes a password row with the usual reveal flag; otherwise the
			// text is shown directly.
			if (connection.DataEntry.SecureNoteIsProtected)
			{
				return new OverviewRow[]
				{
					new OverviewRowPassword(
						Properties.UIResources.lblNote, 
						content,
						parameters.Password,
						parameters.Mode != HtmlExportMode.Protected &&
						    !Managers.SecurityManager.RevealPasswordDisabled &&
						    Managers.SecurityManager.AllowRevealPassword(connection, false)),
				};
			}
			
			return new OverviewRow[]
			{
				new OverviewRow { ClassName = "Note", Label = Properties.UIResources.lblNote, Value = content }
			};
		}

		public override string ExportToXml(Connection connection)
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.AppendLine("<SecureNote>");
			string text = RtfHelperService.ToText(connection.DataEntry.SecureNoteRtf);
			stringBuilder.AppendLine(ExportXmlManager.GetXmlNode("Note", text));
			stringBuilder.AppendLine("</SecureNote>");
			return stringBuilder.ToString();
		}

		public override string[] GetCsvColumns(Connection connection)
		{
			return new[] { "SecureNote" };
		}

		public override string[] GetCsvValues(Connection connection)
		{
			DataEntryConnection entry = connection.DataEntry;
			var text = RtfHelperService.ToText(entry.SecureNoteRtf);
			return new[] { text };
		}

		/// <summary>
		/// Wraps the value in pre inside nested divs so the note keeps its line breaks.
		/// </summary>
		private static string GetHtmlBlock(string className, string labelValue, string value)
		{
			return $"<div><div class=\"label {className}\">{labelValue}</div><div class=\"value {className}\"><pre>{value}</pre></div></div>";
		}
	}
}

/*
 * Describes one terminal syntax-highlighting rule: the keyword or pattern to match, how it matches
 * (case, whole word, regex), its colours, underline and sort order. The rule is stored through
 * XmlSerializer, while localized colour names and a display name are computed on read and never
 * saved.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.Options
{
	[Serializable()]
	[XmlSerializerAssembly("Core.XmlSerializers")]
	public class SyntaxHighlightingItem
	{
		/// <summary>
		/// Constructor values equal the DefaultValue attributes, so members left out of the XML
		/// because they held the default come back with the same values.
		/// </summary>
		public SyntaxHighlightingItem()
		{
			this.Name = string.Empty;
			this.ID = string.Empty;
			this.ForegroundColor = TerminalSyntaxHighlightingColorValue.Black;
			this.BackgroundColor = TerminalSyntaxHighlightingColorValue.White;
			this.IsCompleteWord = true;
			this.Keyword = string.Empty;
			this.SortOrder = -1;
		}

		[DefaultValue(typeof(TerminalSyntaxHighlightingColorValue), "White")]
		public TerminalSyntaxHighlightingColorValue BackgroundColor { get; set; }

		[XmlIgnore]
		public string BackgroundString
		{
			// Localized display text for the colour; XmlIgnore keeps it out of the saved settings.
			get { return LocalizationService.GetEnumText(this.BackgroundColor); }
		}

		[DefaultValue(typeof(TerminalSyntaxHighlightingColorValue), "Black")]
		public TerminalSyntaxHighlightingColorValue ForegroundColor { get; set; }

		[XmlIgnore]
		public string ForegroundString
		{
			get { return LocalizationService.GetEnumText(this.ForegroundColor); }
		}

		[DefaultValue("")]
		public string ID { get; set; }

		[DefaultValue(typeof(bool), "false")]
		public bool IsCaseSensitive { get; set; }

		[DefaultValue(typeof(bool), "true")]
		public bool IsCompleteWord { get; set; }

		[DefaultValue(typeof(bool), "false")]
		public bool IsRegex { get; set; }

		[DefaultValue(typeof(bool), "false")]
		public bool IsUnderlined { get; set; }

		[DefaultValue("")]
		public string Keyword { get; set; }

		[DefaultValue("")]
		public string Name { get; set; }

		public string NameString
		{
			get
			{
				if (!string.IsNullOrEmpty(this.Name))
					return this.Name;
				// With no name, the keyword is shown instead, with each CRLF turned into ", "
				// after ReplaceXmlLine, so a multi-line keyword list fits on one line.
				return this.Keyword.ReplaceXmlLine().Replace("\r\n", ", ");
			}
		}

		[DefaultValue(typeof(int), "-1")]
		public int SortOrder { get; set; }
	}
}

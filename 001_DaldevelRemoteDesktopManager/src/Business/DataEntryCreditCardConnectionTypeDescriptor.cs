/*
 * Defines the credit card data entry type. It reads the card fields of a connection's DataEntry
 * and renders them three ways: HTML overview rows, an XML fragment, and CSV columns with values in
 * matching order. The constructor registers one clipboard action that copies the card number. That
 * action pairs an enablement check with an execute handler, and the handler copies nothing unless
 * the connection status check passes. In the HTML export every sensitive field becomes a password
 * row, and all of those rows share one decryption key and one reveal decision.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class DataEntryCreditCardConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
	{
		/// <summary>
		/// The base receives the display label, the DataEntryConnectionType value and the icon
		/// name; the custom action gets its own label and icon plus the execute and enabled
		/// delegates defined below.
		/// </summary>
		public DataEntryCreditCardConnectionTypeDescriptor() : base(Properties.BusinessResources.DataEntryConnectionType_CreditCard, DataEntryConnectionType.CreditCard, Managers.SvgNames.CreditCard)
		{
			this.ClipboardCustomActionList.Add(new ConnectionCustomAction(Properties.UIResources.butCreditCardNumber, Managers.SvgNames.CreditCard, this.OnClipboardCreditCardExecute, this.OnClipboadCreditCardIsEnabled));
			this.IsGeneral = true;
		}

		/// <summary>
		/// Returns an empty array when parameters is null, before connection is touched. Otherwise
		/// the row order is owner, type, eight password rows, issuing bank, then the two phone
		/// rows.
		/// </summary>
		public override OverviewRow[] ExportToHtml(Connection connection, HtmlExportParameters parameters)
		{
			if (parameters == null) return Array.Empty<OverviewRow>();

			var dataEntry = connection.DataEntry;

			var ret = new List<OverviewRow>
			{
				new OverviewRow { ClassName = "CreditCardOwner", Label = Properties.UIResources.lblCardOwner, Value = dataEntry.CreditCardOwner },
				new OverviewRow { ClassName = "CreditCardType", Label = Properties.UIResources.lblCardType, Value = dataEntry.CreditCardType }
			};

			// A date is built only when its year is non-empty, for example month "03" and year
			// "2027" give "03-2027". An empty year yields an empty string even if the month is
			// set.
			var ccValidFrom = string.Empty;
			if (!string.IsNullOrEmpty(connection.DataEntry.CreditCardValidFromYear))
			{
				ccValidFrom = $"{connection.DataEntry.CreditCardValidFromMonth}-{connection.DataEntry.CreditCardValidFromYear}";
			}

			var ccExpiration = string.Empty;
			if (!string.IsNullOrEmpty(connection.DataEntry.CreditCardExpirationYear))
			{
				ccExpiration = $"{connection.DataEntry.CreditCardExpirationMonth}-{connection.DataEntry.CreditCardExpirationYear}";
			}

			// Revealing is allowed only outside Dynamic mode, when reveal is not globally
			// disabled, and when the per-connection check agrees. It is computed once and applied
			// to all eight protected rows.
			var decryptionKey = parameters.Password;
			var allowReveal = parameters.Mode != HtmlExportMode.Dynamic
				&& !Managers.SecurityManager.RevealPasswordDisabled
				&& Managers.SecurityManager.AllowRevealPassword(connection, false);

			// The valid-from and expiration strings also go through OverviewRowPassword, so they
			// receive the same key and reveal flag as the card number.
			ret.Add(new OverviewRowPassword(Properties.UIResources.lblCardNumber, dataEntry.CreditCardNumber, decryptionKey, allowReveal));
			ret.Add(new OverviewRowPassword(Properties.UIResources.lblValidFrom, ccValidFrom, decryptionKey, allowReveal));
			ret.Add(new OverviewRowPassword(Properties.UIResources.lblExpiration, ccExpiration, decryptionKey, allowReveal));
			ret.Add(new OverviewRowPassword(Properties.UIResources.lblValidationCVC, dataEntry.CreditCardSecurity, decryptionKey, allowReveal));
			ret.Add(new OverviewRowPassword(Properties.UIResources.lblPIN, dataEntry.CreditCardPin, decryptionKey, allowReveal));
			ret.Add(new OverviewRowPassword(Properties.UIResources.lblPassword, dataEntry.CreditCardPassword, decryptionKey, allowReveal));
			ret.Add(new OverviewRowPassword(Properties.UIResources.lblVerifiedBy, dataEntry.CreditCardVerifiedBy, decryptionKey, allowReveal));
			ret.Add(new OverviewRowPassword(Properties.UIResources.lblSecureCode, dataEntry.CreditCardSecureCode, decryptionKey, allowReveal));

			ret.Add(new OverviewRow { ClassName = "CreditCardIssuingBank", Label = Properties.UIResources.lblIssuingBank, Value = dataEntry.CreditCardIssuingBank });
			// Href is "tel:" plus the raw phone value, so an empty phone gives just "tel:".
			ret.Add(new OverviewRowHref { ClassName = "CreditCardCustomerServicePhone", Label = Properties.UIResources.lblCustomerServicePhone, Value = dataEntry.CreditCardCustomerServicePhone, Href = "tel:" + dataEntry.CreditCardCustomerServicePhone, ButtonSvg = Managers.ImageResources.GetSvgRaw(Managers.SvgNames.Telephone, Managers.ImagePaletteType.PhoneNumber) });
			ret.Add(new OverviewRowHref { ClassName = "CreditCardInternationalServicePhone", Label = Properties.UIResources.lblInternationalServicePhone, Value = dataEntry.CreditCardInternationalServicePhone, Href = "tel:" + dataEntry.CreditCardInternationalServicePhone, ButtonSvg = Managers.ImageResources.GetSvgRaw(Managers.SvgNames.Telephone, Managers.ImagePaletteType.PhoneNumber) });

			return ret.ToArray();
		}

		/// <summary>
		/// Writes seven child nodes inside a CreditCard element. Expiration here is always month +
		/// "-" + year, so two empty fields produce "-" rather than an empty value.
		/// </summary>
		public override string ExportToXml(Connection connection)
		{
			var str = new StringBuilder();

			str.AppendLine("<CreditCard>");

			str.AppendLine(GetXmlNode("CreditCardOwner", connection.DataEntry.CreditCardOwner));
			str.AppendLine(GetXmlNode("CreditCardType", connection.DataEntry.CreditCardType));
			str.AppendLine(GetXmlNode("CreditCardNumber", connection.DataEntry.CreditCardNumber));
			str.AppendLine(GetXmlNode("CreditCardExpiration", connection.DataEntry.CreditCardExpirationMonth + "-" + connection.DataEntry.CreditCardExpirationYear));
			str.AppendLine(GetXmlNode("CreditCardSecurity", connection.DataEntry.CreditCardSecurity));
			str.AppendLine(GetXmlNode("CreditCardPIN", connection.DataEntry.CreditCardPin));
			str.AppendLine(GetXmlNode("CreditCardPassword", connection.DataEntry.CreditCardPassword));

			str.AppendLine("</CreditCard>");

			return str.ToString();
		}

		/// <summary>
		/// Seven column names; their order must stay index-for-index aligned with GetCsvValues.
		/// </summary>
		public override string[] GetCsvColumns(Connection connection)
		{
			return new[] { "CreditCardOwner", "CreditCardType", "CreditCardNumber", "CreditCardExpiration", "CreditCardSecurity", "CreditCardPIN", "CreditCardPassword" };
		}

		/// <summary>
		/// Expiration uses the same unconditional month-year concatenation as the XML export.
		/// </summary>
		public override string[] GetCsvValues(Connection connection)
		{
			var dataEntry = connection.DataEntry;

			return new[] { dataEntry.CreditCardOwner, dataEntry.CreditCardType, dataEntry.CreditCardNumber, dataEntry.CreditCardExpirationMonth + "-" + dataEntry.CreditCardExpirationYear, dataEntry.CreditCardSecurity, dataEntry.CreditCardPin, dataEntry.CreditCardPassword };
		}

		/// <summary>
		/// Enabled only when DataEntry.Find matches this descriptor's type and subtype and the card
		/// number is non-empty.
		/// </summary>
		private bool OnClipboadCreditCardIsEnabled(object sender, Connection connection)
		{
			return connection.DataEntry.Find(this.ConnectionType, SubType) != null && !string.IsNullOrEmpty(connection.DataEntry.CreditCardNumber);
		}


		/// <summary>
		/// The viewed-password message is fetched before the status check. If ProcessStatus returns
		/// false, nothing is copied and false is returned; otherwise the message is passed along
		/// with the card number to CopyToClipboardCustomData.
		/// </summary>
		private bool OnClipboardCreditCardExecute(object sender, Connection connection)
		{
			var comment = Managers.ConnectionManager.GetMessagePasswordViewed(connection);

			if (!Managers.ConnectionStatusUIManager.ProcessStatus(connection, true))
			{
				return false;
			}

			return CopyToClipboardCustomData(sender, connection, connection.DataEntry.CreditCardNumber, comment);
		}
	}
}

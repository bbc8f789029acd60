/*
 * Holds the settings of a data entry in one flat class, with fields for every kind of entry: bank,
 * credit card, email, passport, safe deposit, software, wallet, web and Wi-Fi.
 * `ConnectionTypeInfos` lists the kinds an entry holds; `HasType` and `Find` look them up there.
 * Its arrays start empty, but assignment or deserialization can set them to null, so readers go
 * through the `Get…Values` methods, which fall back to an empty array. `SoftwareSerials` turns
 * null into an empty string.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of a data entry.
    /// </summary>
    [Serializable]
    public class DataEntryConnection
    {
        public string Url { get; set; }

        /// <summary>
        /// Starts empty so a new entry has no alarm codes rather than null. A null assigned later
        /// stays null, and `GetDataEntryAlarmValues` covers that case.
        /// </summary>
        public DataEntryAlarmValue[] AlarmValues { get; set; } = new DataEntryAlarmValue[0];

        public string BankAccountAddress { get; set; }

        public string BankAccountNumber { get; set; }

        public string BankAccountOwner { get; set; }

        public string BankAccountType { get; set; }

        public string BankBranch { get; set; }

        public string BankContact { get; set; }

        public string BankName { get; set; }

        public string BankPhone { get; set; }

        public string BankPin { get; set; }

        public string BankRoutingNumber { get; set; }

        public string BankSWIFT { get; set; }

        /// <summary>
        /// The types the entry holds.
        /// </summary>
        public DataEntryConnectionTypeInfo[] ConnectionTypeInfos { get; set; } = new DataEntryConnectionTypeInfo[0];

        /// <summary>
        /// The same list as <see cref="ConnectionTypeInfos"/>.
        /// </summary>
        [XmlIgnore]
        public DataEntryConnectionTypeInfo[] ConnectionTypes
        {
            // `ConnectionTypes` has no storage of its own and is marked `XmlIgnore`, so the list
            // is written once in XML, under `ConnectionTypeInfos`. Setting either property
            // replaces the same array.
            get => this.ConnectionTypeInfos;
            set => this.ConnectionTypeInfos = value;
        }

        public string CreditCardCustomerServicePhone { get; set; }

        public string CreditCardExpirationMonth { get; set; }

        public string CreditCardExpirationYear { get; set; }

        public string CreditCardInternationalServicePhone { get; set; }

        public string CreditCardIssuingBank { get; set; }

        public string CreditCardNumber { get; set; }

        public string CreditCardOwner { get; set; }

        public string CreditCardPassword { get; set; }

        public string CreditCardPin { get; set; }

        public string CreditCardSecureCode { get; set; }

        public string CreditCardSecurity { get; set; }

        public string CreditCardType { get; set; }

        public string CreditCardValidFromMonth { get; set; }

        public string CreditCardValidFromYear { get; set; }

        public string CreditCardVerifiedBy { get; set; }

        /// <summary>
        /// Starts with an instance so `PublicAddress` can be read on a new entry without a null
        /// check. A null assigned afterwards is not replaced.
        /// </summary>
        public CryptocurrencyStorageConnection CryptocurrencyStorage { get; set; } = new CryptocurrencyStorageConnection();

        public string Domain { get; set; }

        public DataEntryDoorCodeValue[] DoorCodeValues { get; set; } = new DataEntryDoorCodeValue[0];

        public string Email { get; set; }

        public EmailAuthentication EmailIMAPAuthentication { get; set; }

        public string EmailIMAPHostName { get; set; }

        public string EmailIMAPPassword { get; set; }

        public int EmailIMAPPort { get; set; }

        public bool EmailIMAPSSL { get; set; }

        public string EmailIMAPUserName { get; set; }

        public EmailAuthentication EmailPOP3Authentication { get; set; }

        public string EmailPOP3HostName { get; set; }

        public string EmailPOP3Password { get; set; }

        public int EmailPOP3Port { get; set; }

        public bool EmailPOP3SSL { get; set; }

        public string EmailPOP3UserName { get; set; }

        public bool EmailSMIME { get; set; }

        public EmailAuthentication EmailSMTPAuthentication { get; set; }

        public string EmailSMTPHostName { get; set; }

        public string EmailSMTPPassword { get; set; }

        public int EmailSMTPPort { get; set; }

        public bool EmailSMTPRequiresAuthentication { get; set; }

        public bool EmailSMTPSSL { get; set; }

        /// <summary>
        /// The outgoing server signs in with the incoming server's credentials.
        /// </summary>
        public bool EmailSMTPUseSamesAsIncoming { get; set; }

        public string EmailSMTPUserName { get; set; }

        public string EmailYourName { get; set; }

        /// <summary>
        /// `GetEquivalentUrlDescription` skips null items and empty addresses. For example, items
        /// `"a.com"`, null and `"b.com"` give `"a.com, b.com"`, and a null array gives an empty
        /// string.
        /// </summary>
        public EquivalentUrlItem[] EquivalentUrlItems { get; set; } = new EquivalentUrlItem[0];

        public DataEntryOtherValue[] OtherValues { get; set; } = new DataEntryOtherValue[0];

        public string PassportCountryCode { get; set; }

        /// <summary>
        /// A plain `DateTime`, so an unset passport expiration reads as `DateTime.MinValue`. The
        /// software dates below are nullable instead, and read as null when unset.
        /// </summary>
        public DateTime PassportExpiration { get; set; }

        public string PassportFirstName { get; set; }

        public Gender PassportGender { get; set; }

        public string PassportLastName { get; set; }

        public string PassportMiddleName { get; set; }

        public string PassportNumber { get; set; }

        public string Password { get; set; }

        public string PrivateVaultSearchString { get; set; }

        public string SafeDepositAddress { get; set; }

        public string SafeDepositBoxNumber { get; set; }

        public string SafeDepositCustomerServiceNumber { get; set; }

        public string SafeDepositInstitution { get; set; }

        public string SafeDepositPasscode { get; set; }

        public bool SecureNoteIsProtected { get; set; }

        public string SecureNoteRtf { get; set; }

        public SecureNoteType SecureNoteType { get; set; }

        public string Software { get; set; }

        public string SoftwareEmail { get; set; }

        public DateTime? SoftwareExpiration { get; set; }

        /// <summary>
        /// True shows the serials in clear; otherwise they are masked.
        /// </summary>
        public DefaultBoolean SoftwareHidden { get; set; }

        public int SoftwareLicenseCount { get; set; }

        public DateTime? SoftwarePurchase { get; set; }

        /// <summary>
        /// The serials, one a line; never null.
        /// </summary>
        public string SoftwareSerials
        {
            // Reading never yields null, because both the setter and the field's initial value
            // keep the text non-null. Callers can split it into lines without a check.
            get => this.softwareSerials;
            // Null becomes an empty string. For example, after `SoftwareSerials = null`, reading
            // the property returns `""`.
            set => this.softwareSerials = value ?? string.Empty;
        }

        /// <summary>
        /// Initialised to empty so a new instance, or one whose XML lacks the value, also keeps the
        /// never-null rule.
        /// </summary>
        private string softwareSerials = string.Empty;

        public string SoftwareUserName { get; set; }

        public string SoftwareVersion { get; set; }

        public string UserName { get; set; }

        public string WalletDriverLicense { get; set; }

        public string WalletMembership { get; set; }

        public string WalletSocialSecurityNumber { get; set; }

        public string WebDomain { get; set; }

        public string WebPassword { get; set; }

        /// <summary>
        /// Only users allowed to reveal passwords may see the web password.
        /// </summary>
        public bool WebPasswordForAdministrator { get; set; }

        public string WebUserName { get; set; }

        public string WifiAirPortId { get; set; }

        public string WifiAttachedStoragePassword { get; set; }

        public string WifiBaseStationName { get; set; }

        public string WifiBaseStationPassword { get; set; }

        public string WifiNetworkName { get; set; }

        public string WifiServerIpAddress { get; set; }

        public string WifiSupportPhoneNumber { get; set; }

        public string WifiWirelessNetworkPassword { get; set; }

        public WifiSecurity WifiWirelessSecurity { get; set; }

        /// <summary>
        /// The addresses of the items joined with ", ".
        /// </summary>
        public static string GetEquivalentUrlDescription(EquivalentUrlItem[] items)
            => items == null ? string.Empty : string.Join(", ", items.Where(item => !string.IsNullOrEmpty(item?.Url)).Select(item => item.Url));

        /// <summary>
        /// The type info of the entry with this type and sub-type (compared without case), or null.
        /// </summary>
        public DataEntryConnectionTypeInfo Find(DataEntryConnectionType connectionType, string subConnectionType)
            => this.ConnectionTypeInfos?.FirstOrDefault(info => info.DataEntryConnectionType == connectionType
                && string.Equals(info.SubConnectionType ?? string.Empty, subConnectionType ?? string.Empty, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// Returns a new empty array when the field is null, without storing it back. Code that
        /// writes into the returned array changes nothing in that case, so new values must be
        /// assigned to the property.
        /// </summary>
        public DataEntryAlarmValue[] GetDataEntryAlarmValues() => this.AlarmValues ?? new DataEntryAlarmValue[0];

        public DataEntryDoorCodeValue[] GetDataEntryDoorCodeValues() => this.DoorCodeValues ?? new DataEntryDoorCodeValue[0];

        /// <summary>
        /// Like the alarm and door code getters, this one lets callers enumerate the values without
        /// checking for null.
        /// </summary>
        public DataEntryOtherValue[] GetDataEntryOtherValues() => this.OtherValues ?? new DataEntryOtherValue[0];

        /// <summary>
        /// A null `ConnectionTypeInfos` makes `?.Any` null, and `== true` turns that into false.
        /// The sub-type is ignored here, unlike in `Find`. `Find` treats a null sub-type as `""`
        /// and compares without case, so a stored `"Gmail"` matches `"gmail"`. Because `Web` and
        /// `WebCredential` share one value, `HasType(WebCredential)` is true for an entry holding
        /// `Web`.
        /// </summary>
        public bool HasType(DataEntryConnectionType connectionType)
            => this.ConnectionTypeInfos?.Any(info => info.DataEntryConnectionType == connectionType) == true;

        /// <summary>
        /// An enum with no initializer, so a new or deserialized entry without this value opens
        /// with the first member, `Show`.
        /// </summary>
        public DataEntryAction DefaultAction { get; set; }
        /// <summary>
        /// The security questions of the site of a web entry, with their answers.
        /// </summary>
        public SecurityQuestionItem[] SecurityQuestions { get; set; } = new SecurityQuestionItem[0];
    }
}

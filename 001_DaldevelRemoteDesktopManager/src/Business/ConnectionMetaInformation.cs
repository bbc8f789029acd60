/*
 * Holds an entry's extra details as plain settable properties with no logic of their own: a
 * contact's name and addresses, account credentials, the server's home and management pages, an
 * expiration, five titled custom fields, and the password and recovery-code lists. Because the
 * class is marked serializable, every backing field is written out whenever the object is
 * serialized, so any property added here joins that output.
 */
using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The information kept about an entry: contact details and the server's web pages.
    /// </summary>
    [Serializable]
    public class ConnectionMetaInformation
    {
        public string Address { get; set; }

        public string Cell { get; set; }

        public string City { get; set; }

        public string Company { get; set; }

        public string ContactDomain { get; set; }

        /// <summary>
        /// This is a plain string like its neighbours, so it is serialized with them and gets no
        /// special handling in this class.
        /// </summary>
        public string ContactPassword { get; set; }

        public string ContactUsername { get; set; }

        public string Country { get; set; }

        public string Email { get; set; }

        /// <summary>
        /// Nullable, so an entry can have no expiration at all, which null keeps apart from any
        /// date.
        /// </summary>
        public DateTime? Expiration { get; set; }

        public string Fax { get; set; }

        public string FirstName { get; set; }

        public Gender Gender { get; set; }

        public string LastName { get; set; }

        /// <summary>
        /// The earlier passwords of the entry, the latest change first.
        /// </summary>
        public PasswordHistory[] PasswordHistory { get; set; }

        public string Phone { get; set; }

        public string ServerHomePageUrl { get; set; }

        public string ServerRemoteManagementUrl { get; set; }

        public string Skype { get; set; }

        public string State { get; set; }

        public string Title { get; set; }

        public string Website { get; set; }

        public string WorkPhone { get; set; }

        public string ZipCode { get; set; }

        public DefaultBoolean AllowMultipleConnections { get; set; }

        public bool CustomField1Hidden { get; set; }

        public string CustomField1Title { get; set; }

        public string CustomField1Value { get; set; }

        public bool CustomField2Hidden { get; set; }

        public string CustomField2Title { get; set; }

        public string CustomField2Value { get; set; }

        public bool CustomField3Hidden { get; set; }

        public string CustomField3Title { get; set; }

        public string CustomField3Value { get; set; }

        /// <summary>
        /// Fields 4 and 5 have no Hidden flag, unlike fields 1 to 3, so they carry only a title and
        /// a value.
        /// </summary>
        public string CustomField4Title { get; set; }

        public string CustomField4Value { get; set; }

        public string CustomField5Title { get; set; }

        public string CustomField5Value { get; set; }

        /// <summary>
        /// The recovery codes of the account the entry's one-time password is for.
        /// </summary>
        public RecoveryCodeItem[] OTPRecoveryCodes { get; set; }
    }
}

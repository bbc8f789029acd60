using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of a credential entry, and the credential settings of other entries.
    /// </summary>
    [Serializable]
    public class CredentialsConnection
    {
        public CredentialResolverConnectionType CredentialType { get; set; }

        public PrivateKeySource PrivateKeyType { get; set; }

        public SecretServerCredentialMode SecretServerCredentialMode { get; set; }

        public KeeperPrivateKeyType KeeperPrivateKeyType { get; set; }

        public string APIID { get; set; }

        public string APIKey { get; set; }

        public string APIUrl { get; set; }

        /// <summary>
        /// The sub-kind of <see cref="CredentialType"/>, e.g. the service of an outside vault.
        /// </summary>
        public string ConnectionSubType { get; set; }

        public string KeeperPrivateKeyCustomFieldName { get; set; }

        /// <summary>
        /// A phrase that helps remember the password.
        /// </summary>
        public string MnemonicPassword { get; set; }

        /// <summary>
        /// The accounts of a password-list credential.
        /// </summary>
        public PasswordListItem[] PasswordList { get; set; }

        public PasswordListSortPriority PasswordListSortPriority { get; set; }

        public string PrivateKeyData { get; set; }

        public string PrivateKeyFileName { get; set; }

        public string PrivateKeyOverridePassword { get; set; }

        public string PrivateKeyOverrideUsername { get; set; }

        public string PrivateKeyPassPhrase { get; set; }

        public bool PrivateKeyPromptForPassPhrase { get; set; }

        public string TenantID { get; set; }

        public CredentialEntryAction DefaultAction { get; set; }
        /// <summary>
        /// The Bitwarden entry the credentials come from, and how its vault is reached.
        /// </summary>
        public string BitwardenAccountId { get; set; }

        public string BitwardenAccountName { get; set; }

        public bool BitwardenAlwaysPromptForPassword { get; set; }

        public bool BitwardenAlwaysPromptWithList { get; set; }

        public BitwardenAuthenticationMode BitwardenAuthenticationMode { get; set; }

        public string BitwardenClientID { get; set; }

        public string BitwardenClientSecret { get; set; }

        /// <summary>
        /// The server address when <see cref="BitwardenHostMode"/> is SelectHost.
        /// </summary>
        public string BitwardenCustomUrl { get; set; }

        public string BitwardenEmail { get; set; }

        public BitwardenHostMode BitwardenHostMode { get; set; }

        public string BitwardenPassword { get; set; }

        public bool BitwardenUseMyAccountSettings { get; set; }

        /// <summary>
        /// A connection-string credential: the database, its data provider and the string.
        /// </summary>
        public string ConnectionString { get; set; }

        public ConnectionStringDataProviderType DataProviderType { get; set; }

        public ConnectionStringDataSourceType DataSourceType { get; set; }

        /// <summary>
        /// A CyberArk AIM credential: the web service and where the object is in the vault.
        /// </summary>
        public string CyberArkAimFolder { get; set; }

        public string CyberArkAimObject { get; set; }

        public string CyberArkAimSafeName { get; set; }

        public string CyberArkAimUrl { get; set; }

        public bool CyberArkAimUseMyAccountSettings { get; set; }

        /// <summary>
        /// The browser-filler settings of web vault credentials.
        /// </summary>
        public string LastPassName { get; set; }

        public WebBrowserApplication WebBrowserApplication { get; set; }

        public int WebFillerPort { get; set; }

        /// <summary>
        /// A 1Password credential: the account, how it is reached and the entry picked in it.
        /// </summary>
        public string OnePasswordAccountId { get; set; }

        public string OnePasswordAccountName { get; set; }

        public bool OnePasswordAlwaysPromptForPassword { get; set; }

        public string OnePasswordDatabase { get; set; }

        public string OnePasswordDatabasePassword { get; set; }

        public OnePasswordModeType OnePasswordMode { get; set; }

        public string OnePasswordName { get; set; }

        public string OnePasswordSecretKey { get; set; }

        public bool OnePasswordUseMyAccountSettings { get; set; }

        public string OnePasswordUsername { get; set; }

        public string OnePasswordUuid { get; set; }

        public string OnePasswordVaultID { get; set; }

        /// <summary>
        /// The field of the 1Password entry that holds the domain.
        /// </summary>
        public string OnePasswordWebDomainField { get; set; }

        public OnePasswordWebEndpoint OnePasswordWebEndpoint { get; set; }

        public OnePasswordWebHostMode OnePasswordWebHostMode { get; set; }

        public string OnePasswordWebUrl { get; set; }

        /// <summary>
        /// The user picks the entry from a list each time the credentials are used.
        /// </summary>
        public bool PromptForCredential { get; set; }

        /// <summary>
        /// The UID of the Keeper record the entry takes its credentials from.
        /// </summary>
        public string KeeperAccountId { get; set; }

        public string KeeperAccountName { get; set; }

        public bool KeeperAlwaysPromptForPassword { get; set; }

        public bool KeeperAlwaysPromptWithList { get; set; }

        public string KeeperEnterpriseDomain { get; set; }

        public KeeperLoginType KeeperLoginType { get; set; }

        public string KeeperPassword { get; set; }

        public bool KeeperUseAlternatePassword { get; set; }

        public bool KeeperUseMyAccountSettings { get; set; }

        public string KeeperUsername { get; set; }
    }
}

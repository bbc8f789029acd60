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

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
    }
}

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An API key credential: the API ID stands as user name and the key as password.
    /// </summary>
    public class CredentialApiKeyResolver : CredentialResolver
    {
        public CredentialApiKeyResolver(CredentialsConnection credentialsConnection)
            : base(credentialsConnection)
        {
        }

        public override global::RemoteDesktopManager.AddOn.CredentialInfo Resolve()
            => new global::RemoteDesktopManager.AddOn.CredentialInfo
            {
                UserName = this.CredentialsConnection.APIID,
                Password = this.CredentialsConnection.APIKey,
            };
    }
}

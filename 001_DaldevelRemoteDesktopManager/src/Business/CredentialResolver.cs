namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Gives the credentials of a credential entry from where its type keeps them.
    /// </summary>
    public abstract class CredentialResolver
    {
        protected CredentialResolver(CredentialsConnection credentialsConnection)
        {
            this.CredentialsConnection = credentialsConnection;
        }

        public CredentialsConnection CredentialsConnection { get; }

        public abstract global::RemoteDesktopManager.AddOn.CredentialInfo Resolve();
    }
}

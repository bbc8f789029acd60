using System.Linq;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A Keeper credential: signs in to the vault the entry names and gives the login and password
    /// of its record; null when the sign-in is given up or the record is gone.
    /// </summary>
    public class CredentialKeeperResolver : CredentialResolver
    {
        public CredentialKeeperResolver(CredentialsConnection credentialsConnection)
            : base(credentialsConnection)
        {
        }

        public override global::RemoteDesktopManager.AddOn.CredentialInfo Resolve()
        {
            var credentials = this.CredentialsConnection;
            var username = credentials.KeeperLoginType == KeeperLoginType.Sso ? credentials.KeeperEnterpriseDomain : credentials.KeeperUseMyAccountSettings ? DataSourceManager.UserSettings.KeeperUsername : credentials.KeeperUsername;
            var password = credentials.KeeperLoginType == KeeperLoginType.Sso ? string.Empty : credentials.KeeperUseMyAccountSettings ? DataSourceManager.UserSettings.KeeperPassword : credentials.KeeperPassword;
            var (_, records) = KeeperManager.GetAccounts(credentials.KeeperLoginType, username, password, credentials.KeeperUseAlternatePassword, null);
            var record = records?.FirstOrDefault(r => r.Uid == credentials.KeeperAccountId);
            return record == null ? null : new global::RemoteDesktopManager.AddOn.CredentialInfo { UserName = record.Login, Password = record.Password };
        }
    }
}

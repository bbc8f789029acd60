using KeeperSecurity.Vault;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A Keeper record as the credential settings list and use it.
    /// </summary>
    public interface IKeeperRecord
    {
        bool ContainsOTP { get; }

        FolderNode Folder { get; set; }

        string Login { get; }

        OTPInfo OTPInfo { get; }

        string Password { get; }

        string Title { get; }

        string Uid { get; }

        DataPrivateKey GetPrivateKey(CredentialsConnection credentialsConnection);
    }
}

namespace Daldevel.RemoteDesktopManager.Kernel
{
    using Bitwarden.Server;

    /// <summary>
    /// The Bitwarden item the user picked, or that the user cancelled.
    /// </summary>
    public interface ISelectBitwardenPasswordEntryResult
    {
        bool Canceled { get; }

        VaultItem SelectedAccount { get; }
    }
}

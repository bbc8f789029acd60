/*
 * Holds the Bitwarden item ShowSelectBitwardenEntry picked, or Canceled with a null item.
 */
namespace Daldevel.RemoteDesktopManager.Kernel
{
    using Bitwarden.Server;

    public class SelectBitwardenPasswordEntryResult : ISelectBitwardenPasswordEntryResult
    {
        public bool Canceled { get; set; }

        public VaultItem SelectedAccount { get; set; }
    }
}

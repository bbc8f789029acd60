namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The answer to the offline password of a Hub account.
    /// </summary>
    public class HubOfflinePasswordResult
    {
        public bool Canceled { get; set; }

        public byte[] PrivateKeyBytes { get; set; }
    }
}

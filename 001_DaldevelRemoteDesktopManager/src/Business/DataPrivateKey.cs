namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A private key resolved from an entry.
    /// </summary>
    public class DataPrivateKey
    {
        public string PrivateKeyData { get; set; }

        public PrivateKeySource PrivateKeyType { get; set; }
    }
}

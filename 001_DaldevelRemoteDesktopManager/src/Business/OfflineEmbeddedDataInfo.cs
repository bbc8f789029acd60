namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The content of a document entry kept in the offline cache.
    /// </summary>
    public class OfflineEmbeddedDataInfo
    {
        public byte[] Data { get; set; }
    }
}

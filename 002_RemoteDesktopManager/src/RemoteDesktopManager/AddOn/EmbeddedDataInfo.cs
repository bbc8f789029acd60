namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// The content of a document entry to keep apart from the entry, and the file it came from.
    /// </summary>
    public class EmbeddedDataInfo
    {
        public EmbeddedDataInfo()
        {
        }

        public EmbeddedDataInfo(string fileName, byte[] data)
        {
            this.FileName = fileName;
            this.Data = data;
        }

        public byte[] Data { get; set; }

        public string FileName { get; set; }
    }
}

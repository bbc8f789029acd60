namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Where the content of a document entry is kept.
    /// </summary>
    public enum DocumentDataMode
    {
        External,
        Embedded,
        SingleEmbedded,
        Binary,
        URL,
        FileFolder,
    }
}

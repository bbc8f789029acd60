namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The protocol of a file transfer entry.
    /// </summary>
    public enum FtpProtocolMode
    {
        FTP,
        FTPS,
        Draconis,
    }
}

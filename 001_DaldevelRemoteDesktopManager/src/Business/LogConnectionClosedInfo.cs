namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A session of an entry that was closed: <see cref="ResultID"/> is the ID of the log line
    /// written when it was opened.
    /// </summary>
    public class LogConnectionClosedInfo
    {
        public string ResultID { get; set; }
    }
}

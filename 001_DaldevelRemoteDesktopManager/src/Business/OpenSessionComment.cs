namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The comment a user gives when opening or using an entry, written to its log.
    /// </summary>
    public class OpenSessionComment
    {
        public string Comment { get; set; }
    }
}

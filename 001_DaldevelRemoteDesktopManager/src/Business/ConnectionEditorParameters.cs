namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What the entry editor is opened on.
    /// </summary>
    public class ConnectionEditorParameters
    {
        public Connection Connection { get; set; }
    }
}

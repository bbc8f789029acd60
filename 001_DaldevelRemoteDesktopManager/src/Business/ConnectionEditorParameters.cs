namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What the entry editor is opened on.
    /// </summary>
    public class ConnectionEditorParameters
    {
        public Connection Connection { get; set; }

        /// <summary>
        /// What the editor is open for: an entry, a template, a view only...
        /// </summary>
        public ConnectionEditMode ConnectionEditMode { get; set; }
    }
}

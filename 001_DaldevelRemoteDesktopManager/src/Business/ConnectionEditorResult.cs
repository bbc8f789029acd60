namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How the entry editor was closed: <see cref="Edited"/> when the changes were accepted.
    /// </summary>
    public class ConnectionEditorResult
    {
        public bool Edited { get; set; }
    }
}

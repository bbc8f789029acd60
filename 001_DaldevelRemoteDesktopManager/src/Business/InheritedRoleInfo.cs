namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Who holds a right an entry inherits, as text, and the folder it is inherited from.
    /// </summary>
    public class InheritedRoleInfo
    {
        public string Text { get; set; }

        public string Parent { get; set; }
    }
}

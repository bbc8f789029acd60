namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The security of the data source a second factor is set up for.
    /// </summary>
    public interface ISecurityManager
    {
    }
}

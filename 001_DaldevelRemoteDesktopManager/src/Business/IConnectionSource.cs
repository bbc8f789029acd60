namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A set of entries that an action works on, such as the selection of the entry tree.
    /// </summary>
    public interface IConnectionSource
    {
    }
}

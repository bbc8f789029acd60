namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
    /// <summary>
    /// The client of the maker's online account service.
    /// </summary>
    public interface IRDMOClient
    {
    }
}

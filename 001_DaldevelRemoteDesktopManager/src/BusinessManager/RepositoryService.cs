using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.BusinessManager
{
    /// <summary>
    /// The vaults of data sources.
    /// </summary>
    public static class RepositoryService
    {
        public static string DefaultRepositoryIDString => RepositoryManager.DefaultRepositoryIDString;
    }
}

using Daldevel.RemoteDesktopManager.Business.Interfaces;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The business services, as objects.
    /// </summary>
    static class BusinessManager
    {
        internal static IRepositoryService RepositoryService { get; } = new RepositoryServiceImplementation();

        private class RepositoryServiceImplementation : IRepositoryService
        {
            public string DefaultRepositoryIDString => RepositoryManager.DefaultRepositoryIDString;
        }
    }
}

namespace Daldevel.RemoteDesktopManager.Business.Interfaces
{
    /// <summary>
    /// The vaults of data sources.
    /// </summary>
    public interface IRepositoryService
    {
        string DefaultRepositoryIDString { get; }
    }
}

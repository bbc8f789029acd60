namespace Daldevel.RemoteDesktopManager.Kernel
{
    using Daldevel.RemoteDesktopManager.Business.Entities;

    /// <summary>
    /// The vault the user picked, or that the user cancelled.
    /// </summary>
    public class SelectRepositoryResult
    {
        public bool Canceled { get; set; }

        public RepositoryEntity Repository { get; set; }
    }
}

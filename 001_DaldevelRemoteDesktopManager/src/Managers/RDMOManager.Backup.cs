using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The online backups of the user's account.
    /// </summary>
    static partial class RDMOManager
    {
        internal static string[] GetBackupDataSources() => RDMOService.GetBackupDataSources();
    }
}

using System;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The online backups of the user's account.
    /// </summary>
    public static partial class RDMOService
    {
        /// <summary>
        /// The names of the data sources the account keeps backups in; none without a signed-in
        /// account, which the out-of-reach service never gives.
        /// </summary>
        public static string[] GetBackupDataSources() => Array.Empty<string>();
    }
}

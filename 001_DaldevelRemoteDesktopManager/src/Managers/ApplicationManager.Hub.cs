namespace Daldevel.RemoteDesktopManager.Managers
{
    static partial class ApplicationManager
    {
        /// <summary>
        /// The program runs as the launcher of another program; this client always runs on its own.
        /// </summary>
        internal static bool IsLauncher => false;
    }
}

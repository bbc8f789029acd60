namespace Daldevel.RemoteDesktopManager.Managers
{
    using Daldevel.RemoteDesktopManager.Forms;

    internal static partial class UIManager
    {
        /// <summary>
        /// The program's main window, set at start.
        /// </summary>
        public static IMainForm FrmMain { get; set; }
    }
}

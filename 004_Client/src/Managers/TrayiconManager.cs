namespace Client.Managers
{
    /// <summary>
    /// The notification-area icon and its menu. This program shows no tray icon, so there is no
    /// indicator to rebuild when the tray options change.
    /// </summary>
    internal static class TrayiconManager
    {
        /// <summary>
        /// Rebuilds the tray icon and its menu from the options; with no tray icon shown there is
        /// nothing to do.
        /// </summary>
        internal static void RefreshIndicator()
        {
        }
    }
}

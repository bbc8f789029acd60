namespace Daldevel.RemoteDesktopManager.Kernel
{
    using global::Client.Windows;
    using Daldevel.RemoteDesktopManager.Managers;

    /// <summary>
    /// The program's preferences window.
    /// </summary>
    public static partial class UIService
    {
        /// <summary>
        /// Shows the preferences window; OK there saves the options to the options file.
        /// </summary>
        public static void ShowPreferences()
        {
            ThreadManager.Invoke(() =>
            {
                var window = new PreferencesWindow();
                window.Run();
                window.Destroy();
            }, false);
        }
    }
}

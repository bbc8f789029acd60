using global::Client.Windows.MyAccountSettings;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Client.Windows.MyAccountSettings;
using Daldevel.RemoteDesktopManager.Managers;
using Gtk;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The "My account settings" dialogs: each edits the user's credentials of one outside
    /// service, kept in the user settings of the data source.
    /// </summary>
    public static partial class UIService
    {
        public static void ShowDashlaneMyAccountSettings() => RunMyAccountSettings(() => new DashlaneMyAccountSettingsWindow());

        public static void ShowDPSMyAccountSettings() => RunMyAccountSettings(() => new DPSMyAccountSettingsWindow());

        public static void ShowKasperskyMyAccountSettings() => RunMyAccountSettings(() => new KasperskyMyAccountSettingsWindow());

        public static void ShowSecretServerMyAccountSettings() => RunMyAccountSettings(() => new SecretServerMyAccountSettingsWindow());

        /// <summary>
        /// True when the user saved the settings.
        /// </summary>
        public static bool ShowKeeperMyAccountSettings() => RunMyAccountSettings(() => new KeeperMyAccountSettingsWindow());

        public static bool ShowBitwardenMyAccountSettings() => RunMyAccountSettings(() => new BitWardenMyAccountSettingsWindow());

        public static bool ShowCyberArkAimMyAccountSettings() => RunMyAccountSettings(() => new CyberArkAimMyAccountSettingsWindow());

        public static bool ShowMyAccountSettings(MyAccountSettingsType type) => RunMyAccountSettings(() => new MyAccountSettingWindow(type));

        /// <summary>
        /// The Pleasant Password Server settings; a server address given is shown in the title.
        /// </summary>
        public static void ShowPleasantPasswordServerMyAccountSettings(string server)
            => RunMyAccountSettings(() =>
            {
                var window = new PleasantPasswordMyAccountSettingsWindow();
                if (!string.IsNullOrEmpty(server))
                {
                    window.Title = $"{window.Title} ({server})";
                }

                return window;
            });

        private static bool RunMyAccountSettings(System.Func<Dialog> create)
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                var window = create();
                var response = (ResponseType)window.Run();
                window.Destroy();
                return response == ResponseType.Ok;
            });
        }
    }
}

namespace Client
{
    using System;
    using Client.Helpers;
    using Client.Windows;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.Update;

    public static class Program
    {
        /// <summary>
        /// Starts the program; an argument may be an rdm:// link naming the data source and the
        /// entry to show.
        /// </summary>
        public static void Main(string[] args)
        {
            OptionService.LoadOptions();
            OptionService.LoadOptionsSensitive();
            LocalizationService.Initialize(OptionService.Options.CurrentLanguage);
            foreach (var argument in args)
            {
                ProtocolHandlerManager.Process(argument);
            }

            Gtk.Application.Init();
            ThreadManager.Initialize();
            StyleHelper.LoadStyles();

            DataSourceService.Open(DataSourceService.FindDataSource(AutoOpenManager.DataSourceID) ?? DataSourceService.GetDefaultDataSource());

            new MainWindow().Show();
            CheckForUpdate();

            Gtk.Application.Run();
            OptionService.SaveOptions(false);
            OptionService.SaveOptionsSensitive();
        }

        /// <summary>
        /// Asks the update service for the latest version and announces it when it is newer than
        /// this one and is not the version the user chose to skip.
        /// </summary>
        internal static void CheckForUpdate()
        {
            var latest = UpdateClient.GetLatestVersion();
            if (latest == null || latest.Version <= new Version(ApplicationManager.Version) || latest.Version.ToString() == OptionManager.Options.CheckForUpdateVersionToSkip)
            {
                return;
            }

            var window = new UpdateAvailableWindow(latest.Version, latest.VersionHistoryUrl);
            window.Run();
            window.Destroy();
        }
    }
}

namespace Client
{
    using System;
    using System.Linq;
    using Client.Helpers;
    using Client.Windows;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.Update;

    public static class Program
    {
        /// <summary>
        /// Starts the program; an argument may be an rdm:// link naming the data source and the
        /// entry to show and what to do with it.
        /// </summary>
        public static void Main(string[] args)
        {
            OptionService.LoadOptions();
            OptionService.LoadOptionsSensitive();
            LocalizationService.Initialize(OptionService.Options.CurrentLanguage);
            ProcessArguments(args);

            Gtk.Application.Init();
            ThreadManager.Initialize();
            StyleHelper.LoadStyles();

            DataSourceService.Open(DataSourceService.FindDataSource(AutoOpenManager.DataSourceID) ?? DataSourceService.GetDefaultDataSource());

            new MainWindow().Show();
            CheckForUpdate();
            GLib.Idle.Add(() =>
            {
                ActionManager.RunStartAction();
                return false;
            });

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

        /// <summary>
        /// Reads the links given, and the command line of the Advanced page
        /// (/DataSource:&lt;id&gt; /Repository:&lt;id&gt; /Session:&lt;id&gt;), which names the entry to select
        /// as a link does.
        /// </summary>
        internal static void ProcessArguments(string[] args)
        {
            foreach (var argument in args)
            {
                ProtocolHandlerManager.Process(argument);
            }

            var named = args.Where(argument => argument.StartsWith('/') && argument.Contains(':')).Select(argument => string.Join("=", argument.Substring(1).Split(':', 2))).ToArray();
            if (named.Length > 0)
            {
                ProtocolHandlerManager.Process("rdm://select?" + string.Join("&", named));
            }
        }
    }
}

namespace Client
{
    using Client.Helpers;
    using Client.Windows;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Managers;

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

            Gtk.Application.Run();
            OptionService.SaveOptions(false);
            OptionService.SaveOptionsSensitive();
        }
    }
}

namespace Client
{
    using System.IO;
    using Client.Windows;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Managers;

    public static class Program
    {
        public static void Main(string[] args)
        {
            OptionService.LoadOptions();
            LocalizationService.Initialize(OptionService.Options.CurrentLanguage);
            Gtk.Application.Init();
            ThreadManager.Initialize();

            DataSourceService.Open(new SQLiteConnectionDataSource { Database = Path.Combine(FileService.LocalApplicationDirectory, "Connections.db"), Name = Daldevel.RemoteDesktopManager.Properties.UIResources.gbLocalDataSource });

            var mainWindow = new MainWindow();
            UIManager.FrmMain = mainWindow;
            mainWindow.Show();

            Gtk.Application.Run();
            OptionService.SaveOptions(false);
        }
    }
}

namespace Client
{
    using Client.Windows;
    using Daldevel.RemoteDesktopManager.Managers;

    public static class Program
    {
        public static void Main(string[] args)
        {
            Gtk.Application.Init();
            ThreadManager.Initialize();

            var mainWindow = new MainWindow();
            UIManager.FrmMain = mainWindow;
            mainWindow.Show();

            Gtk.Application.Run();
        }
    }
}

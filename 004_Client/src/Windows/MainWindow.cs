namespace Client.Windows
{
    using Client.Helpers;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Forms;
    using Gtk;

    /// <summary>
    /// The program's main window. Closing it ends the program.
    /// </summary>
    public class MainWindow : Window, IMainForm
    {
        public MainWindow() : this(BuilderHelper.CreateBuilder()) { }

        private MainWindow(Builder builder) : base(builder.GetRawOwnedObject("MainWindow"))
        {
            builder.Autoconnect(this);
        }

        public IConnectionSource TreeSource { get; private set; }

        public void RefreshDashboard()
        {
        }

        public void RefreshView(bool reload)
        {
        }

        private void OnDeleteEvent(object sender, DeleteEventArgs args)
        {
            Application.Quit();
        }
    }
}

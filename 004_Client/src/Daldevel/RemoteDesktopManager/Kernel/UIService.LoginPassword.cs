namespace Daldevel.RemoteDesktopManager.Kernel
{
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using Gtk;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    /// <summary>
    /// The prompt for the password of an outside vault.
    /// </summary>
    public static partial class UIService
    {
        /// <summary>
        /// Asks for a password under the title and image, with the message above it when one is
        /// given. Returns the password, or null when the user cancels.
        /// </summary>
        public static string ShowLoginPassword(string title, Daldevel.Drawing.Image image, string message = null)
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                var dialog = new Dialog(title, UIManager.GetCurrentModalWindow(), DialogFlags.Modal | DialogFlags.DestroyWithParent, UIResources.butCancel, ResponseType.Cancel, UIResources.butOk, ResponseType.Ok);
                dialog.DefaultResponse = ResponseType.Ok;
                var grid = new Grid { RowSpacing = 6, ColumnSpacing = 12, BorderWidth = 12 };
                grid.Attach(new Gtk.Image(image?.ToPixbuf()), 0, 0, 1, 2);
                if (!string.IsNullOrEmpty(message))
                {
                    grid.Attach(new Label(message) { Xalign = 0, Wrap = true }, 1, 0, 2, 1);
                }

                var txtPassword = new Entry { ActivatesDefault = true, Visibility = false, Hexpand = true };
                grid.Attach(new Label(UIResources.lblPassword) { Xalign = 0 }, 1, 1, 1, 1);
                grid.Attach(txtPassword, 2, 1, 1, 1);
                dialog.ContentArea.PackStart(grid, true, true, 0);
                dialog.ShowAll();
                var password = (ResponseType)dialog.Run() == ResponseType.Ok ? txtPassword.Text : null;
                dialog.Dispose();
                return password;
            });
        }
    }
}

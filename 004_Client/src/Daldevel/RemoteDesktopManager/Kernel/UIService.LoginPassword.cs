namespace Daldevel.RemoteDesktopManager.Kernel
{
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using Gtk;
    using Image = Daldevel.Drawing.Image;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    /// <summary>
    /// The prompt for the password of an outside account.
    /// </summary>
    public static partial class UIService
    {
        /// <summary>
        /// Asks for a password under the title and image; null when the user cancels.
        /// </summary>
        public static string ShowLoginPassword(string title, Image image)
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                using var dialog = new Dialog(title, UIManager.GetCurrentModalWindow(), DialogFlags.Modal | DialogFlags.DestroyWithParent, UIResources.butCancel, ResponseType.Cancel, UIResources.butOk, ResponseType.Ok);
                dialog.DefaultResponse = ResponseType.Ok;
                var box = new Box(Orientation.Horizontal, 12) { BorderWidth = 12 };
                if (image != null)
                {
                    box.PackStart(new Gtk.Image(image.ToPixbuf()), false, false, 0);
                }

                var txtPassword = new Entry { Visibility = false, ActivatesDefault = true, Hexpand = true };
                box.PackStart(txtPassword, true, true, 0);
                dialog.ContentArea.PackStart(box, true, true, 0);
                dialog.ShowAll();
                var password = (ResponseType)dialog.Run() == ResponseType.Ok ? txtPassword.Text : null;
                dialog.Destroy();
                return password;
            });
        }
    }
}

/*
 * Asks for the offline password of the Hub account in a modal dialog on the GTK thread and returns
 * it as UTF-8 bytes, or a result marked as cancelled.
 */
namespace Daldevel.RemoteDesktopManager.Kernel
{
    using System.Text;
    using Daldevel.Hub.Lucid.Clients;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using Gtk;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    public static partial class UIService
    {
        /// <summary>
        /// Asks for the offline password of the Hub account; the result holds its bytes, or is
        /// cancelled.
        /// </summary>
        public static HubOfflinePasswordResult ShowHubOfflinePassword(EncryptionContext encryptionContext)
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                var dialog = new Dialog(UIResources.lblRDM, UIManager.GetCurrentModalWindow(), DialogFlags.Modal | DialogFlags.DestroyWithParent, UIResources.butCancel, ResponseType.Cancel, UIResources.butOk, ResponseType.Ok);
                dialog.DefaultResponse = ResponseType.Ok;
                // The input is masked, and ActivatesDefault together with DefaultResponse Ok lets
                // Enter accept the dialog.
                var entry = new Entry { Visibility = false, ActivatesDefault = true };
                var box = new Box(Orientation.Vertical, 6) { BorderWidth = 12 };
                box.PackStart(new Label(UIResources.lblPassword) { Xalign = 0 }, false, false, 0);
                box.PackStart(entry, false, false, 0);
                dialog.ContentArea.PackStart(box, true, true, 0);
                dialog.ShowAll();
                var ok = (ResponseType)dialog.Run() == ResponseType.Ok;
                // Bytes exist only on OK: Cancel or closing the dialog leaves PrivateKeyBytes
                // null, while OK on an empty field gives an empty array rather than null.
                var result = new HubOfflinePasswordResult { Canceled = !ok, PrivateKeyBytes = ok ? Encoding.UTF8.GetBytes(entry.Text) : null };
                dialog.Dispose();
                return result;
            });
        }
    }
}

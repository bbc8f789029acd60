/*
 * Offers the credential entries in a combo box and returns the one the user confirms with Ok; the
 * dialog is built, run and disposed inside ThreadManager.InvokeAndReturn, whose returned value
 * becomes the result.
 */
namespace Daldevel.RemoteDesktopManager.Kernel
{
    using System.Linq;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using Gtk;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    /// <summary>
    /// The prompts that pick credentials.
    /// </summary>
    public static partial class UIService
    {
        /// <summary>
        /// Lets the user pick one of the credential entries; null when the user cancels or there
        /// is none. The first entry is preselected.
        /// </summary>
        public static Connection SelectCredential(Connection connection, Connection[] candidates, bool hideAskForCredentialOption)
        {
            // With nothing to offer no dialog is opened at all, and the caller gets the same null
            // as on cancel.
            if (candidates == null || candidates.Length == 0)
            {
                return null;
            }

            return ThreadManager.InvokeAndReturn(() =>
            {
                var dialog = new Dialog(UIResources.lblCredentials, UIManager.GetCurrentModalWindow(), DialogFlags.Modal | DialogFlags.DestroyWithParent, UIResources.butCancel, ResponseType.Cancel, UIResources.butOk, ResponseType.Ok);
                dialog.DefaultResponse = ResponseType.Ok;
                var combo = new ComboBoxText();
                foreach (var candidate in candidates)
                {
                    // Entries with a group show it as a prefix, e.g. group "Servers" and name
                    // "Admin" give "Servers\Admin".
                    combo.AppendText(string.IsNullOrEmpty(candidate.Group) ? candidate.Name : candidate.Group + "\\" + candidate.Name);
                }

                // Preselecting the first row means Ok always picks an entry, even untouched.
                combo.Active = 0;
                var box = new Box(Orientation.Vertical, 6) { BorderWidth = 12 };
                box.PackStart(combo, false, false, 0);
                dialog.ContentArea.PackStart(box, true, true, 0);
                dialog.ShowAll();
                // Rows were appended in candidate order, so the combo index is the candidate
                // index; it is read before Dispose, while the combo still exists.
                var selected = (ResponseType)dialog.Run() == ResponseType.Ok && combo.Active >= 0 ? candidates[combo.Active] : null;
                dialog.Dispose();
                return selected;
            });
        }
    }
}

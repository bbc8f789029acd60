namespace Daldevel.RemoteDesktopManager.Kernel
{
    using System.Windows.Forms;
    using global::Client.Windows;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using Gtk;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    /// <summary>
    /// The program's prompts: messages, questions and small input dialogs, shown over the window
    /// on top. They may be called from any thread; they run on the GTK thread and return when
    /// the user has answered.
    /// </summary>
    public static partial class UIService
    {
        public static void ShowMessage(string message)
            => ShowMessageDialog(MessageType.Info, ButtonsType.Ok, message, null);

        /// <summary>
        /// Shows an error; with <paramref name="log"/> it is also written to the application log.
        /// </summary>
        public static void ShowErrorMessage(string message, bool log = true)
        {
            if (log)
            {
                LogManager.LogError(message);
            }

            ShowMessageDialog(MessageType.Error, ButtonsType.Ok, message, null);
        }

        /// <summary>
        /// Shows an error with lines of detail under it; both are written to the application log.
        /// </summary>
        public static void ShowErrorDetailMessage(string message, string[] details)
        {
            var detail = details == null ? null : string.Join("\n", details);
            LogManager.LogError(detail == null ? message : message + "\n" + detail);
            ShowMessageDialog(MessageType.Error, ButtonsType.Ok, message, detail);
        }

        /// <summary>
        /// Tells the user that what they entered cannot be accepted as it is.
        /// </summary>
        public static void ShowValidationMessage(string message)
            => ShowMessageDialog(MessageType.Warning, ButtonsType.Ok, message, null);

        public static void ShowWarningMessage(string message)
            => ShowMessageDialog(MessageType.Warning, ButtonsType.Ok, message, null);

        /// <summary>
        /// Asks a yes-or-no question: Yes or No; closing the dialog answers No.
        /// </summary>
        public static DialogResult ShowYesNoQuestionMessage(string message)
            => ShowMessageDialog(MessageType.Question, ButtonsType.YesNo, message, null) == ResponseType.Yes ? DialogResult.Yes : DialogResult.No;

        /// <summary>
        /// Asks for one line of text. Returns the text entered, or null when the user cancels.
        /// </summary>
        public static string ShowTextFieldDialog(string title, string text, string label)
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                var dialog = new Dialog(title, UIManager.GetCurrentModalWindow(), DialogFlags.Modal | DialogFlags.DestroyWithParent, UIResources.butCancel, ResponseType.Cancel, UIResources.butOk, ResponseType.Ok);
                dialog.DefaultResponse = ResponseType.Ok;
                var entry = new Entry { Text = text ?? string.Empty, ActivatesDefault = true };
                var box = new Box(Orientation.Vertical, 6) { BorderWidth = 12 };
                box.PackStart(new Label(label) { Xalign = 0 }, false, false, 0);
                box.PackStart(entry, false, false, 0);
                dialog.ContentArea.PackStart(box, true, true, 0);
                dialog.ShowAll();
                var result = (ResponseType)dialog.Run() == ResponseType.Ok ? entry.Text : null;
                dialog.Dispose();
                return result;
            });
        }

        /// <summary>
        /// Shows a message of the system in <see cref="SystemMessageWindow"/>, with a box to stop
        /// showing it.
        /// </summary>
        public static SystemMessageResult ShowSystemMessage(string message)
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                var window = new SystemMessageWindow(message);
                window.Run();
                var result = new SystemMessageResult { DontShowMessageAgain = window.DontShowAgain };
                window.Destroy();
                return result;
            });
        }

        /// <summary>
        /// Opens the entry editor on the entry, which it edits in place; the entry is not saved to
        /// the data source. Returns a <see cref="ConnectionEditorResult"/> that tells whether the
        /// user accepted the changes.
        /// </summary>
        public static object ShowConnectionEditor(ConnectionEditorParameters parameters)
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                var editor = new ConnectionEditorWindow(parameters, false);
                var edited = (ResponseType)editor.Run() == ResponseType.Ok;
                editor.Destroy();
                return new ConnectionEditorResult { Edited = edited };
            });
        }

        /// <summary>
        /// A labelled text field on a row of a dialog's grid.
        /// </summary>
        private static Entry AddField(Grid grid, int row, string label, string text)
        {
            var entry = new Entry { Text = text ?? string.Empty, ActivatesDefault = true, Hexpand = true };
            grid.Attach(new Label(label) { Xalign = 0 }, 0, row, 1, 1);
            grid.Attach(entry, 1, row, 1, 1);
            return entry;
        }

        private static ResponseType ShowMessageDialog(MessageType type, ButtonsType buttons, string message, string detail)
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                var dialog = new MessageDialog(UIManager.GetCurrentModalWindow(), DialogFlags.Modal | DialogFlags.DestroyWithParent, type, buttons, false, string.Empty);
                dialog.Text = message;
                dialog.SecondaryText = detail;
                var response = (ResponseType)dialog.Run();
                dialog.Dispose();
                return response;
            });
        }

        /// <summary>
        /// Asks the user to pick one of the vaults.
        /// </summary>
        public static SelectRepositoryResult ShowSelectRepository(System.Collections.Generic.List<Daldevel.RemoteDesktopManager.Business.Entities.RepositoryEntity> repositories)
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                var dialog = new Dialog(UIResources.gbVault, UIManager.GetCurrentModalWindow(), DialogFlags.Modal | DialogFlags.DestroyWithParent, UIResources.butCancel, ResponseType.Cancel, UIResources.butOk, ResponseType.Ok);
                dialog.DefaultResponse = ResponseType.Ok;
                var combo = new ComboBoxText { BorderWidth = 12 };
                repositories.ForEach(r => combo.AppendText(r.Name));
                combo.Active = repositories.Count > 0 ? 0 : -1;
                dialog.ContentArea.PackStart(combo, true, true, 0);
                dialog.ShowAll();
                var accepted = (ResponseType)dialog.Run() == ResponseType.Ok && combo.Active >= 0;
                var result = new SelectRepositoryResult { Canceled = !accepted, Repository = accepted ? repositories[combo.Active] : null };
                dialog.Dispose();
                return result;
            });
        }
    }
}

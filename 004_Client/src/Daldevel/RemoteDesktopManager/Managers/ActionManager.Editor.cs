namespace Daldevel.RemoteDesktopManager.Managers
{
    using System.Windows.Forms;
    using global::Client.Windows;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Gtk;

    /// <summary>
    /// The actions of the entry editor.
    /// </summary>
    static partial class ActionManager
    {
        /// <summary>
        /// Opens the entry editor on the entry of the parameters: a new entry (one the data source
        /// does not hold yet) is added to it, an entry it holds is saved over, and the main window
        /// shows the data source again. A template of the vault settings (edit mode Template) is
        /// left to the caller to keep. OK when the user accepted the changes.
        /// </summary>
        internal static DialogResult ShowConnectionEditor(ConnectionEditorParameters parameters)
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                var editor = new ConnectionEditorWindow(parameters, true);
                var result = (ResponseType)editor.Run() == ResponseType.Ok ? DialogResult.OK : DialogResult.Cancel;
                editor.Destroy();
                return result;
            });
        }

        /// <summary>
        /// Shows the entry in the editor, read only.
        /// </summary>
        internal static void ViewEntry(Connection connection)
        {
            if (connection != null)
            {
                ShowConnectionEditor(new ConnectionEditorParameters { Connection = connection, ConnectionEditMode = ConnectionEditMode.ViewMode });
            }
        }

        /// <summary>
        /// Lets the user pick one of the entries; the entry picked, or null.
        /// </summary>
        internal static object BrowseCredentials(Connection[] connections) => UIService.SelectCredential(null, connections, true);
    }
}

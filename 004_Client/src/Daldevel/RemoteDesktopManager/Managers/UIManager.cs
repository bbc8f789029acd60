namespace Daldevel.RemoteDesktopManager.Managers
{
    using System.Windows.Forms;
    using Daldevel.RemoteDesktopManager.Forms;
    using Daldevel.RemoteDesktopManager.Kernel;

    internal static partial class UIManager
    {
        /// <summary>
        /// The program's main window, set at start.
        /// </summary>
        public static IMainForm FrmMain { get; set; }

        /// <summary>
        /// The window new dialogs open over: the modal dialog on top, else the main window.
        /// </summary>
        public static Gtk.Window GetCurrentModalWindow() => global::Client.Windows.BaseModalDialog.Current ?? FrmMain as Gtk.Window;

        public static void ShowMessage(string message) => UIService.ShowMessage(message);

        public static void ShowErrorMessage(string message) => UIService.ShowErrorMessage(message);

        public static void ShowErrorDetailMessage(string message, string[] details) => UIService.ShowErrorDetailMessage(message, details);

        public static void ShowValidationMessage(string message) => UIService.ShowValidationMessage(message);

        public static void ShowWarningMessage(string message) => UIService.ShowWarningMessage(message);

        public static DialogResult ShowYesNoQuestionMessage(string message) => UIService.ShowYesNoQuestionMessage(message);

        private static Gtk.Window waitWindow;

        /// <summary>
        /// Shows a small window telling what the program is waiting for, until
        /// <see cref="HideWaitProgress"/>. Without a GTK loop the message is only logged.
        /// </summary>
        public static void ShowWaitProgress(string message)
        {
            if (!ThreadManager.CanPromptFromCurrentThread)
            {
                LogManager.LogDebug(message);
                return;
            }

            ThreadManager.Invoke(() =>
            {
                waitWindow?.Dispose();
                waitWindow = new Gtk.Window(Gtk.WindowType.Toplevel) { TransientFor = GetCurrentModalWindow(), Modal = true, Decorated = false, WindowPosition = Gtk.WindowPosition.CenterOnParent };
                waitWindow.Add(new Gtk.Label(message) { Margin = 24 });
                waitWindow.ShowAll();
            });
        }

        public static void HideWaitProgress()
        {
            if (!ThreadManager.CanPromptFromCurrentThread)
            {
                return;
            }

            ThreadManager.Invoke(() =>
            {
                waitWindow?.Dispose();
                waitWindow = null;
            });
        }
    }
}

namespace Daldevel.RemoteDesktopManager.Managers
{
    using Gtk;

    /// <summary>
    /// The desktop's clipboard.
    /// </summary>
    internal static partial class ClipboardManager
    {
        /// <summary>
        /// Puts the text on the clipboard; it stays there after the program ends where the
        /// desktop keeps clipboards.
        /// </summary>
        internal static void SetText(string text)
        {
            var clipboard = Clipboard.Get(Gdk.Selection.Clipboard);
            clipboard.Text = text ?? string.Empty;
            clipboard.Store();
        }

        /// <summary>
        /// The text on the clipboard; null when it holds none.
        /// </summary>
        internal static string GetText() => Clipboard.Get(Gdk.Selection.Clipboard).WaitForText();
    }
}

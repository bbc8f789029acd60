namespace Client.Windows
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Gtk;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    /// <summary>
    /// A modal dialog made from a layout's GtkDialog. It opens over the window that is on top
    /// when it is made: the last modal dialog still shown, else the main window.
    /// </summary>
    public class BaseModalDialog : Dialog
    {
        private static readonly List<BaseModalDialog> ShownDialogs = new List<BaseModalDialog>();

        public BaseModalDialog(IntPtr raw) : base(raw)
        {
            this.Modal = true;
            this.TransientFor = UIManager.GetCurrentModalWindow();
            this.Shown += (sender, args) => ShownDialogs.Add(this);
            this.Hidden += (sender, args) => ShownDialogs.Remove(this);
        }

        /// <summary>
        /// The modal dialog shown last and still shown; null when none is.
        /// </summary>
        internal static Window Current => ShownDialogs.LastOrDefault();
    }
}

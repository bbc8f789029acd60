namespace Client.Views.Controls
{
    using System;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Managers;
    using Gtk;

    /// <summary>
    /// A text field for a secret: the text is hidden until the visibility button beside it is
    /// pressed, and hidden again by the next press.
    /// </summary>
    public class PasswordEntry : Entry
    {
        private readonly Button visibilityButton;

        public PasswordEntry(IntPtr raw, Button visibilityButton) : base(Client.Helpers.GtkWrapper.Adopt(raw))
        {
            this.Visibility = false;
            this.visibilityButton = visibilityButton;
            if (visibilityButton != null)
            {
                visibilityButton.Clicked += this.OnVisibilityClicked;
            }
        }

        public string Password
        {
            get => this.Text;
            set => this.Text = value ?? string.Empty;
        }

        /// <summary>
        /// The entry the secret belongs to: revealing the secret is written to the application log
        /// under the entry's name.
        /// </summary>
        public Connection TouchConnection { get; set; }

        /// <summary>
        /// Gives the button the look of "show" while the secret is hidden, "hide" while shown.
        /// </summary>
        internal static void ShowVisibility(Button button, bool visible)
        {
            button.Image = Image.NewFromIconName(visible ? "view-conceal-symbolic" : "view-reveal-symbolic", IconSize.Button);
        }

        private void OnVisibilityClicked(object sender, EventArgs args)
        {
            this.Visibility = !this.Visibility;
            ShowVisibility(this.visibilityButton, this.Visibility);
            if (this.Visibility && this.TouchConnection != null)
            {
                LogManager.LogDebug($"Password of the entry \"{this.TouchConnection.Name}\" ({this.TouchConnection.ID}) revealed");
            }
        }
    }
}

namespace Client.Views.Controls
{
    using System;
    using Gtk;

    /// <summary>
    /// The button beside a <see cref="PasswordEntry"/> that shows or hides the password. It stays
    /// usable when the view around it is read-only.
    /// </summary>
    public class PasswordVisibilityButton : Button
    {
        public PasswordVisibilityButton(IntPtr raw) : base(Client.Helpers.GtkWrapper.Adopt(raw))
        {
            PasswordEntry.ShowVisibility(this, false);
        }
    }
}

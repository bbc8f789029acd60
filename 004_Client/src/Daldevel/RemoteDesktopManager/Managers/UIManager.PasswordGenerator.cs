namespace Daldevel.RemoteDesktopManager.Managers
{
    using System.Security.Cryptography;
    using Daldevel.RemoteDesktopManager.Properties;
    using Gtk;

    internal static partial class UIManager
    {
        private const string PasswordCharacters = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnopqrstuvwxyz23456789!@#$%^&*()-_=+[]{}?";

        /// <summary>
        /// Shows a generated password, which the user may generate again; returns it when the
        /// user takes it (only when <paramref name="allowUse"/>), else null.
        /// </summary>
        public static string ShowPasswordGenerator(bool allowUse, Business.PasswordConfiguration configuration = null)
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                using var dialog = new Dialog(configuration?.Name ?? UIResources.lblPasswordGenerator, GetCurrentModalWindow(), DialogFlags.Modal | DialogFlags.DestroyWithParent);
                dialog.AddButton(UIResources.butCancel, ResponseType.Cancel);
                if (allowUse)
                {
                    dialog.AddButton(UIResources.butOk, ResponseType.Ok);
                }

                var entry = new Entry { Text = GeneratePassword(20), Hexpand = true };
                var generate = new Button(UIResources.lblGenerate);
                generate.Clicked += (sender, args) => entry.Text = GeneratePassword(20);
                var box = new Box(Orientation.Horizontal, 6) { BorderWidth = 12 };
                box.PackStart(entry, true, true, 0);
                box.PackStart(generate, false, false, 0);
                dialog.ContentArea.PackStart(box, true, true, 0);
                dialog.ShowAll();
                var password = (ResponseType)dialog.Run() == ResponseType.Ok ? entry.Text : null;
                dialog.Destroy();
                return password;
            });
        }

        private static string GeneratePassword(int length)
        {
            var characters = new char[length];
            for (var i = 0; i < length; i++)
            {
                characters[i] = PasswordCharacters[RandomNumberGenerator.GetInt32(PasswordCharacters.Length)];
            }

            return new string(characters);
        }
    }
}

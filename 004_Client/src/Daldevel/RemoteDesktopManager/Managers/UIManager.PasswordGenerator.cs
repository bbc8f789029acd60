namespace Daldevel.RemoteDesktopManager.Managers
{
    using System.Linq;
    using System.Security.Cryptography;
    using Daldevel.RemoteDesktopManager.Properties;
    using Gtk;

    internal static partial class UIManager
    {
        private const string PasswordCharacters = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnopqrstuvwxyz23456789!#$%&*+-=?@_";

        /// <summary>
        /// Shows a generated password, which the user may generate again at another length.
        /// With <paramref name="returnPassword"/> the user may take it: the password is returned,
        /// else (or when the user cancels) null.
        /// </summary>
        public static string ShowPasswordGenerator(bool returnPassword)
        {
            using var dialog = returnPassword
                ? new Dialog(UIResources.lblPasswordGenerator, GetCurrentModalWindow(), DialogFlags.Modal | DialogFlags.DestroyWithParent, UIResources.butCancel, ResponseType.Cancel, UIResources.butOk, ResponseType.Ok)
                : new Dialog(UIResources.lblPasswordGenerator, GetCurrentModalWindow(), DialogFlags.Modal | DialogFlags.DestroyWithParent, UIResources.butClose, ResponseType.Close);
            var txtPassword = new Entry { IsEditable = false, WidthChars = 32, Hexpand = true };
            var sbLength = new SpinButton(4, 128, 1) { Value = 16 };
            var butGenerate = new Button(UIResources.butGenerate);
            void Generate() => txtPassword.Text = new string(Enumerable.Range(0, sbLength.ValueAsInt).Select(_ => PasswordCharacters[RandomNumberGenerator.GetInt32(PasswordCharacters.Length)]).ToArray());
            butGenerate.Clicked += (sender, args) => Generate();
            sbLength.ValueChanged += (sender, args) => Generate();
            Generate();

            var grid = new Grid { RowSpacing = 6, ColumnSpacing = 12, BorderWidth = 12 };
            grid.Attach(txtPassword, 0, 0, 2, 1);
            grid.Attach(new Label(UIResources.lblLength) { Xalign = 0 }, 0, 1, 1, 1);
            grid.Attach(sbLength, 1, 1, 1, 1);
            grid.Attach(butGenerate, 1, 2, 1, 1);
            dialog.ContentArea.PackStart(grid, true, true, 0);
            dialog.ShowAll();
            var password = (ResponseType)dialog.Run() == ResponseType.Ok ? txtPassword.Text : null;
            dialog.Destroy();
            return password;
        }
    }
}

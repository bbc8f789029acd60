namespace Client.Windows
{
    using System;
    using System.Linq;
    using Client.Helpers;
    using Daldevel.RemoteDesktopManager.Business;
    using Gtk;
    using UI = Gtk.Builder.ObjectAttribute;

    /// <summary>
    /// Edits the recovery codes of an account, one a line. A code kept keeps whether it was used.
    /// </summary>
    public class RecoveryCodesWindow : BaseModalDialog
    {
        [UI]
        private readonly TextView txtCodes = null;

        private readonly RecoveryCodeItem[] codes;

        public RecoveryCodesWindow(RecoveryCodeItem[] codes) : this(codes, BuilderHelper.CreateBuilder())
        {
        }

        private RecoveryCodesWindow(RecoveryCodeItem[] codes, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            this.Translate();
            this.codes = codes ?? new RecoveryCodeItem[0];
            this.txtCodes.Buffer.Text = string.Join("\n", this.codes.Select(code => code.Code));
        }

        /// <summary>
        /// The codes of the lines that are not blank.
        /// </summary>
        public RecoveryCodeItem[] OTPRecoveryCodes
            => this.txtCodes.Buffer.Text.Split('\n')
                .Select(line => line.Trim())
                .Where(line => line.Length > 0)
                .Select(line => new RecoveryCodeItem { Code = line, Used = this.codes.Any(code => code.Code == line && code.Used) })
                .ToArray();
    }
}

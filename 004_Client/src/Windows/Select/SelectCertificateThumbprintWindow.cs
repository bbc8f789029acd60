namespace Client.Windows.Select
{
    using System.Security.Cryptography.X509Certificates;
    using Client.Helpers;
    using Gtk;

    /// <summary>
    /// Lists the certificates of the user's personal store; the thumbprint of the one chosen is
    /// read after the dialog answers Ok.
    /// </summary>
    public class SelectCertificateThumbprintWindow : BaseModalDialog
    {
        private const int ColumnThumbprint = 2;

        [Builder.Object] private readonly TreeView tvCertificates;
        [Builder.Object] private readonly ListStore storeCertificates;

        public SelectCertificateThumbprintWindow() : this(BuilderHelper.CreateBuilder())
        {
        }

        private SelectCertificateThumbprintWindow(Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            using var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            foreach (var certificate in store.Certificates)
            {
                this.storeCertificates.AppendValues(certificate.GetNameInfo(X509NameType.SimpleName, false), certificate.NotAfter.ToShortDateString(), certificate.Thumbprint);
            }
        }

        /// <summary>
        /// The thumbprint of the selected certificate; null when none is selected.
        /// </summary>
        public string Thumbprint => this.tvCertificates.Selection.GetSelected(out var iter) ? (string)this.storeCertificates.GetValue(iter, ColumnThumbprint) : null;
    }
}

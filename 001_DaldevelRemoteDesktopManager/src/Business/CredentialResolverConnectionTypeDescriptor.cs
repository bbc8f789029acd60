namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A type of credential entry: where it takes its credentials from, its overview lines and the
    /// extra values it can copy to the clipboard (by index).
    /// </summary>
    public abstract class CredentialResolverConnectionTypeDescriptor : BaseConnectionTypeDescriptor
    {
        protected CredentialResolverConnectionTypeDescriptor(string name, CredentialResolverConnectionType connectionType, string svgName)
            : base(name, connectionType, null, null, svgName)
        {
        }

        public virtual CredentialCategory Category => CredentialCategory.Default;

        public CredentialResolverConnectionType ConnectionType => (CredentialResolverConnectionType)this.TypeValue;

        public abstract CredentialResolver CreateResolver(CredentialsConnection credentialsConnection);

        public virtual void ExecuteCustomClipboard(Connection connection, int index)
        {
        }

        public virtual OverviewRow[] ExportToHtml(Connection connection, HtmlExportParameters parameters) => new OverviewRow[0];

        public virtual bool GetCustomClipboardIsPassword(Connection connection, int index) => false;

        public virtual string GetCustomClipboardSvgName(Connection connection, int index) => null;

        public virtual string GetCustomClipboardText(Connection connection, int index) => null;
    }
}

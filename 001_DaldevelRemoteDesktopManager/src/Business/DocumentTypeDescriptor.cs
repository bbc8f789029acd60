using Daldevel.RemoteDesktopManager.Business.Connectors;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A type of document entry: the files it takes and how it opens. By default it opens in the
    /// program the system gives for the file.
    /// </summary>
    public abstract class DocumentTypeDescriptor : BaseConnectionTypeDescriptor
    {
        protected DocumentTypeDescriptor(string name, DocumentConnectionType documentType, string svgName)
            : base(name, documentType, null, null, svgName)
        {
            this.SupportExternal = true;
        }

        public virtual DocumentTypeCategory Category => DocumentTypeCategory.Other;

        public DocumentConnectionType DocumentType => (DocumentConnectionType)this.TypeValue;

        public abstract string DefaultExtension { get; }

        /// <summary>
        /// The file-dialog filters, e.g. "Text files (*.txt)|*.txt".
        /// </summary>
        public string[] Filter { get; protected set; } = new string[0];

        public bool SupportEmbedded { get; protected set; }

        public bool SupportExternal { get; protected set; }

        /// <summary>
        /// A type that supports it opens embedded when the entry or the mode asks for it, unless
        /// an external window is asked for; any other type opens externally.
        /// </summary>
        public virtual BaseConnector CreateConnector(Connection connection, OpenConnectionMode openConnectionMode)
            => Daldevel.RemoteDesktopManager.Kernel.ConnectorFactory.ConnectorForConnectionTypeDescriptor(
                this,
                this.SupportEmbedded && openConnectionMode != OpenConnectionMode.ExternalWindow && (connection.OpenEmbedded || openConnectionMode == OpenConnectionMode.Embedded));
    }
}

namespace Daldevel.RemoteDesktopManager.Business
{
    using Daldevel.RemoteDesktopManager.Business.Connectors;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;

    /// <summary>
    /// Document type for rich text written in the program's editor and kept with the entry.
    /// </summary>
    public class TextRtfDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public TextRtfDocumentTypeDescriptor()
            : base(
                BusinessResources.DocumentConnectionType_TextRtf,
                DocumentConnectionType.TextRtf, SvgNames.Text)
        {
            SupportEmbedded = true;
            this.Filter = FilterConsts.RTF_FILTER;
        }

        public override DocumentTypeCategory Category
        {
            get { return DocumentTypeCategory.Office; }
        }

        public override string DefaultExtension
        {
            get { return ".rtf"; }
        }

        /// <summary>
        /// An external window request always opens externally; otherwise the document is embedded
        /// when the connection asks for it or the mode is Embedded.
        /// </summary>
        public override BaseConnector CreateConnector(Connection connection, OpenConnectionMode openConnectionMode)
        {
            var embedded = false;
            if (openConnectionMode != OpenConnectionMode.ExternalWindow)
            {
                if (connection.OpenEmbedded || openConnectionMode == OpenConnectionMode.Embedded)
                {
                    embedded = true;
                }
            }

            return Daldevel.RemoteDesktopManager.Kernel.ConnectorFactory.ConnectorForConnectionTypeDescriptor(this, embedded);
        }
    }
}

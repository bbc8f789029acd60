/*
 * Describes the plain text document type in the Office category, filtering for text files,
 * defaulting to .txt and able to open embedded. CreateConnector resolves embedded or external
 * opening and passes this descriptor to ConnectorFactory.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    using Daldevel.RemoteDesktopManager.Business.Connectors;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;

    /// <summary>
    /// Class connection type desriptor for Connection: TextEditor
    /// </summary>
    public class TextEditorDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public TextEditorDocumentTypeDescriptor()
            : base(
                BusinessResources.DocumentConnectionType_TextEditor,
                DocumentConnectionType.TextEditor, SvgNames.Text)
        {
            SupportEmbedded = true;
            this.Filter = FilterConsts.TEXT_FILE_FILTER;
        }


        public override DocumentTypeCategory Category
        {
            get { return DocumentTypeCategory.Office; }
        }

        public override string DefaultExtension
        {
            get { return ".txt"; }
        }

        public override BaseConnector CreateConnector(Connection connection, OpenConnectionMode openConnectionMode)
        {
            var embedded = false;
            // ExternalWindow keeps embedded false even when connection.OpenEmbedded is true; any
            // other mode embeds if the connection asks for it or the mode is Embedded.
            if (openConnectionMode != OpenConnectionMode.ExternalWindow)
            {
                if (connection.OpenEmbedded || openConnectionMode == OpenConnectionMode.Embedded)
                {
                    embedded = true;
                }
            }

            // The connector is built from this descriptor and the resolved flag.
            return Daldevel.RemoteDesktopManager.Kernel.ConnectorFactory.ConnectorForConnectionTypeDescriptor(this, embedded);
        }
    }
}

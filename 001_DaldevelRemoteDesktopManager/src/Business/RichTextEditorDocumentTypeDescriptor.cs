/*
 * Describes the rich text document type in the Office category with .rtf as default extension,
 * accepting Word, RTF, plain text and OpenDocument files and able to open embedded.
 * CreateConnector picks embedded or external opening and hands this descriptor to
 * ConnectorFactory.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    using System.Linq;

    using Daldevel.RemoteDesktopManager.Business.Connectors;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;

    /// <summary>
    /// Class connection type desriptor for Connection: RichText
    /// </summary>
    public class RichTextEditorDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public RichTextEditorDocumentTypeDescriptor()
            : base(
                BusinessResources.DocumentConnectionType_RichText,
                DocumentConnectionType.RichText, SvgNames.Text)
        {
            SupportEmbedded = true;
            // Union drops entries repeated across the four filter lists, keeping first-seen order.
            this.Filter = FilterConsts.WORD_FILTER.Union(FilterConsts.RTF_FILTER).Union(FilterConsts.TEXT_FILE_FILTER).Union(FilterConsts.OPEN_DOCUMENT_FILTER).ToArray();
        }

        public override DocumentTypeCategory Category
        {
            get { return DocumentTypeCategory.Office; }
        }

        public override string DefaultExtension
        {
            get { return ".rtf"; }
        }

        public override BaseConnector CreateConnector(Connection connection, OpenConnectionMode openConnectionMode)
        {
            var embedded = false;
            // ExternalWindow always wins: with OpenEmbedded true and ExternalWindow mode, embedded
            // stays false. Any other mode embeds when the connection prefers it or the mode is
            // Embedded.
            if (openConnectionMode != OpenConnectionMode.ExternalWindow)
            {
                if (connection.OpenEmbedded || openConnectionMode == OpenConnectionMode.Embedded)
                {
                    embedded = true;
                }
            }

            // The factory receives this descriptor together with the resolved flag.
            return Daldevel.RemoteDesktopManager.Kernel.ConnectorFactory.ConnectorForConnectionTypeDescriptor(this, embedded);
        }
    }
}

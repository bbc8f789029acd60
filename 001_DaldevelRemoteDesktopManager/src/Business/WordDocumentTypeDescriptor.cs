/*
 * Describes the Word document type. The base gets its display name, enum value and icon. Its file
 * picker accepts both Word and OpenDocument patterns. It falls under the Office category, and new
 * files get the .docx extension.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    using System.Linq;

    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;

    /// <summary>
    /// Document type for Word documents.
    /// </summary>
    public class WordDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public WordDocumentTypeDescriptor()
            : base(
                BusinessResources.DocumentConnectionType_Word,
                DocumentConnectionType.Word, SvgNames.Word)
        {
            // Union drops any pattern that appears in both lists and keeps first-seen order.
            this.Filter = FilterConsts.WORD_FILTER.Union(FilterConsts.OPEN_DOCUMENT_FILTER).ToArray();
        }

        public override DocumentTypeCategory Category
        {
            get { return DocumentTypeCategory.Office; }
        }

        public override string DefaultExtension
        {
            get { return ".docx"; }
        }
    }
}

/*
 * Describes OneNote notebook documents: the base constructor takes the display name, type value
 * and icon, the constructor sets Filter from FilterConsts, and the overrides place the type under
 * Office and give .one as its default extension.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;

    /// <summary>
    /// Document type for OneNote notebooks.
    /// </summary>
    public class OneNoteDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public OneNoteDocumentTypeDescriptor()
            : base(
                BusinessResources.DocumentConnectionType_OneNote,
                DocumentConnectionType.OneNote, SvgNames.OneNote)
        {
            this.Filter = FilterConsts.ONENOTE_FILTER;
        }

        public override DocumentTypeCategory Category
        {
            get { return DocumentTypeCategory.Office; }
        }

        public override string DefaultExtension
        {
            get { return ".one"; }
        }
    }
}

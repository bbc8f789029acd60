namespace Daldevel.RemoteDesktopManager.Business
{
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
    }
}

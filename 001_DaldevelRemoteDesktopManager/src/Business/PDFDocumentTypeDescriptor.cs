namespace Daldevel.RemoteDesktopManager.Business
{
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;

    /// <summary>
    /// Document type for PDF files, shown in the viewer the entry picks.
    /// </summary>
    public class PDFDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public PDFDocumentTypeDescriptor()
            : base(
                BusinessResources.DocumentConnectionType_PDF,
                DocumentConnectionType.PDF, SvgNames.Pdf)
        {
            this.Filter = FilterConsts.PDF_FILTER;
        }

        public override string DefaultExtension
        {
            get { return ".pdf"; }
        }
    }
}

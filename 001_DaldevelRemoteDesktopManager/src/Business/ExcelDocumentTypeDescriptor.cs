/*
 * Gives the Excel document type its resource name, type value and spreadsheet icon through the
 * base constructor, then sets its file filter; it reports the Office category and .xlsx as its
 * default extension.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;

    /// <summary>
    /// Document type for Excel workbooks.
    /// </summary>
    public class ExcelDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public ExcelDocumentTypeDescriptor()
            : base(
                BusinessResources.DocumentConnectionType_Excel,
                DocumentConnectionType.Excel, SvgNames.Spreadsheet)
        {
            this.Filter = FilterConsts.EXCEL_FILTER;
        }

        public override DocumentTypeCategory Category
        {
            get { return DocumentTypeCategory.Office; }
        }

        public override string DefaultExtension
        {
            // Returned with its leading dot.
            get { return ".xlsx"; }
        }
    }
}

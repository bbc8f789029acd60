/*
 * Describes the spreadsheet document type in the Office category, using the Excel file filter,
 * .xlsx as default extension and support for embedded opening. CreateConnector resolves the
 * embedded flag and asks ConnectorFactory for a connector.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    using Daldevel.RemoteDesktopManager.Business.Connectors;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;

    /// <summary>
    /// Class connection type desriptor for Connection: Spreadsheet
    /// </summary>
    public class SpreadsheetDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public SpreadsheetDocumentTypeDescriptor()
            : base(
                BusinessResources.DocumentConnectionType_Spreadsheet,
                DocumentConnectionType.Spreadsheet, SvgNames.Spreadsheet)
        {
            SupportEmbedded = true;

            this.Filter = FilterConsts.EXCEL_FILTER;
        }

        public override DocumentTypeCategory Category
        {
            get { return DocumentTypeCategory.Office; }
        }

        public override string DefaultExtension
        {
            get { return ".xlsx"; }
        }

        public override BaseConnector CreateConnector(Connection connection, OpenConnectionMode openConnectionMode)
        {
            var embedded = false;
            // An ExternalWindow request forces external opening even if connection.OpenEmbedded is
            // set; otherwise either that preference or an Embedded mode makes it embedded.
            if (openConnectionMode != OpenConnectionMode.ExternalWindow)
            {
                if (connection.OpenEmbedded || openConnectionMode == OpenConnectionMode.Embedded)
                {
                    embedded = true;
                }
            }

            // The factory gets this descriptor and the resolved flag.
            return Daldevel.RemoteDesktopManager.Kernel.ConnectorFactory.ConnectorForConnectionTypeDescriptor(this, embedded);
        }
    }
}

/*
 * Places a DefaultDocumentSettingsView on a General page and adds an Advanced page with a PDF
 * viewer choice of Pdfium or Native. Save writes the chosen viewer and then passes control to the
 * wrapped view's Save, which handles the file, mode and size.
 */
using Client.Helpers;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Gtk;
using System;

namespace Client.Views.Connections.DocumentSettings
{
    [EditorForTypeDescriptor(typeof(PDFDocumentTypeDescriptor))]
    public class PDFDocumentSettingsView : BaseConnectionSettingsView
    {
        /// <summary>
        /// Index of the cbMode model column that holds the PDFViewerType value.
        /// </summary>
        private const int MODEL_COLUMN_MODE = 1;

        [Builder.Object] private readonly ComboBox cbMode;
        [Builder.Object] private readonly Grid gridAdvanced;
        [Builder.Object] private readonly Stack stackPages;

        private readonly Connection documentConnection;
        private readonly DefaultDocumentSettingsView defaultDocumentSettingsView;
        
        public PDFDocumentSettingsView(Connection documentConnection)
            : this(documentConnection, BuilderHelper.CreateBuilder())
        {
        }

        private PDFDocumentSettingsView(Connection documentConnection, Builder builder)
            : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);
            BuilderHelper.Translate(gridAdvanced);

            this.documentConnection = documentConnection;

            defaultDocumentSettingsView = new DefaultDocumentSettingsView(documentConnection);

            stackPages.AddTitled(defaultDocumentSettingsView, UIResources.gbGeneral, UIResources.gbGeneral);
            stackPages.AddTitled(gridAdvanced, UIResources.gbAdvanced, UIResources.gbAdvanced);

            EnumHelper.PopulateLocalizedFromList(cbMode, new PDFViewerType[] {PDFViewerType.Pdfium, PDFViewerType.Native}, value => value == this.documentConnection.Document.PDFViewer);
          }

        public override bool Save()
        {
            // With no viewer selected, Save fails before the General page is saved, so none of its
            // changes are written.
            if (!cbMode.GetActiveIter(out TreeIter iter))
            {
                return false;
            }

            documentConnection.Document.PDFViewer = (PDFViewerType)cbMode.Model.GetValue(iter, MODEL_COLUMN_MODE);

            // The wrapped view's result decides the outcome. If it returns false for a file that
            // is too large, PDFViewer has already been set on the connection.
            return defaultDocumentSettingsView.Save();
        }
    }
}

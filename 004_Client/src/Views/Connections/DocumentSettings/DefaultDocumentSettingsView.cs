/*
 * A GTK settings view for editing a document entry's file path, storage mode and web credential
 * flag, which also shows the entry's size, creator and creation date. The constructor forces
 * External mode in two cases: a new document whose data source keeps private attachments, and an
 * embedded document. LoadConnection then fills the widgets. OnModeChanged keeps the mode picked in
 * cbMode in a field and switches which buttons are visible. Save combines that field with the path
 * in txtURI to write the mode, filename, size and file bytes back onto the connection. Save
 * returns false in one case only: a new file larger than the data source's maximum size.
 */
using Client.Helpers;
using Daldevel.Utils;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Gtk;
using RemoteDesktopManager.AddOn;
using System;
using System.IO;

namespace Client.Views.Connections.DocumentSettings
{
    [EditorForTypeDescriptor(typeof(CertificateDocumentTypeDescriptor))]
    [EditorForTypeDescriptor(typeof(DefaultDocumentTypeDescriptor))]
    [EditorForTypeDescriptor(typeof(EmailDocumentTypeDescriptor))]
    [EditorForTypeDescriptor(typeof(ExcelDocumentTypeDescriptor))]
    [EditorForTypeDescriptor(typeof(HtmlDocumentTypeDescriptor))]
    [EditorForTypeDescriptor(typeof(ImageDocumentTypeDescriptor))]
    [EditorForTypeDescriptor(typeof(OneNoteDocumentTypeDescriptor))]
    [EditorForTypeDescriptor(typeof(PhonebookDocumentTypeDescriptor))]
    [EditorForTypeDescriptor(typeof(PowerPointDocumentTypeDescriptor))]
    [EditorForTypeDescriptor(typeof(RDDDocumentTypeDescriptor))]
    [EditorForTypeDescriptor(typeof(RichTextEditorDocumentTypeDescriptor))]
    [EditorForTypeDescriptor(typeof(SpreadsheetDocumentTypeDescriptor))]
    [EditorForTypeDescriptor(typeof(TextEditorDocumentTypeDescriptor))]
    [EditorForTypeDescriptor(typeof(TextPlainDocumentTypeDescriptor))]
    [EditorForTypeDescriptor(typeof(VideoDocumentTypeDescriptor))]
    [EditorForTypeDescriptor(typeof(VisioDocumentTypeDescriptor))]
    [EditorForTypeDescriptor(typeof(WordDocumentTypeDescriptor))]
    public class DefaultDocumentSettingsView : BaseConnectionSettingsView
    {
        /// <summary>
        /// Index of the cbMode model column that OnModeChanged reads the DocumentDataMode value
        /// from.
        /// </summary>
        private const int MODEL_COLUMN_MODE = 1;

        [Builder.Object] private readonly Button butBrowse;
        [Builder.Object] private readonly Button butNavigate;
        [Builder.Object] private readonly CheckButton chkUseDefaultCredentials;
        [Builder.Object] private readonly ComboBox cbMode;
        [Builder.Object] private readonly Entry txtURI;
        [Builder.Object] private readonly Label lblFileSize;
        [Builder.Object] private readonly Label lblCreator;
        [Builder.Object] private readonly Label lblCreationDate;

        private readonly Connection documentConnection;
        /// <summary>
        /// True while the document has no filename yet. In that case Save reads the chosen file's
        /// bytes and size instead of keeping the stored ones.
        /// </summary>
        private bool isNew;
        /// <summary>
        /// Set for OpenXmlDocument entries. It makes Save put a new file's bytes in Document.Data
        /// with Embedded mode rather than passing them to the data source.
        /// </summary>
        private bool embedDataInXml;
        /// <summary>
        /// The mode last picked in cbMode. It keeps the enum default until OnModeChanged runs.
        /// </summary>
        private DocumentDataMode documentDataMode;

        public DefaultDocumentSettingsView(Connection documentConnection)
            : this(documentConnection, BuilderHelper.CreateBuilder())
        {
        }

        private DefaultDocumentSettingsView(Connection documentConnection, Builder builder)
            : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            this.documentConnection = documentConnection;

            // A new document is made External when its data source keeps private attachments. An
            // embedded document is shown as External, since Embedded is left out of the mode list.
            isNew = string.IsNullOrEmpty(this.documentConnection.Document.Filename);
            if (isNew && ((this.documentConnection.IsPrivate &&
                    PrivateConnectionManager.PrivateDataSource.Attachment
                        .IsPrivateAttachmentSupported) ||
                (!this.documentConnection.IsPrivate &&
                 ConnectionManager.DataSource.Attachment.IsPrivateAttachmentSupported))
                || this.documentConnection.Document.DocumentDataMode == DocumentDataMode.Embedded)
            {
                this.documentConnection.Document.DocumentDataMode = DocumentDataMode.External;
            }

            // LoadConnection recomputes isNew from the same filename, so the value set above
            // matters only for the mode check.
            LoadConnection();
        }

        public override bool Save()
        {
            // Cleared first so that a mode which attaches no bytes leaves no attachment info from
            // an earlier Save.
            documentConnection.EmbeddedDataInfo = null;
            documentConnection.Document.DocumentDataMode = documentDataMode;

            // Both file-backed modes share this path. For an existing document only the offline
            // sync size check runs, and the stored bytes stay as they are.
            if (documentDataMode == DocumentDataMode.External || documentDataMode == DocumentDataMode.Embedded)
            {
                if (isNew)
                {
                    if (embedDataInXml)
                    {
                        documentConnection.Document.DocumentDataMode = DocumentDataMode.Embedded;
                        // Embedded: the bytes live in the document itself, and the info keeps only
                        // the path with no data.
                        documentConnection.Document.Data = FileUtils.ReadAllBytes(txtURI.Text);
                        documentConnection.EmbeddedDataInfo = new EmbeddedDataInfo(txtURI.Text, null);
                    }
                    else
                    {
                        // The data source keeps the file beside the entry.
                        documentConnection.Document.DocumentDataMode = DocumentDataMode.External;
                        documentConnection.EmbeddedDataInfo = new EmbeddedDataInfo(txtURI.Text, FileUtils.ReadAllBytes(txtURI.Text));
                    }

                    // Only the name part is kept, so "/tmp/report.docx" is stored as
                    // "report.docx".
                    documentConnection.Document.Filename = System.IO.Path.GetFileName(txtURI.Text);
                    documentConnection.Document.Size = FileUtils.GetFileSize(txtURI.Text);

                    var dataSourceSettings = ConnectionManager.DataSourceSettings;

                    // The file has already been read and the connection fields set by the time
                    // this check runs. Returning false leaves those changes on the connection
                    // object.
                    if (documentConnection.Document.Size > dataSourceSettings.MaxFileSizeByte)
                    {
                        UIService.ShowErrorMessage(string.Format(MsgResources.MaximumFileSize,
                            FormatManager.FormatByteToString(dataSourceSettings.MaxFileSizeByte, false, false)), false);
                        return false;
                    }
                }

                // Runs for new and existing file-backed documents alike, using the entry's own
                // offline sync setting.
                DocumentTypeManager.CheckForOfflineSyncMaxFileSize(documentConnection,
                    documentDataMode, documentConnection.Security.SynchronizeDocumentToOfflineMode);
            }
            else if (documentDataMode == DocumentDataMode.Binary)
            {
                documentConnection.Document.DocumentDataMode = DocumentDataMode.Binary;
                documentConnection.Document.Filename = txtURI.Text;
                // No file is read in this mode. Size is set to -1, which the len > 0 test in
                // LoadConnection shows as an empty label.
                documentConnection.Document.Size = -1;
            }
            else
            {
                // Every other mode is stored as URL. Size is updated only when the text names an
                // existing local file; otherwise the earlier Size is kept.
                documentConnection.Document.DocumentDataMode = DocumentDataMode.URL;
                documentConnection.Document.Filename = txtURI.Text;

                if (File.Exists(txtURI.Text))
                {
                    documentConnection.Document.Size = FileUtils.GetFileSize(txtURI.Text);
                }
            }

            documentConnection.Document.UseWebDefaultCredentials = chkUseDefaultCredentials.Active;

            return true;
        }

        private void LoadConnection()
        {
            isNew = string.IsNullOrEmpty(documentConnection.Document.Filename);
            embedDataInXml = documentConnection.Document.DocumentType == DocumentConnectionType.OpenXmlDocument;

            // Embedded is left out of the list, which is why the constructor turns Embedded into
            // External. The row matching the current mode is the one selected.
            EnumHelper.PopulateLocalized(cbMode, value => value == documentConnection.Document.DocumentDataMode, new DocumentDataMode[] {DocumentDataMode.Embedded}, null);
            txtURI.Text = documentConnection.Document.Filename;
            chkUseDefaultCredentials.Active = documentConnection.Document.UseWebDefaultCredentials;

            // Divides by 1024 until the value is under 1024 or TB is reached. For example,
            // 1,572,864 bytes becomes 1536 KB and then 1.5, shown as "1.5 MB".
            var sizes = new[] { "B", "KB", "MB", "GB", "TB" };
            double len = documentConnection.Document.Size;
            var order = 0;

            while (len >= 1024 && order < sizes.Length - 1)
            {
                order++;
                len /= 1024;
            }

            // A size of zero or below, such as the -1 Binary size, shows an empty label.
            lblFileSize.Text = len > 0 ? $"{len:0.##} {sizes[order]}" : string.Empty;

            lblCreator.Text = documentConnection.CreatedBy;
            lblCreationDate.Text = documentConnection.CreationDateTime?.ToString() ?? string.Empty;
        }

        private void OnModeChanged(object sender, EventArgs args)
        {
            // Without an active row there is no mode to read, so nothing changes.
            if (!cbMode.GetActiveIter(out TreeIter iter))
            {
                return;
            }

            documentDataMode = (DocumentDataMode) cbMode.Model.GetValue(iter, MODEL_COLUMN_MODE);

            // Binary mode shows the navigate button and the credentials checkbox. Every other mode
            // shows Browse instead.
            butNavigate.Visible = documentDataMode == DocumentDataMode.Binary;
            butBrowse.Visible = !butNavigate.Visible;

            chkUseDefaultCredentials.Visible = documentDataMode == DocumentDataMode.Binary;

            // The path is cleared whenever the picked mode differs from the stored one. Switching
            // back to the stored mode does not bring back the earlier text.
            if (documentConnection.Document.DocumentDataMode != documentDataMode)
            {
                txtURI.Text = string.Empty;
            }

            // Announces the new mode to change listeners under the key "documentDataMode".
            OptionChangeManager.SignalChanges(sender, "documentDataMode", documentDataMode);
        }

        private void OnButNavigate(object sender, EventArgs args)
        {
            try
            {
                // If opening the browser fails, the error is only written to the console.
                WebBrowserService.OpenBrowser(txtURI.Text);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        private void OnButBrowse(object sender, EventArgs args)
        {
            if (documentConnection == null)
            {
                return;
            }

            var filter = new FileFilter();

            // Adds one "*.ext" pattern per extension the service returns, all within one filter.
            foreach (string ext in DocumentTypeService.GetFilter(documentConnection))
            {
                filter.AddPattern("*." + ext);
            }

            var fileChooser = new FileChooserDialog(string.Empty, UIManager.GetCurrentModalWindow(), FileChooserAction.Open,
                new object[] { UIResources.butCancel, ResponseType.Cancel, UIResources.butSelect, ResponseType.Ok })
            {
                Filter = filter
            };

            if (fileChooser.Run() == (int) ResponseType.Ok)
            {
                // The dialog is disposed on every way out, including Ok with no file picked.
                if (fileChooser.Filenames.Length == 0)
                {
                    fileChooser.Dispose();
                    return;
                }

                // Only the first selected file is used.
                txtURI.Text = fileChooser.Filenames[0];
            }

            fileChooser.Dispose();
        }
    }
}

/*
 * Edits an HTML editor document's text through an embedded Markdown editor view. The constructor
 * loads from a private attachment when the data source supports them and the document holds no
 * inline data; otherwise it loads from Document.Data. Save writes the editor text back as UTF-8,
 * choosing where to store it by the same attachment support test.
 */
using Client.Helpers;
using Client.Views.TextEditor.Markdown;
using Daldevel.Utils;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Gtk;
using RemoteDesktopManager.AddOn;
using System;
using System.Text;

namespace Client.Views.Connections.DocumentSettings
{
    [EditorForTypeDescriptor(typeof(HtmlEditorDocumentTypeDescriptor))]
    public class HTMLEditorDocumentSettingsView : BaseConnectionSettingsView
    {

        [Builder.Object] private readonly Box boxMain;
        private readonly Connection documentConnection;
        /// <summary>
        /// Added into boxMain by the constructor; Save reads its Text.
        /// </summary>
        private readonly MarkDownEditorView markDownEditor;

        public HTMLEditorDocumentSettingsView(Connection documentConnection)
            : this(documentConnection, BuilderHelper.CreateBuilder())
        {
        }

        private HTMLEditorDocumentSettingsView(Connection documentConnection, Builder builder)
            : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            this.documentConnection = documentConnection;

            markDownEditor = new MarkDownEditorView();
            boxMain.Add(markDownEditor);

            BaseConnectionDataSource dataSource = ConnectionManager.DataSource;
            
            // The attachment is fetched only when Data is null or empty, so inline data, when
            // present, always wins.
            if (dataSource.Attachment.IsPrivateAttachmentSupported && ArrayUtils.IsNullOrEmpty(this.documentConnection.Document.Data))
            {
                var data = AttachmentManager.ExportToBytesEmbeddedAttachment(dataSource.Engine, this.documentConnection.ID.ToString(),
                    PrivateAttachmentType.ConnectionDocument, false);

                // A null export leaves the editor empty.
                if (data != null)
                {
                    LoadText(Encoding.UTF8.GetString(data));
                }
            }
            else if (this.documentConnection.Document.Data != null)
            {
                LoadText(Encoding.UTF8.GetString(this.documentConnection.Document.Data));
            }
        }

        public override bool Save()
        {
            // When private attachments are supported, the text goes to the data source through
            // EmbeddedDataInfo, the inline Data is cleared and the mode becomes External.
            // Otherwise the text is stored inline as Embedded.
            if (ConnectionManager.DataSource.Attachment.IsPrivateAttachmentSupported)
            {
                documentConnection.EmbeddedDataInfo = new EmbeddedDataInfo
                {
                    Data = Encoding.UTF8.GetBytes(markDownEditor.Text)
                };
                documentConnection.Document.Data = null;
                documentConnection.Document.DocumentDataMode = DocumentDataMode.External;
            }
            else
            {
                documentConnection.Document.Data = Encoding.UTF8.GetBytes(markDownEditor.Text);
                documentConnection.Document.DocumentDataMode = DocumentDataMode.Embedded;

            }

            return true;
        }

        private void LoadText(string text)
        {
            // CRLF is turned into LF first so that the next step does not leave a stray "\r". Then
            // every LF becomes the platform newline, so "a\r\nb" becomes "a\nb" and then "a" +
            // NewLine + "b".
            text = text.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);

            markDownEditor.Text = text;
        }
    }


}

/*
 * Shows an RTF document's content as plain text for editing, with size, creator, creation date and
 * an allow-preview flag on an Advanced page. The text comes from a private attachment when these
 * are supported and there is no inline data; otherwise it comes from Document.Data, converted by
 * RtfHelper.ToText. A one-shot buffer Changed handler sets dataModified. Save writes the content
 * back through RtfHelper.ToRtf only when that flag is set, but saves AllowPreview every time.
 */
using Client.Helpers;
using Daldevel.Utils;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Gtk;
using RemoteDesktopManager.AddOn;
using System;

namespace Client.Views.Connections.DocumentSettings
{
    [EditorForTypeDescriptor(typeof(TextRtfDocumentTypeDescriptor))]
    public class TextRTFDocumentSettingsView : BaseConnectionSettingsView
    {
        [Builder.Object] private readonly CheckButton chkAllowPreview;
        [Builder.Object] private readonly Grid gridAdvanced;
        [Builder.Object] private readonly Label lblFileSize;
        [Builder.Object] private readonly Label lblCreator;
        [Builder.Object] private readonly Label lblCreationDate;
        [Builder.Object] private readonly Stack stackPages;
        [Builder.Object] private readonly TextView txtTextView;

        private readonly Connection documentConnection;
        /// <summary>
        /// Becomes true on the first buffer edit and never goes back to false.
        /// </summary>
        private bool dataModified;

        public TextRTFDocumentSettingsView(Connection documentConnection)
            : this(documentConnection, BuilderHelper.CreateBuilder())
        {
        }

        private TextRTFDocumentSettingsView(Connection documentConnection, Builder builder)
            : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);
            BuilderHelper.Translate(gridAdvanced);

            this.documentConnection = documentConnection;

            // The TextView's parent container is used as the Text page.
            stackPages.AddTitled(txtTextView.Parent, UIResources.gbText, UIResources.gbText);
            stackPages.AddTitled(gridAdvanced, UIResources.gbAdvanced, UIResources.gbAdvanced);

            var dataSource = ConnectionManager.DataSource;
            if (dataSource.Attachment.IsPrivateAttachmentSupported && ArrayUtils.IsNullOrEmpty(documentConnection.Document.Data))
            {
                txtTextView.Buffer.Text = RtfHelper.ToText(StringUtils.FromBytes(AttachmentManager.ExportToBytesEmbeddedAttachment(dataSource.Engine, documentConnection.ID.ToString(), PrivateAttachmentType.ConnectionDocument, false)));
            }
            else
            {
                txtTextView.Buffer.Text = RtfHelper.ToText(StringUtils.FromBytes(documentConnection.Document.Data));
            }

            // The same size formatting as the default view; for example, 2048 bytes shows as "2
            // KB".
            var sizes = new[] {"B", "KB", "MB", "GB", "TB"};
            double len = this.documentConnection.Document.Size;
            var order = 0;

            while (len >= 1024 && order < sizes.Length - 1)
            {
                order++;
                len /= 1024;
            }

            lblFileSize.Text = len > 0 ? $"{len:0.##} {sizes[order]}" : string.Empty;
            lblCreator.Text = this.documentConnection.CreatedBy;
            lblCreationDate.Text = this.documentConnection.CreationDateTime?.ToString() ?? string.Empty;

            chkAllowPreview.Active = this.documentConnection.Document.AllowPreview;

            // Subscribed only after the buffer has been filled, so loading the text does not count
            // as an edit.
            txtTextView.Buffer.Changed += OnDataChanged;
        }

        public override bool Save()
        {
            documentConnection.Document.AllowPreview = chkAllowPreview.Active;

            // If the text is unchanged, Save returns before the content is touched, so the stored
            // data stays as loaded.
            if (!dataModified)
            {
                return true;
            }

            // An ID is created only when none exists; an existing ID is kept.
            if (string.IsNullOrEmpty(documentConnection.Document.EmbeddedDataID))
            {
                documentConnection.Document.EmbeddedDataID = Guid.NewGuid().ToString();
            }

            // Templates and child entries always keep their content inline as Embedded, even when
            // the data source supports private attachments.
            if (ConnectionManager.DataSource.Attachment.IsPrivateAttachmentSupported
                && !documentConnection.IsTemplate && !documentConnection.IsChild)
            {
                documentConnection.EmbeddedDataInfo = new EmbeddedDataInfo
                {
                    Data = StringUtils.ToBytes(RtfHelper.ToRtf(txtTextView.Buffer.Text))
                };
                documentConnection.Document.Data = null;
                documentConnection.Document.DocumentDataMode = DocumentDataMode.External;
            }
            else
            {
                documentConnection.Document.Data = StringUtils.ToBytes(RtfHelper.ToRtf(txtTextView.Buffer.Text));
                documentConnection.Document.DocumentDataMode = DocumentDataMode.Embedded;
            }

            return true;
        }

        private void OnDataChanged(object sender, EventArgs args)
        {
            dataModified = true;
            // Unsubscribed after the first change, since further events could not change the flag.
            txtTextView.Buffer.Changed -= OnDataChanged;
        }
    }


}

namespace Daldevel.RemoteDesktopManager.Business
{
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;

    /// <summary>
    /// Document type for HTML text written in the program's editor and kept with the entry.
    /// </summary>
    public class HtmlEditorDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public HtmlEditorDocumentTypeDescriptor()
            : base(
                BusinessResources.DocumentConnectionType_HtmlEditor,
                DocumentConnectionType.HtmlEditor, SvgNames.Html)
        {
            SupportEmbedded = true;
            this.Filter = FilterConsts.HTML_FILTER;
        }

        public override string DefaultExtension
        {
            get { return ".html"; }
        }
    }
}

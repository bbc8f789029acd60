/*
 * Registers HTML pages as a document type that uses the HTML file filter when choosing files and
 * reports .html as its default extension.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    
    /// <summary>
    /// Class connection type desriptor for Connection: Html
    /// </summary>
    public class HtmlDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public HtmlDocumentTypeDescriptor()
            : base(
                BusinessResources.DocumentConnectionType_Html,
                DocumentConnectionType.Html, SvgNames.Html)
        {
            this.Filter = FilterConsts.HTML_FILTER;
        }

        public override string DefaultExtension
        {
            get { return ".html"; }
        }
    }
}

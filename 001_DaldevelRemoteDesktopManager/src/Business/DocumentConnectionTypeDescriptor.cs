using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The document type, whose kinds are the document descriptors.
    /// </summary>
    public class DocumentConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public DocumentConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_Document, ConnectionType.Document, SvgNames.Text)
        {
            this.SupportEmbedded = true;
            this.SupportCredentials = false;
        }
    }
}

using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The folder type, whose kinds are the group descriptors.
    /// </summary>
    public class FolderConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public FolderConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_Group, ConnectionType.Group, SvgNames.Root)
        {
            this.SupportExternal = false;
        }
    }
}

using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A folder that stands for a computer: its entries open on the computer's address.
    /// </summary>
    public class GroupComputerConnectionTypeDescriptor : GroupConnectionTypeDescriptor
    {
        public GroupComputerConnectionTypeDescriptor()
            : base(BusinessResources.GroupConnectionType_Computer, GroupConnectionType.Computer, SvgNames.Root)
        {
        }
    }
}

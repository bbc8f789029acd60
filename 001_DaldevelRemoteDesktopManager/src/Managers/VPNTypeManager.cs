using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The VPNs an entry can open before its session: one for each VPN add-on.
    /// </summary>
    static class VPNTypeManager
    {
        internal static readonly AddOnVPNTypeDescriptor[] Descriptors = new BaseVPNAddOnOptional[]
        {
            new CiscoAnyConnectVPNAddOn(), new FortiClientAddOn(), new GenericVPNAddOn(), new OpenVPNAddOn(),
            new SonicWallNetExtenderAddOn(), new SophosVPNAddOn(), new ViscosityAddOn(),
        }.Select(addOn => new AddOnVPNTypeDescriptor(addOn)).ToArray();

        /// <summary>
        /// The add-on of the entry's VPN, or null when the entry opens no VPN.
        /// </summary>
        internal static BaseVPNAddOnOptional FindAddOn(Connection connection)
            => connection == null ? null : Descriptors.FirstOrDefault(descriptor => descriptor.AddOn.AddOnID == connection.VPN.AddOnID)?.AddOn;
    }
}

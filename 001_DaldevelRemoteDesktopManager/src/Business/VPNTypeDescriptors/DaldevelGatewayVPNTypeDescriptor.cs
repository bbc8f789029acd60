namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// The VPN through the maker's gateway, which a server must have enabled.
    /// </summary>
    public class DaldevelGatewayVPNTypeDescriptor : VPNTypeDescriptor
    {
    }
}

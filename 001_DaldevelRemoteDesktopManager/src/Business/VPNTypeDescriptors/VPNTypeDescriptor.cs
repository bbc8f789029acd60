namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// A kind of VPN an entry can open before its session.
    /// </summary>
    public abstract class VPNTypeDescriptor
    {
    }
}

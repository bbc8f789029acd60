using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// A VPN opened through one of the VPN add-ons.
    /// </summary>
    public class AddOnVPNTypeDescriptor : VPNTypeDescriptor
    {
        public AddOnVPNTypeDescriptor(BaseVPNAddOnOptional addOn)
        {
            this.AddOn = addOn;
        }

        public BaseVPNAddOnOptional AddOn { get; }
    }
}

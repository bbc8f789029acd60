using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The private key type: an entry that holds a key (pasted or in a file) for the entries that
    /// sign in with it.
    /// </summary>
    public class PrivateKeyConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public PrivateKeyConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_PrivateKey, ConnectionType.PrivateKey, SvgNames.ApiKey)
        {
            this.SupportExternal = false;
            this.SupportCredentials = false;
            this.SupportPrivateKey = true;
        }
    }
}

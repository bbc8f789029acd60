using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The LogMeIn session type. Its host and credentials are the entry's own host fields.
    /// </summary>
    public class LogMeInConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public LogMeInConnectionTypeDescriptor()
            : base(BusinessResources.ConnectionType_LogMeIn, ConnectionType.LogMeIn, SvgNames.RDM)
        {
            SupportEmbedded = true;
            ConnectionCategory = ConnectionCategory.Remote;
        }
    }
}

/*
 * Declares the database connector descriptor, an empty subclass of ConnectionConnectorDescriptor.
 */
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class DatabaseConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {
    }
}

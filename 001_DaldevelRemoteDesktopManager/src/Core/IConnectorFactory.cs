global using IConnectorFactory = Daldevel.RemoteDesktopManager.Core.IConnectorFactory;

using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors;

namespace Daldevel.RemoteDesktopManager.Core
{
    /// <summary>
    /// Makes the connector that opens an entry of a type, embedded in the program or outside it.
    /// The files name it IConnectorFactory, Core.IConnectorFactory and plain under
    /// <c>using Core;</c>: one type, with a global alias.
    /// </summary>
    public interface IConnectorFactory
    {
        BaseConnector ConnectorForAddOnConnectionTypeDescriptor(AddOnConnectionTypeDescriptor descriptor, bool embedded);

        /// <summary>
        /// <paramref name="parameter"/> is handed to the connector as it is.
        /// </summary>
        BaseConnector ConnectorForConnectionTypeDescriptor(BaseConnectionTypeDescriptor descriptor, bool embedded = false, object parameter = null);
    }
}

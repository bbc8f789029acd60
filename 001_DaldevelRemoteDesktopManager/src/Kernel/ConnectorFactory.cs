/*
 * A static front for the connector factory. Both methods pass their arguments unchanged to the
 * replaceable Factory instance, which starts as a DefaultConnectorFactory.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Core;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The connector factory of the program.
    /// </summary>
    public static class ConnectorFactory
    {
        /// <summary>
        /// Settable, so another IConnectorFactory can replace the default. Every later call goes
        /// through the new value, and a null value makes both methods throw NullReferenceException.
        /// </summary>
        public static IConnectorFactory Factory { get; set; } = new DefaultConnectorFactory();

        public static BaseConnector ConnectorForAddOnConnectionTypeDescriptor(AddOnConnectionTypeDescriptor descriptor, bool embedded)
            => Factory.ConnectorForAddOnConnectionTypeDescriptor(descriptor, embedded);

        /// <summary>
        /// The defaults match the interface: not embedded, no parameter.
        /// </summary>
        public static BaseConnector ConnectorForConnectionTypeDescriptor(BaseConnectionTypeDescriptor descriptor, bool embedded = false, object parameter = null)
            => Factory.ConnectorForConnectionTypeDescriptor(descriptor, embedded, parameter);
    }
}

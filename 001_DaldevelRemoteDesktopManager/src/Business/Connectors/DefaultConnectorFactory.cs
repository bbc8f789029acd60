using Daldevel.RemoteDesktopManager.Core;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    /// <summary>
    /// The program's connectors: command lines run in the shell; every other type is opened by its
    /// session program, a host the program starts (see <see cref="SessionHostConnector"/>).
    /// </summary>
    public class DefaultConnectorFactory : IConnectorFactory
    {
        public BaseConnector ConnectorForAddOnConnectionTypeDescriptor(AddOnConnectionTypeDescriptor descriptor, bool embedded)
            => new SessionHostConnector(descriptor, embedded, descriptor?.SessionAddOn2);

        public BaseConnector ConnectorForConnectionTypeDescriptor(BaseConnectionTypeDescriptor descriptor, bool embedded = false, object parameter = null)
        {
            if (descriptor is CommandLineConnectionTypeDescriptor)
            {
                return new CommandLineConnector(descriptor, false, parameter);
            }

            return new SessionHostConnector(descriptor, embedded, parameter);
        }
    }
}

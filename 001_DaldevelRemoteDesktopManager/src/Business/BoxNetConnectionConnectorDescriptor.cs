/*
 * Declares a connector descriptor with no members; ConnectionConnectorDescriptor supplies all
 * behavior.
 */
using Core;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class BoxNetConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {
    }
}

/*
 * Declares the GoToAssist connector descriptor, with no members of its own.
 */
using Daldevel.RemoteDesktopManager.Business.Connectors.Locale;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class GoToAssistConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {
    }
}

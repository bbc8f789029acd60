/*
 * Declares the connector descriptor for group entries. It adds and overrides nothing, so any code
 * that asks it for connectors or HTML export rows gets the behavior ConnectionConnectorDescriptor
 * defines.
 */
using Daldevel.CompilationDirectives;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Editors;
using Daldevel.RemoteDesktopManager.DataSource;
using Daldevel.RemoteDesktopManager.Exceptions;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Tools.Model;
using Daldevel.RemoteDesktopManager.UserControls;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class GroupConnectorDescriptor : ConnectionConnectorDescriptor
    {
    }
}

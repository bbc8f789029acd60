/*
 * Describes the ControlUp connection type by passing its localized name, the
 * ConnectionType.ControlUp value and its icon name to the base descriptor.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Json;
using Newtonsoft.Json;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Connectors.ControlUp;
using Daldevel.RemoteDesktopManager.Business.Editors.ControlUp;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class ControlUpConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public ControlUpConnectionTypeDescriptor() : base(BusinessResources.ConnectionType_ControlUp, ConnectionType.ControlUp, SvgNames.ControlUp)
        {
            // ControlUp entries can be opened externally or built in, but not embedded, and they
            // take no per-connection overrides.
            SupportExternal = true;
            SupportEmbedded = false;
            SupportBuiltIn = true;
            SupportConnectionOverrides = false;
        }
    }
}

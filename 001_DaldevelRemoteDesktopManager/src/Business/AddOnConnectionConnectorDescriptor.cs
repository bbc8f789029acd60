/*
 * Chooses an embedded or external connector for an add-on connection type. After a session closes,
 * it hands the add-on's properties to the add-on's own close hook. CreateConnector receives the
 * mode the user asked for, and AfterClose runs the base close handling before anything else.
 */
using Core;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class AddOnConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {
        /// <summary>
        /// Yields null when Descriptor is any type other than AddOnConnectionTypeDescriptor.
        /// </summary>
        public AddOnConnectionTypeDescriptor AddOnDescriptor => this.Descriptor as AddOnConnectionTypeDescriptor;

        public override void AfterClose(ConnectionResult connectionResult)
        {
            base.AfterClose(connectionResult);
            // The base handling runs even when there is no result or no connection; only the
            // add-on hook is skipped then. When SessionAddOn2 is null, nothing further happens.
            if (connectionResult?.Connection == null) return;
            this.AddOnDescriptor.SessionAddOn2?.AfterClose(connectionResult.Connection.AddOn.Properties);
        }

        protected override BaseConnector CreateConnector(IConnectorFactory connectorFactory, Connection connection, OpenConnectionMode openConnectionMode)
        {
            // An explicit external request wins only when the type supports external. Otherwise
            // control falls through to the embedded check.
            if (openConnectionMode == OpenConnectionMode.ExternalApplication && this.Descriptor.SupportExternal)
            {
                return connectorFactory.ConnectorForAddOnConnectionTypeDescriptor(this.AddOnDescriptor, false);
            }

            // Either the mode or the connection's OpenEmbedded flag can ask for embedding, but it
            // is granted only if the type supports it. Example: mode ExternalApplication on a type
            // without SupportExternal, with OpenEmbedded true and SupportEmbedded true, gives an
            // embedded connector.
            if (openConnectionMode == OpenConnectionMode.Embedded || connection.OpenEmbedded)
            {
                if (this.Descriptor.SupportEmbedded)
                {
                    return connectorFactory.ConnectorForAddOnConnectionTypeDescriptor(this.AddOnDescriptor, true);
                }
            }

            // Fallback when no earlier branch returned: an external connector.
            return connectorFactory.ConnectorForAddOnConnectionTypeDescriptor(this.AddOnDescriptor, false);
        }
    }
}

/*
 * When a BeyondTrust Password Safe session closes, looks up the stored source entry and, if that
 * entry asks for it, releases its latest request through a reader obtained from
 * BeyondTrustPasswordSafeConsoleHelper. The reader is fetched by the entry's ID, used for one
 * release and then disposed. CreateConnector embeds the session unless an external application was
 * requested.
 */
using System;
using Core;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class BeyondTrustPasswordSafeConnectionConnectorDescriptor : ConnectionConnectorDescriptor
    {

        /// <summary>
        /// Does not call base.AfterClose. Each missing input below ends the method early and
        /// silently; only a missing reader is logged.
        /// </summary>
        public override void AfterClose(ConnectionResult connectionResult)
        {
            if (connectionResult == null)
                return;

            if (connectionResult.Connection == null)
                return;

            if (string.IsNullOrEmpty(connectionResult.OriginalConnectionID))
                return;

            // The settings come from the stored entry found by OriginalConnectionID, not from
            // connectionResult.Connection, which is only checked for null.
            var connection = EngineCurrencyManager.DataSourceEngine.FindConnection(connectionResult.OriginalConnectionID);

            if (connection == null)
                return;

            // Nothing is released unless the stored entry has CheckInRequestOnClose turned on.
            if (!connection.BeyondTrustPasswordSafeConsole.CheckInRequestOnClose)
                return;

            // The reader is looked up by the stored entry's ID as a string.
            var reader = BeyondTrustPasswordSafeConsoleHelper.GetAndRemoveReader(connection.ID.ToString());

            if (reader == null)
            {
                LogManager.LogDebug(MsgResources.TheRequestWasUnableToBeCheckedIn, DebugLevel.Info);
                return;
            }

            try
            {
                var connectionSettings = connection.BeyondTrustPasswordSafeConsole;
                // Only the latest request for the entry's system and account is released. If there
                // is none, the method returns, and the finally block still disposes the reader.
                var latestRequest = reader.GetLatestRequest(connectionSettings.SystemID, connectionSettings.AccountID);

                if (latestRequest == null)
                    return;

                var releaseTicketNote = "Closed from Remote Desktop Manager.";
                reader.ReleaseRequest(latestRequest.RequestId, releaseTicketNote);
                LogManager.LogDebug(MsgResources.TheRequestHasBeenSuccessfullyCheckedIn, DebugLevel.Info);
                
            }
            catch (Exception e)
            {
                // Any failure while fetching or releasing the request is logged silently, so
                // closing the session is not interrupted.
                LogManager.LogSilentError(e);
            }
            finally
            {
                // Runs on every path once a reader was obtained, including the early return when
                // no request is found.
                reader.Dispose();
            }
        }
        protected override BaseConnector CreateConnector(IConnectorFactory connectorFactory, Connection connection, OpenConnectionMode openConnectionMode)
        {
            var shouldEmbed = false;
            // ExternalApplication forces an external connector; otherwise the Embedded mode or the
            // connection's OpenEmbedded flag turns embedding on.
            if (openConnectionMode != OpenConnectionMode.ExternalApplication)
            {
                if (connection.OpenEmbedded || openConnectionMode == OpenConnectionMode.Embedded)
                {
                    shouldEmbed = true;
                }
            }

            return connectorFactory.ConnectorForConnectionTypeDescriptor(this.Descriptor, shouldEmbed);
        }
    }
}

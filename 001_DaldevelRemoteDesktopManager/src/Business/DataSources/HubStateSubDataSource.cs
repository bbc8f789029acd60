 /*
  * Maps entry state operations onto DaldevelHubDataSourceManager for the parent hub data source:
  * check-out and check-in, edit locks, marking sessions closed, clearing states and state queries.
  * Each operation first returns a neutral result (false, null or an empty array) without
  * contacting the server when IsSupported is false or the parent is offline. Most methods take the
  * repository from the current data source, while LockEdit uses the entry's own RepositoryID. An
  * ApiException goes to the parent's IHubApiExceptionHandler when there is one and is turned into
  * the same neutral result.
  */
 using Daldevel.Hub.Clients;
using Daldevel.RemoteDesktopManager.Business.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;
using System;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class HubStateSubDataSource : StateSubDataSource
    {
        /// <summary>
        /// This is re-evaluated on every access, so each operation asks the manager again whether
        /// the parent's server is at least version 2022.2.0.
        /// </summary>
        public override bool IsSupported => DaldevelHubDataSourceManager.IsSupportedByServerSince(Parent.ID, new Version(2022, 2, 0));

        public override bool IsSupportedCheckInOverride => true;

        public override bool IsSupportedMarkAsClosedRunnings => true;

        public override bool CheckIn(Guid connectionID)
        {
            if (!IsSupported || Parent.IsOffline)
            {
                return false;
            }

            var dataSourceID = Parent.ID;
            // The current data source's RepositoryID must parse as a GUID. Otherwise Guid.Parse
            // throws outside the try block, and the handler is not called.
            var repositoryID = Guid.Parse(DataSourceManager.GetCurrentDataSource().RepositoryID);

            try
            {
                DaldevelHubDataSourceManager.CheckIn(dataSourceID, repositoryID, connectionID);
                return true;
            }
            catch (ApiException exception)
            {
                this.HandleApiException(exception);
                return false;
            }
        }

        public override bool CheckOut(Connection connection, string comment, DateTime? expirationDate)
        {
            if (!IsSupported || Parent.IsOffline)
            {
                return false;
            }

            var dataSourceID = Parent.ID;
            var repositoryID = Guid.Parse(DataSourceManager.GetCurrentDataSource().RepositoryID);

            try
            {
                DaldevelHubDataSourceManager.CheckOut(dataSourceID, repositoryID, connection.ID, comment, expirationDate);
                return true;
            }
            catch (ApiException exception)
            {
                this.HandleApiException(exception);
                return false;
            }
        }

        public override ConnectionStateInformation[] GetAllConnectionStates()
        {
            if (!IsSupported || Parent.IsOffline)
            {
                return Array.Empty<ConnectionStateInformation>();
            }

            var dataSourceID = Parent.ID;
            var repositoryID = Guid.Parse(DataSourceManager.GetCurrentDataSource().RepositoryID);

            // Only this query checks for the "none" repository. It then returns an empty array
            // without a server request.
            if (repositoryID.Equals(RepositoryManager.NoneRepositoryID))
            {
                return Array.Empty<ConnectionStateInformation>();
            }

            try
            {
                return DaldevelHubDataSourceManager.GetAllConnectionStates(dataSourceID, repositoryID);
            }
            catch (ApiException exception)
            {
                this.HandleApiException(exception);
                return Array.Empty<ConnectionStateInformation>();
            }
        }

        public override ConnectionStateInformationDetail GetCheckOut(string connectionID, bool canRetry = true)
        {
            if (!IsSupported || Parent.IsOffline)
            {
                return null;
            }

            var dataSourceID = Parent.ID;
            var repositoryID = Guid.Parse(DataSourceManager.GetCurrentDataSource().RepositoryID);

            try
            {
                // The string ID is converted with ToGuid before the server call. A missing
                // check-out or a failure both reach the caller as null.
                return DaldevelHubDataSourceManager.GetCheckOut(dataSourceID, repositoryID, connectionID.ToGuid());
            }
            catch (ApiException exception)
            {
                this.HandleApiException(exception);
                return null;
            }
        }

        public override ConnectionStateInformationDetail GetLockEdit(string connectionID)
        {
            if (!IsSupported || Parent.IsOffline)
            {
                return null;
            }

            var dataSourceID = Parent.ID;
            var repositoryID = Guid.Parse(DataSourceManager.GetCurrentDataSource().RepositoryID);

            try
            {
                return DaldevelHubDataSourceManager.GetLockEdit(dataSourceID, repositoryID, connectionID.ToGuid());
            }
            catch (ApiException exception)
            {
                this.HandleApiException(exception);
                return null;
            }
        }

        public override bool LockEdit(Connection connection)
        {
            if (!IsSupported || Parent.IsOffline)
            {
                return false;
            }

            var dataSourceID = Parent.ID;
            // Unlike the other operations, the lock is placed in the repository recorded on the
            // entry, not in the current data source's repository.
            var repositoryID = connection.RepositoryID.ToGuid();

            try
            {
                DaldevelHubDataSourceManager.LockEdit(dataSourceID, repositoryID, connection.ID);
                return true;
            }
            catch (ApiException exception)
            {
                this.HandleApiException(exception);
                return false;
            }
        }

        public override bool MarkAsClosed(Guid connectionID)
        {
            if (!IsSupported || Parent.IsOffline)
            {
                return false;
            }

            var dataSourceID = Parent.ID;
            var repositoryID = Guid.Parse(DataSourceManager.GetCurrentDataSource().RepositoryID);

            try
            {
                DaldevelHubDataSourceManager.MarkAsClosed(dataSourceID, repositoryID, connectionID);
                return true;
            }
            catch (ApiException exception)
            {
                this.HandleApiException(exception);
                return false;
            }
        }

        public override bool ReleaseLockEdit(Guid connectionID)
        {
            if (!IsSupported || Parent.IsOffline)
            {
                return false;
            }

            var dataSourceID = Parent.ID;
            var repositoryID = Guid.Parse(DataSourceManager.GetCurrentDataSource().RepositoryID);

            try
            {
                DaldevelHubDataSourceManager.ReleaseLockEdit(dataSourceID, repositoryID, connectionID);
                return true;
            }
            catch (ApiException exception)
            {
                this.HandleApiException(exception);
                return false;
            }
        }

        public override bool DeleteAllStatesFromConnection(Guid connectionID)
        {
            if (!IsSupported || Parent.IsOffline)
            {
                return false;
            }

            var dataSourceID = Parent.ID;
            var repositoryID = Guid.Parse(DataSourceManager.GetCurrentDataSource().RepositoryID);

            try
            {
                // Removes every stored state of the entry on the server through DeleteEntryStates.
                DaldevelHubDataSourceManager.DeleteEntryStates(dataSourceID, repositoryID, connectionID);
                return true;
            }
            catch (ApiException exception)
            {
                this.HandleApiException(exception);
                return false;
            }
        }

        public override bool MarkAsClosedRunnings(Guid connectionID)
        {
            if (!IsSupported || Parent.IsOffline)
            {
                return false;
            }

            var dataSourceID = Parent.ID;
            var repositoryID = Guid.Parse(DataSourceManager.GetCurrentDataSource().RepositoryID);

            try
            {
                // This calls the same MarkAsClosed endpoint as MarkAsClosed, so for this data
                // source the two methods send identical requests.
                DaldevelHubDataSourceManager.MarkAsClosed(dataSourceID, repositoryID, connectionID);
                return true;
            }
            catch (ApiException exception)
            {
                this.HandleApiException(exception);
                return false;
            }
        }

        private void HandleApiException(ApiException e)
        {
            // Without an IHubApiExceptionHandler parent the exception is dropped. Callers only see
            // the false, null or empty result.
            if (Parent is IHubApiExceptionHandler handler)
            {
                handler.HandleApiException(e);
            }
        }
    }
}

/*
 * Security sub data source for a private vault. It fetches the current hub user and marks that
 * user as administrator, and forwards API errors to the parent's handler when the parent has one.
 */
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Hub.Clients;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class HubPrivateSecuritySubDataSource : HubSecuritySubDataSource
    {
        public override UserEntity GetUser()
        {
            try
            {
                var user = DaldevelHubDataSourceManager.GetCurrentUser(Parent.ID);
                // The admin flag is set only on the returned user object.
                user.UserSecurity.IsAdministrator = true;

                return user;
            }
            catch (ApiException e)
            {
                HandleApiException(e);

                return null;
            }
        }

        private void HandleApiException(ApiException e)
        {
            // If the parent has no handler, the exception goes no further and callers see only
            // null.
            if (Parent is IHubApiExceptionHandler handler)
            {
                handler.HandleApiException(e);
            }
        }
    }
}

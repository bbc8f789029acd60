using System;
using System.Collections.Generic;
using Daldevel.Hub.Clients;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The overrides of the signed-in user, kept on the Hub encrypted with the hub key.
    /// </summary>
    public class HubConnectionOverrideSubDataSource : ConnectionOverrideSubDataSource
    {
        public override IEnumerable<BaseConnectionOverride> GetConnectionOverrides()
        {
            try
            {
                return DaldevelHubDataSourceManager.GetUserConnectionOverrides(this.Parent.ID);
            }
            catch (ApiException e)
            {
                (this.Parent as IHubApiExceptionHandler)?.HandleApiException(e);
                return Array.Empty<BaseConnectionOverride>();
            }
        }
    }
}

using Daldevel.Hub.Clients;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// A data source that decides what to do when the hub refuses a call.
    /// </summary>
    public interface IHubApiExceptionHandler
    {
        void HandleApiException(ApiException e);
    }
}

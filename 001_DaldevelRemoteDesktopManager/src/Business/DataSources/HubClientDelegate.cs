/*
 * An HTTP message handler for hub requests that forwards to an HttpClientHandler with gzip and
 * deflate decompression. Before sending, it sets the bearer token from the shared
 * HubWebAuthentication and a hub-platform header, and it logs each request and response at the
 * VeryDetailed level. A 401 response triggers a token refresh without a browser window, then the
 * same request is sent once more. The second response is returned whatever its status.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class HubClientDelegate : DelegatingHandler
    {
        private readonly HubWebAuthentication webAuthentication;

        public HubClientDelegate(HubWebAuthentication webAuthentication)
        {
            this.webAuthentication = webAuthentication;
            // The inner handler is created here, so an HttpClient built on this delegate needs no
            // other handler chain.
            this.InnerHandler = new HttpClientHandler()
            {
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
            };
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            ProfileManager.LogDebug(string.Format("{0} {1}", request.Method, request.RequestUri), ProfilerLevel.VeryDetailed);

            SetCustomHeaders(request);
            var response = await base.SendAsync(request, cancellationToken);

            // Only 401 leads to a refresh. Every other status, errors included, is returned after
            // one attempt.
            if (response.StatusCode != HttpStatusCode.Unauthorized)
            {
                ProfileManager.LogDebug(string.Format("[R] {0} {1} => {2} {3} ", request.Method, request.RequestUri, (int)response.StatusCode, response.ReasonPhrase), ProfilerLevel.VeryDetailed);
                return response;
            }

            // The refresh runs synchronously and must update BearerToken, because SetCustomHeaders
            // reads that property again for the retry.
            webAuthentication.RefreshBearerTokenWithoutBrowserWindow();

            SetCustomHeaders(request);
            ProfileManager.LogDebug(string.Format("2x {0} - {1}", request.Method, request.RequestUri), ProfilerLevel.VeryDetailed);

            response = await base.SendAsync(request, cancellationToken);

            ProfileManager.LogDebug(string.Format("[R] {0} {1} => {2} {3} ", request.Method, request.RequestUri, (int)response.StatusCode, response.ReasonPhrase), ProfilerLevel.VeryDetailed);
            return response;
        }

        private void SetCustomHeaders(HttpRequestMessage request)
        {
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", webAuthentication.BearerToken);
            // The header is removed first because Add would append a second hub-platform value
            // when the same request is prepared again for the retry.
            request.Headers.Remove("hub-platform");
            request.Headers.Add("hub-platform", (ApplicationManager.IsLauncher ? 8 : 2).ToString());
        }
    }
}

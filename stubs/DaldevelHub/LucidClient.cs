// Stand-in for the client of the sign-in service (Daldevel.Hub.Lucid.Clients): asks the local sign-in service of LocalHubServer for the account's keys.
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Daldevel.Hub.Clients;
using Newtonsoft.Json;

namespace Daldevel.Hub.Lucid.Clients
{
    /// <summary>
    /// The account calls of the sign-in service at an authority, sent through the given
    /// HttpClient (whose handlers add the bearer token of the account).
    /// </summary>
    public class LucidClient
    {
        private readonly string authority;

        private readonly HttpClient httpClient;

        public LucidClient(string authority, HttpClient httpClient)
        {
            this.authority = authority;
            this.httpClient = httpClient;
        }

        /// <summary>
        /// The account's private key as this device saved it, encrypted with the device key.
        /// </summary>
        public EncryptionContext ApiV1AccountEncryptionContext(string deviceKeyId)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, LocalHubServer.GetAddress("lucid", nameof(ApiV1AccountEncryptionContext)))
            {
                Content = new StringContent(JsonConvert.SerializeObject(new object[] { deviceKeyId }), Encoding.UTF8, "application/json"),
            };
            request.Headers.Add(LocalHubServer.BaseUrlHeader, this.authority ?? string.Empty);

            using var response = Task.Run(() => this.httpClient.SendAsync(request)).GetAwaiter().GetResult();
            var body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            if (!response.IsSuccessStatusCode)
            {
                throw new ApiException("The sign-in service refused the encryption context.", (int)response.StatusCode, body, null, null);
            }

            return JsonConvert.DeserializeObject<EncryptionContext>(body, LocalHubServer.JsonSettings);
        }
    }
}

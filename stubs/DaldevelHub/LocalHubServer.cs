// Stand-in for the Hub vault service and its sign-in service: a loopback HTTP listener in this process that answers the calls of HubClient and LucidClient.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Daldevel.Hub.Clients
{
    /// <summary>
    /// The local hub: an HTTP listener on a free loopback port, started at the first call. A call
    /// is posted to <c>/hub/&lt;operation&gt;</c> (or <c>/lucid/&lt;operation&gt;</c>) with its
    /// arguments as a JSON array; the header <see cref="BaseUrlHeader"/> names the hub the program
    /// is set to, which selects the store. The bearer token (or the "AppUser" key) is checked
    /// against the local sign-in service: calls other than the health check and the server
    /// configuration answer 401 without a valid token.
    /// </summary>
    public static class LocalHubServer
    {
        public const string BaseUrlHeader = "x-local-hub";

        public const string HubVersion = "2024.1.0";

        public static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            DateTimeZoneHandling = DateTimeZoneHandling.Utc,
            NullValueHandling = NullValueHandling.Include,
        };

        private static readonly object StartLock = new object();

        private static HttpListener listener;

        private static int port;

        /// <summary>
        /// The address of an operation of the local hub ("hub") or sign-in service ("lucid").
        /// </summary>
        public static Uri GetAddress(string service, string operation)
        {
            EnsureStarted();
            return new Uri($"http://127.0.0.1:{port}/{service}/{operation}");
        }

        private static void EnsureStarted()
        {
            lock (StartLock)
            {
                if (listener != null)
                {
                    return;
                }

                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();

                listener = new HttpListener();
                listener.Prefixes.Add($"http://127.0.0.1:{port}/");
                listener.Start();
                new Thread(Listen) { IsBackground = true, Name = "Local hub" }.Start();
            }
        }

        private static void Handle(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                var segments = context.Request.Url.AbsolutePath.Trim('/').Split('/');
                if (segments.Length != 2)
                {
                    throw new LocalHubException(404, "No such call.");
                }

                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }

                var arguments = string.IsNullOrEmpty(body) ? new JArray() : JArray.Parse(body);
                var address = context.Request.Headers[BaseUrlHeader];
                var authorization = context.Request.Headers["Authorization"];

                var result = segments[0] == "lucid"
                    ? LocalLucidStore.Instance.Invoke(segments[1], authorization, arguments)
                    : segments[0] == "hub" ? Invoke(segments[1], address, authorization, arguments) : throw new LocalHubException(404, "No such service.");

                response.StatusCode = 200;
                if (result is LocalHubFile file)
                {
                    response.AddHeader("data-key", file.DataKey ?? string.Empty);
                    response.ContentType = "application/octet-stream";
                    response.OutputStream.Write(file.Content, 0, file.Content.Length);
                }
                else
                {
                    Write(response, "application/json", JsonConvert.SerializeObject(result, JsonSettings));
                }
            }
            catch (Exception e)
            {
                var error = e is TargetInvocationException { InnerException: not null } ? e.InnerException : e;
                response.StatusCode = error is LocalHubException hubException ? hubException.StatusCode : 500;
                Write(response, "text/plain", error is LocalHubException ? error.Message : error.ToString());
            }
            finally
            {
                response.Close();
            }
        }

        private static object Invoke(string operation, string address, string authorization, JArray arguments)
        {
            var method = typeof(LocalHubService).GetMethod(operation, BindingFlags.Public | BindingFlags.Instance)
                ?? throw new LocalHubException(404, "No such call: " + operation);
            var parameters = method.GetParameters();
            if (parameters.Length != arguments.Count)
            {
                throw new LocalHubException(400, "Wrong number of arguments for " + operation + ".");
            }

            var values = parameters.Select((p, i) => arguments[i].Type == JTokenType.Null ? null : arguments[i].ToObject(p.ParameterType, JsonSerializer.Create(JsonSettings))).ToArray();
            var store = LocalHubStore.ForAddress(address);
            var anonymous = operation == nameof(LocalHubService.GetHealthz) || operation == nameof(LocalHubService.GetServerConfiguration);
            var account = anonymous ? null : LocalLucidStore.Instance.FindAccount(authorization) ?? throw new LocalHubException(401, "No valid session.");

            return store.Work(data =>
            {
                var service = new LocalHubService(store, data, account);
                var result = method.Invoke(service, values);
                return (result, service.Changed);
            });
        }

        private static void Listen()
        {
            while (true)
            {
                var context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private static void Write(HttpListenerResponse response, string contentType, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
            response.ContentType = contentType;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }

    /// <summary>
    /// An error the local hub answers with: the status and, for a 403, the reason.
    /// </summary>
    public class LocalHubException : Exception
    {
        public LocalHubException(int statusCode, string message)
            : base(message)
        {
            this.StatusCode = statusCode;
        }

        public int StatusCode { get; }
    }

    /// <summary>
    /// A file the local hub sends as the body, with its key in the "data-key" header.
    /// </summary>
    public class LocalHubFile
    {
        public byte[] Content { get; set; }

        public string DataKey { get; set; }
    }
}

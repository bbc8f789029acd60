// Stand-in for the Hub vault service client (Daldevel.Hub.Clients): the error of a call the service refused.
using System;
using System.Collections.Generic;

namespace Daldevel.Hub.Clients
{
    /// <summary>
    /// A call the service answered with an error status: 401 no session, 403 refused (the reason
    /// in <see cref="Response"/>), 404 not found.
    /// </summary>
    public class ApiException : Exception
    {
        public ApiException(string message, int statusCode, string response, IReadOnlyDictionary<string, IEnumerable<string>> headers, Exception innerException)
            : base(message + "\n\nStatus: " + statusCode + "\nResponse: \n" + response, innerException)
        {
            this.StatusCode = statusCode;
            this.Response = response;
            this.Headers = headers;
        }

        public IReadOnlyDictionary<string, IEnumerable<string>> Headers { get; }

        public string Response { get; }

        public int StatusCode { get; }

        public bool IsNotFound() => this.StatusCode == 404;
    }
}

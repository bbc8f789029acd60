// Stand-in for the BeyondTrust Password Safe server: a reader over requests kept in memory, written from the program's callers only.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The password requests of one Password Safe session: the latest open request of a system
    /// account, and its release.
    /// </summary>
    public class BeyondTrustPasswordSafeConsoleReader : IDisposable
    {
        private readonly List<BeyondTrustPasswordSafeRequest> requests = new List<BeyondTrustPasswordSafeRequest>();

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Opens a request for the account of the system; its ID is returned.
        /// </summary>
        public string CreateRequest(string systemID, string accountID)
        {
            var request = new BeyondTrustPasswordSafeRequest { RequestId = Guid.NewGuid().ToString(), SystemID = systemID, AccountID = accountID };
            this.requests.Add(request);
            return request.RequestId;
        }

        public void Dispose() => this.IsDisposed = true;

        /// <summary>
        /// The last request of the account that is not released, or null.
        /// </summary>
        public BeyondTrustPasswordSafeRequest GetLatestRequest(string systemID, string accountID)
            => this.requests.LastOrDefault(r => r.SystemID == systemID && r.AccountID == accountID && r.ReleaseNote == null);

        public void ReleaseRequest(string requestId, string note)
        {
            var request = this.requests.First(r => r.RequestId == requestId);
            request.ReleaseNote = note ?? string.Empty;
        }
    }

    /// <summary>
    /// One password request; a released request has its release note.
    /// </summary>
    public class BeyondTrustPasswordSafeRequest
    {
        public string AccountID { get; set; }

        public string ReleaseNote { get; set; }

        public string RequestId { get; set; }

        public string SystemID { get; set; }
    }
}

// Stand-in for the server's privileged access models (Daldevel.Server), written from the client's calls.
using System;

namespace Daldevel.Server.Pam.Dto
{
    /// <summary>
    /// A request to check out a privileged credential for a time, and its state.
    /// </summary>
    public class PamCheckout
    {
        public DateTime? ApprovalDate { get; set; }

        public string ApprovedBy { get; set; }

        public DateTime? CheckInDate { get; set; }

        public Guid CredentialID { get; set; }

        public int Duration { get; set; }

        public Guid ID { get; set; }

        public string Reason { get; set; }

        public DateTime RequestDate { get; set; }

        public string RequestedBy { get; set; }

        public PamCheckoutStatus Status { get; set; }
    }

    public enum PamCheckoutStatus
    {
        Pending,
        Active,
        CheckedIn,
        Denied,
    }

    /// <summary>
    /// A privileged credential as a session uses it, without its password.
    /// </summary>
    public class PamCredentialForBrokering
    {
        public Guid ID { get; set; }

        public string Name { get; set; }

        public string UserName { get; set; }
    }
}

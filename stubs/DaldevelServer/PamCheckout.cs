// Stand-in for the server's privileged access models (Daldevel.Server), written from the client's calls.
using System;
using Daldevel.Server.Managers.Pam.Enums;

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

        public string CredentialName { get; set; }

        public int Duration { get; set; }

        public Guid ID { get; set; }

        public string Reason { get; set; }

        public DateTime RequestDate { get; set; }

        public PamCheckoutPermissions ResolvedPermissions { get; set; }

        public CheckoutStatus Status { get; set; }

        public string UserName { get; set; }
    }

    /// <summary>
    /// What the current user may do with a checkout.
    /// </summary>
    public class PamCheckoutPermissions
    {
        public bool CanApproveCheckoutRequest { get; set; }

        public bool CanForceCheckin { get; set; }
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

namespace Daldevel.Server.Managers.Pam.Enums
{
    public enum CheckoutStatus
    {
        PendingApproval,
        InUse,
        CheckedIn,
        Denied,
    }
}

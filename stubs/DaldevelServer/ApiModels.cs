// Stand-in for the server's web API models (Daldevel.Server), written from the client's calls.
using System;
using System.Collections.Generic;

namespace Daldevel.Server.ApiWrapper.Models
{
    /// <summary>
    /// A sign-in with an application password, as scripts do.
    /// </summary>
    public class LoginParameters
    {
        public string Client { get; set; }

        public string Password { get; set; }

        public string Platform { get; set; }

        public string Version { get; set; }
    }

    /// <summary>
    /// A credential entry as the privileged access views show it.
    /// </summary>
    public class CredentialEntryDetails
    {
        public Guid ID { get; set; }

        public string Name { get; set; }

        public string UserName { get; set; }
    }

    /// <summary>
    /// A node of the tree of credential entries of a vault.
    /// </summary>
    public class EntrySummary
    {
        public List<EntrySummary> Children { get; set; } = new List<EntrySummary>();

        public Guid ID { get; set; }

        public string Name { get; set; }

        public EntrySummary Parent { get; set; }
    }
}

// Stand-in for the server's privileged access models (Daldevel.Server), written from the client's calls.
using System;
using System.Collections.Generic;

namespace Daldevel.Server.ApiWrapper.Models.Pam.Dto
{
    /// <summary>
    /// A folder or credential of the privileged access tree.
    /// </summary>
    public class BrokeringTreeItem
    {
        public List<BrokeringTreeItem> Children { get; set; } = new List<BrokeringTreeItem>();

        public Guid ID { get; set; }

        public string Name { get; set; }
    }
}

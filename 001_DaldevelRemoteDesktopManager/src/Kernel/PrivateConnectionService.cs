using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The entries of the user's private vault, found by name.
    /// </summary>
    public class PrivateConnectionService
    {
        /// <summary>
        /// The entries of the type whose name is the text (perfect matches) or holds it (possible
        /// alternatives), compared without case.
        /// </summary>
        public static PrivateSearchStringResult FindConnectionIDByName(string name, ConnectionType connectionType)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return null;
            }

            var matches = new List<(string, PrivateSearchStringResultType)>();
            foreach (var connection in PrivateConnectionManager.Connections.Where(c => c.ConnectionType == connectionType))
            {
                if (string.Equals(connection.Name, name, System.StringComparison.OrdinalIgnoreCase))
                {
                    matches.Add((connection.ID.ToString(), PrivateSearchStringResultType.PerfectMatch));
                }
                else if (connection.Name.IndexOf(name, System.StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    matches.Add((connection.ID.ToString(), PrivateSearchStringResultType.PotentialUsefulAlternative));
                }
            }

            return new PrivateSearchStringResult(matches);
        }

        /// <summary>
        /// Lets the user pick one of the entries; the ID of the pick, or Guid.Empty as text.
        /// </summary>
        public static string SelectConnectionFromList(List<string> connectionIDs)
        {
            var candidates = connectionIDs.Select(id => PrivateConnectionManager.Connections.FirstOrDefault(c => c.ID.ToString() == id)).Where(c => c != null).ToArray();
            var selected = UIService.SelectCredential(null, candidates, true);
            return (selected?.ID ?? System.Guid.Empty).ToString();
        }
    }
}

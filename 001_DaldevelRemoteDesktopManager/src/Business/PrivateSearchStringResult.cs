/*
 * Holds the matches from a private vault search as pairs of connection ID and match kind, and
 * picks one connection ID from them. GetConnectionID prefers perfect matches and asks the user to
 * choose when several exist and prompting is on. With no perfect match, it can fall back to
 * potential alternatives when an option allows it. The empty GUID string means no choice was made.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class PrivateSearchStringResult
    {
        private List<(string, PrivateSearchStringResultType)> instances;

        public PrivateSearchStringResult(List<(string, PrivateSearchStringResultType)> instances)
        {
            this.Instances = instances;
        }

        public PrivateSearchStringResultType Type { get; set; }
        
        public List<(string, PrivateSearchStringResultType)> Instances
        {
            get
            {
                // With no list set, the getter returns a new one-item list holding the empty GUID
                // marked Empty, without storing it.
                if (this.instances == null)
                {
                    var defaultInstances = new List<(string, PrivateSearchStringResultType)>();
                    Guid empty = Guid.Empty;
                    defaultInstances.Add((empty.ToString(), PrivateSearchStringResultType.Empty));
                    return defaultInstances;
                }
                return this.instances;
            }
            set
            {
                this.instances = value;
            }
        }
        
        public string GetConnectionID(bool prompt = false)
        {
            Guid empty;
            // Only an explicitly empty list returns here. A null field makes the comparison false,
            // so the code continues with the one-item default list, finds no perfect match and
            // falls into the next branch.
            if (this.instances?.Count < 1)
            {
                empty = Guid.Empty;
                return empty.ToString();
            }

            var perfectMatches = this.Instances.Where(i => i.Item2 == PrivateSearchStringResultType.PerfectMatch).Select(s => s.Item1).ToList();
            if (perfectMatches.Count < 1)
            {
                // Without perfect matches, the empty GUID is returned unless the
                // similar-credentials option is on and prompt is true.
                if (!Kernel.OptionService.Options.SearchForSimilarCredentialsOnEmptyPrivateVaultSearchResult || !prompt)
                {
                    empty = Guid.Empty;
                    return empty.ToString();
                }
                
                var alternateMatches = this.Instances.Where(i => i.Item2 == PrivateSearchStringResultType.PotentialUsefulAlternative).Select(s => s.Item1).ToList();
                // The user picks among the potential alternatives, and whatever
                // SelectConnectionFromList returns is passed back.
                return Kernel.PrivateConnectionService.SelectConnectionFromList(alternateMatches);
            }
            else if (perfectMatches.Count == 1 || !prompt)
            {
                // Example: two perfect matches with prompt false return the first one in list
                // order; with prompt true, the user chooses.
                return perfectMatches[0];
            }
            else
            {
                return Kernel.PrivateConnectionService.SelectConnectionFromList(perfectMatches);
            }
        }
    }
}

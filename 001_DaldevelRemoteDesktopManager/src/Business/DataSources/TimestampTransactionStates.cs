/*
 * Transaction states stamped with their creation time, starting with a blank system state and no
 * vault entries.
 */
using System;
using Daldevel.Hub.Clients;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class TimestampTransactionStates : TransactionStates
    {
        public DateTime UpdatedOn { get; set; }

        public TimestampTransactionStates()
        {
            // DateTime.Now gives local time.
            UpdatedOn = DateTime.Now;
            System = new HubTransactionState();
            Vaults = new System.Collections.Generic.Dictionary<string, VaultTransactionState>();
        }
    }
}

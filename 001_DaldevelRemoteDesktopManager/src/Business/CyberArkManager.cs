/*
 * Plain data shapes for a privileged-account service: an account record, options carrying a ticket
 * number, ticketing system and reason, the request body for a PSM connection with nested
 * logon-domain and remote-machine values, and the error payload that call returns. None of the
 * types holds logic. Newtonsoft.Json attributes fix the JSON names of the response's two fields.
 */
using Newtonsoft.Json;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class CyberArkAccountV10
    {
        #region Properties

        public bool AccessRestrictedToRemoteMachines { get; set; }
        public string Address { get; set; }
        public string Domain { get; set; }
        public string ID { get; set; }
        public string Name { get; set; }
        public string PlatformID{ get; set; }
        public string[] RemoteMachines { get; set; }
        public string SafeName { get; set; }
        public string Username { get; set; }

        #endregion
    }

    public class CyberArkConnectionOptions
    {
        #region Properties   

        /// <summary>
        /// The setters are private, so the constructor fixes all three values and they cannot
        /// change afterwards.
        /// </summary>
        public string Reason { get; private set; }

        public string TicketingSystem { get; private set; }

        public int TicketNumber { get; private set; }

        #endregion

        #region Constructors

        public CyberArkConnectionOptions(int ticketNumber, string ticketingSystem, string reason)
        {
            TicketNumber = ticketNumber;
            TicketingSystem = ticketingSystem;
            Reason = reason;
        }

        #endregion
    }    

    public class CyberArkPSMConnectParameters
    {
        #region Sub Classes

        /// <summary>
        /// Groups the two nested values of a connect request, each a ShouldSave flag paired with a
        /// string Value.
        /// </summary>
        public class ConnectionParameters
        {
            #region Properties

            public LogonDomain LogonDomain { get; set; }

            public PSMRemoteMachine PSMRemoteMachine { get; set; }

            #endregion
        }

        public class LogonDomain
        {
            #region Properties

            public bool ShouldSave { get; set; }

            public string Value { get; set; }

            #endregion
        }
    
        public class PSMRemoteMachine
        {
            #region Properties

            public bool ShouldSave { get; set; }

            public string Value { get; set; }

            #endregion
        }

        #endregion

        #region Properties

        public string ConnectionComponent { get; set; }

        public ConnectionParameters ConnectionParams { get; set; }
        
        public string Reason { get; set; }

        /// <summary>
        /// An int here, matching the int TicketNumber carried by CyberArkConnectionOptions.
        /// </summary>
        public int TicketID { get; set; }

        public string TicketingSystem { get; set; }

        #endregion
    }

    public class CyberArkPSMConnectResponse
    {
        #region Properties

        /// <summary>
        /// The explicit JSON names equal the property names, so they stay the same even under a
        /// contract resolver that would rename properties.
        /// </summary>
        [JsonProperty("ErrorCode")]
        public string ErrorCode { get; set; }

        [JsonProperty("ErrorMessage")]
        public string ErrorMessage { get; set; }

        #endregion
    }
}

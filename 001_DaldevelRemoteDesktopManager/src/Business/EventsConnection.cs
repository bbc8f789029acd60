using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What the activity log asks of the user when the entry is opened or its credentials are
    /// viewed.
    /// </summary>
    [Serializable]
    public class EventsConnection
    {
        public bool CredentialViewedCommentIsRequired { get; set; }

        public bool CredentialViewedPrompt { get; set; }

        public bool OpenCommentIsRequired { get; set; }

        public bool OpenCommentPrompt { get; set; }

        public bool OpenCommentPromptOnBrowserExtensionLink { get; set; }

        public bool TicketNumberIsRequiredOnCredentialViewed { get; set; }

        public bool TicketNumberIsRequiredOnOpen { get; set; }
    }
}

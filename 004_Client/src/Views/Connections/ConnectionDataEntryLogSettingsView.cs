/*
 * Edits when a connection entry asks for a comment or ticket number, both on open and when
 * credentials are viewed, by mapping seven check boxes to the entry's Events settings.
 * LoadSettings copies each flag into its box. The toggle handlers enable the "required" boxes only
 * while a matching prompt is on, and Save stores a requirement only under that same condition.
 */
using Client.Helpers;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Gtk;

namespace Client.Views.Connections
{
    public class ConnectionDataEntryLogSettingsView : BaseConnectionSettingsView
    {
        [Builder.Object] private readonly CheckButton chkOpenCommentPromptOnBrowserExtensionLink;
        [Builder.Object] private readonly CheckButton chkOpenCommentPrompt;
        [Builder.Object] private readonly CheckButton chkOpenCommentIsRequired;
        [Builder.Object] private readonly CheckButton chkOpenTicketNumberIsRequired;
        [Builder.Object] private readonly CheckButton chkPromptForCommentOnCredentialsViewed;
        [Builder.Object] private readonly CheckButton chkCredentialsViewedCommentIsRequired;
        [Builder.Object] private readonly CheckButton chkCredentialsViewedTicketNumberIsRequired;

        private readonly Connection connection;

        public ConnectionDataEntryLogSettingsView(Connection connection) : this(connection, BuilderHelper.CreateBuilder()) { }

        private ConnectionDataEntryLogSettingsView(Connection connection, Builder builder) : base(builder.GetRawOwnedObject("MainWidget"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            this.connection = connection;

            LoadSettings();
        }

        /// <summary>
        /// Returns true in all cases, and only the Events object is written.
        /// </summary>
        public override bool Save()
        {
            connection.Events.OpenCommentPromptOnBrowserExtensionLink = chkOpenCommentPromptOnBrowserExtensionLink.Active;
            connection.Events.OpenCommentPrompt = chkOpenCommentPrompt.Active;
            // A requirement counts only while its box is sensitive, which OnPromptOpenToggle ties
            // to either open prompt being on. For example, "comment required" checked with both
            // open prompts off saves false, though the box itself stays checked.
            connection.Events.OpenCommentIsRequired = chkOpenCommentIsRequired.Active && chkOpenCommentIsRequired.Sensitive;
            connection.Events.TicketNumberIsRequiredOnOpen = chkOpenTicketNumberIsRequired.Active && chkOpenTicketNumberIsRequired.Sensitive;

            connection.Events.CredentialViewedPrompt = chkPromptForCommentOnCredentialsViewed.Active;
            // Here the gate is the credentials-viewed prompt itself rather than Sensitive. The two
            // agree because OnPromptCredentialsViewedToggle sets the sensitivity from that same
            // box.
            connection.Events.CredentialViewedCommentIsRequired = chkCredentialsViewedCommentIsRequired.Active && chkPromptForCommentOnCredentialsViewed.Active;
            connection.Events.TicketNumberIsRequiredOnCredentialViewed = chkCredentialsViewedTicketNumberIsRequired.Active && chkPromptForCommentOnCredentialsViewed.Active;

            return true;
        }

        private void LoadSettings()
        {
            // Flags load as stored, including requirements whose prompt is off. Save drops those
            // again unless a prompt is turned on.
            chkOpenCommentPromptOnBrowserExtensionLink.Active = connection.Events.OpenCommentPromptOnBrowserExtensionLink;
            chkOpenCommentPrompt.Active = connection.Events.OpenCommentPrompt;
            chkOpenCommentIsRequired.Active = connection.Events.OpenCommentIsRequired;
            chkOpenTicketNumberIsRequired.Active = connection.Events.TicketNumberIsRequiredOnOpen;
            chkPromptForCommentOnCredentialsViewed.Active = connection.Events.CredentialViewedPrompt;
            chkCredentialsViewedCommentIsRequired.Active = connection.Events.CredentialViewedCommentIsRequired;
            chkCredentialsViewedTicketNumberIsRequired.Active = connection.Events.TicketNumberIsRequiredOnCredentialViewed;
        }

        private void OnPromptOpenToggle(object sender, System.EventArgs args)
        {
            // Either open prompt, the normal one or the browser-extension link one, enables both
            // open requirements.
            chkOpenCommentIsRequired.Sensitive = chkOpenCommentPrompt.Active || chkOpenCommentPromptOnBrowserExtensionLink.Active;
            chkOpenTicketNumberIsRequired.Sensitive = chkOpenCommentPrompt.Active || chkOpenCommentPromptOnBrowserExtensionLink.Active;
        }

        private void OnPromptCredentialsViewedToggle(object sender, System.EventArgs args)
        {
            chkCredentialsViewedCommentIsRequired.Sensitive = chkPromptForCommentOnCredentialsViewed.Active;
            chkCredentialsViewedTicketNumberIsRequired.Sensitive = chkPromptForCommentOnCredentialsViewed.Active;
        }
    }
}

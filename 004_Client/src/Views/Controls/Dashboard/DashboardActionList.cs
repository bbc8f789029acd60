/*
 * Lays out dashboard action buttons in a flow box. The constructor turns each requested action
 * type into a button through GetState and skips types that map to no state.
 * AddCustomClipboardActions appends one more button for each custom copy action of the data entry
 * kinds and the credential kinds. Setting Source does not update the buttons by itself.
 * RefreshActionButtons re-checks every button kept in items against the current Source, using one
 * shared ConnectionControlStates.
 */
namespace Client.Views.Controls.Dashboard
{
    using System.Collections.Generic;
    using System.Linq;
    using Client.Enums;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using Gtk;

    /// <summary>
    /// The action buttons of a dashboard, one a state, laid out in rows. An action this program
    /// has no state for gets no button.
    /// </summary>
    public class DashboardActionList : FlowBox
    {
        /// <summary>
        /// Kept beside the flow box children so the refresh can reach each item's ActionButton
        /// without walking the container.
        /// </summary>
        private readonly List<DashboardActionItem> items = new List<DashboardActionItem>();

        public DashboardActionList(List<DashboardActionType> actions)
        {
            this.SelectionMode = SelectionMode.None;
            this.Homogeneous = true;
            // With Homogeneous set, the buttons share one size. No row holds more than four, so
            // ten actions take at least three rows.
            this.MaxChildrenPerLine = 4;
            this.ColumnSpacing = 6;
            this.RowSpacing = 6;
            this.BorderWidth = 6;
            // Buttons follow the order of the list passed in.
            foreach (var action in actions)
            {
                var state = GetState(action);
                // GetState returns a null state for any type it has no case for, and such an
                // action gets no button.
                if (state.State == null)
                {
                    continue;
                }

                this.AddItem(state.State, state.Title, state.SvgName);
            }
        }

        /// <summary>
        /// Adds a button for each value a data entry kind or a credential kind copies, shown on the
        /// entries of that kind.
        /// </summary>
        public void AddCustomClipboardActions()
        {
            // Custom buttons go after the ones the constructor added: data entry kinds first, then
            // credential kinds.
            foreach (var descriptor in DataEntryConnectionTypeService.Descriptors)
            {
                foreach (var action in descriptor.ClipboardCustomActions)
                {
                    this.AddItem(ActionStateManager.GetCustomClipboardState(descriptor, action), action.Text, action.SvgName);
                }
            }

            foreach (var descriptor in CredentialTypeManager.Descriptors)
            {
                // Indexes count up from 0 until GetCustomClipboardText gives null. For example, a
                // kind with two texts gets buttons for indexes 0 and 1 and stops at 2.
                for (var index = 0; descriptor.GetCustomClipboardText(null, index) is { } text; index++)
                {
                    this.AddItem(ActionStateManager.GetCustomClipboardState(descriptor, index), text, descriptor.GetCustomClipboardSvgName(null, index));
                }
            }
        }

        private void AddItem(ActionState state, string title, string svgName)
        {
            // The state stored here is what RefreshActionButtons later checks against Source.
            var item = new DashboardActionItem { Title = title, Image = ImageResources.GetSvgLargeImage(svgName, ImagePaletteType.Color), ActionState = state };
            this.items.Add(item);
            // Each button is added both to items and to the flow box: the flow box shows it, and
            // items lets it be refreshed.
            this.Add(item);
        }

        /// <summary>
        /// The selection the buttons act on.
        /// </summary>
        public IConnectionSource Source { get; set; }

        /// <summary>
        /// Checks each button's state again against <see cref="Source"/>.
        /// </summary>
        public void RefreshActionButtons()
        {
            // Built once per refresh from Source and shared by every button.
            var states = new ConnectionControlStates(this.Source);
            foreach (var item in this.items)
            {
                item.ActionButton.SetControlState(this.Source, states);
            }
        }

        /// <summary>
        /// Maps each known action type to its state, label and icon. Any other type falls to the
        /// last arm, whose null state makes the constructor skip it.
        /// </summary>
        private static (ActionState State, string Title, string SvgName) GetState(DashboardActionType action)
        {
            return action switch
            {
                DashboardActionType.ADD_ENTRY => (ActionStateManager.AddEntryState, UIResources.lblAddEntry, SvgNames.Root),
                DashboardActionType.ADD_SESSION => (ActionStateManager.AddSessionState, UIResources.lblAddSession, SvgNames.Web),
                DashboardActionType.ADD_FOLDER => (ActionStateManager.AddFolderState, UIResources.lblAddFolder, SvgNames.Root),
                DashboardActionType.ADD_DATA_ENTRY => (ActionStateManager.AddDataEntryState, UIResources.lblAddDataEntry, SvgNames.Root),
                DashboardActionType.ADD_CREDENTIALS => (ActionStateManager.AddCredentialsState, UIResources.lblAddCredentials, SvgNames.Root),
                DashboardActionType.PROPERTIES => (ActionStateManager.PropertiesState, UIResources.lblProperties, SvgNames.Root),
                DashboardActionType.OPEN_SESSION => (ActionStateManager.OpenState, UIResources.lblOpen, SvgNames.Root),
                DashboardActionType.NAVIGATE_URL => (ActionStateManager.NavigateUrlState, UIResources.lblNavigateUrl, SvgNames.Web),
                DashboardActionType.VIEW => (ActionStateManager.ViewState, UIResources.lblView, SvgNames.Root),
                DashboardActionType.VIEW_PASSWORD => (ActionStateManager.ViewPasswordState, UIResources.lblViewPassword, SvgNames.Root),
                DashboardActionType.COPY_USERNAME => (ActionStateManager.CopyUsernameState, UIResources.lblCopyUserName, SvgNames.Root),
                DashboardActionType.COPY_PASSWORD => (ActionStateManager.CopyPasswordState, UIResources.lblCopyPassword, SvgNames.Root),
                DashboardActionType.COPY_DOMAIN => (ActionStateManager.CopyDomainState, UIResources.lblCopyDomain, SvgNames.Root),
                DashboardActionType.CLOSE_SESSION => (ActionStateManager.CloseSessionState, UIResources.lblCloseSession, SvgNames.Root),
                DashboardActionType.VIEW_OTP => (ActionStateManager.ViewOTPState, UIResources.lblViewOTP, SvgNames.Root),
                DashboardActionType.COPY_OTP => (ActionStateManager.CopyOTPState, UIResources.lblCopyOTP, SvgNames.Root),
                DashboardActionType.COPY_USERNAME_PASSWORD => (ActionStateManager.CopyUsernamePasswordState, UIResources.lblCopyUserNameAndPassword, SvgNames.Root),
                DashboardActionType.CHECK_IN => (ActionStateManager.CheckInState, UIResources.lblCheckIn, SvgNames.CheckIn),
                DashboardActionType.CHECK_OUT => (ActionStateManager.CheckOutState, UIResources.gbCheckOut, SvgNames.CheckOut),
                DashboardActionType.ADMIN_VAULT_SETTINGS => (ActionStateManager.VaultSettingsState, UIResources.gbVaultSettings, SvgNames.Vault),
                DashboardActionType.ADMIN_SYSTEM_SETTINGS => (ActionStateManager.DataSourceSettingsState, UIResources.gbDataSourceSettings, SvgNames.DPS),
                _ => (null, null, null),
            };
        }
    }
}

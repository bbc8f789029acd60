namespace Client.Views.Controls.Dashboard
{
    using System.Collections.Generic;
    using System.Linq;
    using Client.Enums;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using Gtk;

    /// <summary>
    /// The action buttons of a dashboard, one a state, laid out in rows. An action this program
    /// has no state for gets no button.
    /// </summary>
    public class DashboardActionList : FlowBox
    {
        private readonly List<DashboardActionItem> items = new List<DashboardActionItem>();

        public DashboardActionList(List<DashboardActionType> actions)
        {
            this.SelectionMode = SelectionMode.None;
            this.Homogeneous = true;
            this.MaxChildrenPerLine = 4;
            this.ColumnSpacing = 6;
            this.RowSpacing = 6;
            this.BorderWidth = 6;
            foreach (var action in actions)
            {
                var state = GetState(action);
                if (state.State == null)
                {
                    continue;
                }

                var item = new DashboardActionItem { Title = state.Title, Image = ImageResources.GetSvgLargeImage(state.SvgName, ImagePaletteType.Color), ActionState = state.State };
                this.items.Add(item);
                this.Add(item);
            }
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
            var states = new ConnectionControlStates(this.Source);
            foreach (var item in this.items)
            {
                item.ActionButton.SetControlState(this.Source, states);
            }
        }

        private static (ActionState State, string Title, string SvgName) GetState(DashboardActionType action)
        {
            return action switch
            {
                DashboardActionType.ADD_ENTRY => (ActionStateManager.AddSessionState, UIResources.lblAddSession, SvgNames.Root),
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
                DashboardActionType.ADMIN_VAULT_SETTINGS => (ActionStateManager.VaultSettingsState, UIResources.gbVaultSettings, SvgNames.Vault),
                DashboardActionType.ADMIN_SYSTEM_SETTINGS => (ActionStateManager.DataSourceSettingsState, UIResources.gbDataSourceSettings, SvgNames.DPS),
                _ => (null, null, null),
            };
        }
    }
}

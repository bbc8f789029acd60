namespace Client.Views.Dashboard
{
    using System.Collections.Generic;
    using Client.Enums;
    using Client.Helpers;
    using Client.Views.Controls.Dashboard;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Forms;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Services;
    using Gtk;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;
    
    /// <summary>
    /// Dashboard for the vault root, with user actions, a separate admin action list and the root
    /// overview.
    /// </summary>
    public class DashboardRootView : BaseDashboardView
    {
        /// <summary>
        /// The main splitter between Action and Content dashboard.
        /// </summary>
        [Builder.Object]
        private readonly Gtk.Paned splitView = null;
        /// <summary>
        /// The container that render the actions list.
        /// </summary>
        [Builder.Object]
        private readonly Gtk.Viewport actionContainer = null;
        
        /// <summary>
        /// The basic user actions list to perform on the data source.
        /// </summary>
        private readonly DashboardActionList actionList;
        /// <summary>
        /// The administrative actions list to perform on the data source.
        /// </summary>
        private readonly DashboardActionList adminList;
        
        /// <summary>
        /// Constructor
        /// </summary>
        public DashboardRootView() : this(BuilderHelper.CreateBuilder())
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="DashboardRootView"/> class.
        /// </summary>
        /// <param name="builder">The builder used to instantiate the templated Gtk widget.</param>
        private DashboardRootView(Builder builder) : base(builder.GetRawOwnedObject("MainView"))
        {
            // The splitter and container fields are set by Autoconnect, so they are only valid
            // after this line.
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);
    
            this.DashboardName = this.GetType().Name;
            this.AllowedActions = new List<DashboardActionType>
            {
                DashboardActionType.ADD_ENTRY,
                DashboardActionType.ADMIN_VAULT_SETTINGS,
                DashboardActionType.ADD_SESSION,
                DashboardActionType.ADD_FOLDER,
                DashboardActionType.ADD_DATA_ENTRY,
                DashboardActionType.ADD_CREDENTIALS,
            };
    
            // Admin actions live in their own list so they can be laid out and refreshed apart
            // from the user actions.
            this.AllowedAdminActions = new List<DashboardActionType>
            {
                DashboardActionType.ADMIN_SYSTEM_SETTINGS,
            };
    
            this.actionList = new DashboardActionList(this.AllowedActions);
            // Up to ten admin buttons fit on one line before they wrap.
            this.adminList = new DashboardActionList(this.AllowedAdminActions)
            {
                MaxChildrenPerLine = 10
            };
    
            // The root overview and the security dashboard tabs are shown, so the log loading in
            // the secondary view never runs here.
            this.SecondaryView = new DashboardSecondaryView(new List<DashboardViewsOption>
            {
                DashboardViewsOption.ROOT_OVERVIEW,
                DashboardViewsOption.SECURITY_DASHBOARD,
            });
    
            // The admin list stands on its own line under the user actions.
            var lists = new Box(Orientation.Vertical, 0);
            lists.PackStart(this.actionList, false, false, 0);
            lists.PackStart(this.adminList, false, false, 0);
            this.actionContainer.Add(lists);
            this.splitView.Add2(this.SecondaryView);
            base.ShowAll();
        }
        
        private List<DashboardActionType> AllowedAdminActions { get; }
        
        /// <inheritdoc />
        public override void SetControlState()
        {
            this.actionList.Source = ((IMainForm)UIManager.FrmMain).TreeSource;
            this.actionList.RefreshActionButtons();
            this.adminList.Source = this.actionList.Source;
            this.adminList.RefreshActionButtons();
        }
    }
}

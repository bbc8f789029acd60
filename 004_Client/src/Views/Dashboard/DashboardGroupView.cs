namespace Client.Views.Dashboard
{
    using System.Collections.Generic;
    using Client.Enums;
    using Client.Helpers;
    using Client.Views.Controls;
    using Client.Views.Controls.Dashboard;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Forms;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Services;
    using Gtk;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    /// <summary>
    /// Provides the dashboard for <see cref="Connection"><c>Connection</c></see> of type <see cref="ConnectionType.Group"/>.
    /// </summary>
    public class DashboardGroupView : BaseDashboardView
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
        /// The source connection image.
        /// </summary>
        [Builder.Object]
        private readonly Gtk.Image connectionImage = null;
        /// <summary>
        /// The source connection name.
        /// </summary>
        [Builder.Object]
        private readonly Gtk.Label connectionName = null;
        /// <summary>
        /// The actions list to perform on <see cref="Connection"><c>Connection</c></see> of type <see cref="ConnectionType.Group"/>.
        /// </summary>
        private readonly DashboardActionList actionList;
        
        /// <summary>
        /// Constructor
        /// </summary>
        public DashboardGroupView() : this(BuilderHelper.CreateBuilder())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DashboardGroupView"/> class.
        /// </summary>
        /// <param name="builder">The builder used to instantiate the templated Gtk widget.</param>
        private DashboardGroupView(Builder builder) : base(builder.GetRawOwnedObject("MainView"))
        {
            // The [Builder.Object] fields are filled by this call, so it must run before any of
            // them is used.
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            this.DashboardName = this.GetType().Name;
            // A folder dashboard offers only session and entry actions; this list must be set
            // before the action list is built from it.
            this.AllowedActions = new List<DashboardActionType>
            {
                DashboardActionType.OPEN_SESSION,
                DashboardActionType.CLOSE_SESSION,
                DashboardActionType.ADD_ENTRY,
                DashboardActionType.PROPERTIES,
            };

            this.actionList = new DashboardActionList(this.AllowedActions);
            // Overview and log tabs are shown; their order is fixed by the secondary view.
            this.SecondaryView = new DashboardSecondaryView(new List<DashboardViewsOption>
            {
                DashboardViewsOption.OVERVIEW,
                DashboardViewsOption.LOGS,
            });

            this.actionContainer.Add(this.actionList);
            this.splitView.Add2(this.SecondaryView);
            // The folder widgets stay hidden until ShowAll runs after all children are added.
            base.ShowAll();
        }
        
        /// <inheritdoc />
        public override void SetConnectionInfo(Connection connection)
        {
            // A null connection leaves the image and name unchanged.
            if (connection is null)
            {
                return;
            }
        
            this.connectionImage.Pixbuf = connection.LargeImage.ToPixbuf();
            this.connectionName.Text = connection.Name;
        }
        
        /// <inheritdoc />
        public override void SetControlState()
        {
            // The source is taken again from the main form on each refresh so button states match
            // the selection.
            this.actionList.Source = ((IMainForm)UIManager.FrmMain).TreeSource;
            this.actionList.RefreshActionButtons();
        }
    }
}

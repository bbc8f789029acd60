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
    /// Provides the dashboard for <see cref="Connection"><c>Connection</c></see> of type <see cref="ConnectionType.DataEntry"/>.
    /// </summary>
    public class DashboardDataEntryView : BaseDashboardView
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
        /// The actions list to perform on <see cref="Connection"><c>Connection</c></see> of type <see cref="ConnectionType.DataEntry"/>.
        /// </summary>
        private readonly DashboardActionList actionList;
        /// <summary>
        /// The width the action pane was last opened for.
        /// </summary>
        private int actionPaneWidth;

        /// <summary>
        /// Constructor
        /// </summary>
        public DashboardDataEntryView() : this(BuilderHelper.CreateBuilder())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DashboardDataEntryView"/> class.
        /// </summary>
        /// <param name="builder">The builder used to instantiate the templated Gtk widget.</param>
        private DashboardDataEntryView(Builder builder) : base(builder.GetRawOwnedObject("MainView"))
        {
            // Autoconnect fills the [Builder.Object] fields, which stay null until this call, so
            // every widget access below must come after it.
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            // The runtime type name is used, so a subclass would report its own name rather than
            // this one.
            this.DashboardName = this.GetType().Name;
            // Only these actions get buttons in this dashboard; the list is handed to the action
            // list below, so it has to be assigned first.
            this.AllowedActions = new List<DashboardActionType>
            {
                DashboardActionType.NAVIGATE_URL,
                DashboardActionType.VIEW_PASSWORD,
                DashboardActionType.VIEW_OTP,
                DashboardActionType.VIEW,
                DashboardActionType.CHECK_IN,
                DashboardActionType.CHECK_OUT,
                DashboardActionType.COPY_USERNAME_PASSWORD,
                DashboardActionType.COPY_USERNAME,
                DashboardActionType.COPY_PASSWORD,
                DashboardActionType.COPY_OTP,
                DashboardActionType.COPY_DOMAIN,
                DashboardActionType.ADD_ENTRY,
                DashboardActionType.PROPERTIES,
            };
            
            this.actionList = new DashboardActionList(this.AllowedActions);
            this.actionList.AddCustomClipboardActions();
            // The secondary view shows the overview and log tabs; their tab order comes from the
            // secondary view, not from this list.
            this.SecondaryView = new DashboardSecondaryView(new List<DashboardViewsOption>
            {
                DashboardViewsOption.OVERVIEW,
                DashboardViewsOption.LOGS,
            });

            this.actionContainer.Add(this.actionList);
            this.splitView.Add2(this.SecondaryView);
            // The data entry widgets are built hidden until ShowAll is called once the action list
            // and secondary view are in place.
            base.ShowAll();
            // The action pane opens again at a new width; a divider the user drags stays until then.
            this.splitView.SizeAllocated += (sender, args) =>
            {
                if (args.Allocation.Width != this.actionPaneWidth)
                {
                    this.OpenActionPane();
                }
            };
        }

        /// <inheritdoc />
        public override void SetConnectionInfo(Connection connection)
        {
            // Without a connection the image and name keep what the last connection set.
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
            // The source is read again on each call so the buttons follow the main form's current
            // tree selection.
            this.actionList.Source = ((IMainForm)UIManager.FrmMain).TreeSource;
            this.actionList.RefreshActionButtons();
            this.OpenActionPane();
        }

        /// <summary>
        /// Opens the action pane tall enough for every row of the buttons shown, at its width.
        /// </summary>
        private void OpenActionPane()
        {
            this.actionPaneWidth = this.splitView.AllocatedWidth;
            this.actionList.GetPreferredHeightForWidth(this.actionPaneWidth, out var height, out _);
            this.splitView.Position = height;
        }
    }
}

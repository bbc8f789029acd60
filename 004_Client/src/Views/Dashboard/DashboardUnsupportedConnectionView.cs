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
    /// Provides the dashboard for invalid <see cref="Connection"/>.
    /// </summary>
    public class DashboardUnsupportedConnectionView : BaseDashboardView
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
        /// The actions list to perform on <see cref="Connection"/> of not supported connection type.
        /// </summary>
        private readonly DashboardActionList actionList;
        
        /// <summary>
        /// Constructor
        /// </summary>
        public DashboardUnsupportedConnectionView() : this(BuilderHelper.CreateBuilder())
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="DashboardUnsupportedConnectionView"/> class.
        /// </summary>
        /// <param name="builder">The builder used to instantiate the templated Gtk widget.</param>
        private DashboardUnsupportedConnectionView(Builder builder) : base(builder.GetRawOwnedObject("MainView"))
        {
            // The layout fields stay null until Autoconnect runs, so it has to come first.
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            this.DashboardName = this.GetType().Name;
            // An unsupported entry offers only username and password copy actions.
            this.AllowedActions = new List<DashboardActionType>
            {
                DashboardActionType.COPY_USERNAME,
                DashboardActionType.COPY_PASSWORD,
            };

            // This is the only dashboard that sets its action list visible here; there is also no
            // secondary view or name header.
            this.actionList = new DashboardActionList(this.AllowedActions)
            {
                Visible = true,
            };

            this.actionContainer.Add(this.actionList);
            // ShowAll runs after the list is added, so the list is shown with the rest of the
            // view.
            base.ShowAll();
        }
        
        /// <inheritdoc />
        public override void SetControlState()
        {
            // The source is re-read from the main form so the copy actions follow the current
            // selection.
            this.actionList.Source = ((IMainForm)UIManager.FrmMain).TreeSource;
            this.actionList.RefreshActionButtons();
        }
    }
}

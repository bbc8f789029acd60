namespace Client.Views.Dashboard
{
    using System;
    using System.Collections.Generic;
    using Client.Enums;
    using Daldevel.RemoteDesktopManager.Business;
    using Gtk;

    /// <summary>
    /// A dashboard of the main window: the actions of the selected node and a secondary view of
    /// its details.
    /// </summary>
    public abstract class BaseDashboardView : Box
    {
        protected BaseDashboardView(IntPtr raw) : base(raw)
        {
        }

        public string DashboardName { get; protected set; }

        /// <summary>
        /// The actions the dashboard shows as buttons.
        /// </summary>
        public List<DashboardActionType> AllowedActions { get; protected set; }

        /// <summary>
        /// The overview and log tabs; null for a dashboard without them.
        /// </summary>
        public DashboardSecondaryView SecondaryView { get; protected set; }

        /// <summary>
        /// Shows or hides, enables or disables the action buttons for the selected node.
        /// </summary>
        public virtual void SetControlState()
        {
        }

        /// <summary>
        /// Shows the name and image of the selected entry.
        /// </summary>
        public virtual void SetConnectionInfo(Connection connection)
        {
        }
    }
}

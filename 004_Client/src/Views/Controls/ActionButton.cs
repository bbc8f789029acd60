namespace Client.Views.Controls
{
    using Client.Views.Controls.Dashboard;
    using Daldevel.RemoteDesktopManager;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Forms;
    using Daldevel.RemoteDesktopManager.Managers;
    using Gtk;
    using System;
    using UIManager = Daldevel.RemoteDesktopManager.Managers.UIManager;

    /// <summary>
    /// Class that encapsulates a control alongside an actionable state with validation.
    /// </summary>
    public class ActionButton
    {
        /// <summary>
        /// The build state of the button.
        /// </summary>
        private ActionState actionState = new();

        /// <summary>
        /// A value that indicates if button command is allowed to be set.
        /// </summary>
        private readonly bool allowCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionButton"/> class.
        /// </summary>
        /// <param name="widget">The widget contained</param>
        /// <param name="allowCommand">A value that indicates if button command is allowed to be set.</param>
        public ActionButton(Widget widget, bool allowCommand = true)
        {
            this.Widget = widget;
            // NoShowAll keeps a parent's ShowAll from revealing the widget, so only
            // SetControlState decides whether it is visible.
            widget.NoShowAll = true;
            this.allowCommand = allowCommand;
        }

        /// <summary>
        /// The widget contained by <see cref="ActionButton"/>.
        /// </summary>
        private Widget Widget { get; }

        /// <summary>
        /// Alterable state of the button.
        /// </summary>
        public ActionState ActionState
        {
            get => this.actionState;
            set
            {
                // The state is stored even when commands are not allowed, so SetControlState can
                // still use it.
                this.actionState = value;

                if (!this.allowCommand)
                {
                    return;
                }

                // Each assignment adds another click handler and none are removed, so setting the
                // state twice runs the command twice.
                switch (this.Widget)
                {
                    case DashboardActionItem dashboardActionItem:
                    {
                        // A dashboard item is wired through its child button; if the child is not
                        // a Button, no handler is added.
                        if (dashboardActionItem.Child is Button button)
                        {
                            button.Clicked += (sender, args) =>
                            {
                                var source = ((Daldevel.RemoteDesktopManager.Forms.IMainForm)Daldevel.RemoteDesktopManager.Managers.UIManager.FrmMain).TreeSource;
                                ConnectionControlStates states = new(source);

                                // Enabled and Visible are checked again at click time because the
                                // selection may have changed since the last refresh.
                                if (this.actionState.Enabled.Invoke(source, states) && this.actionState.Visible.Invoke(source, states))
                                {
                                    // The handler reads the stored field when clicked, so it
                                    // always uses the latest state assigned.
                                    this.actionState.Command.Invoke(source);
                                }
                            };
                        }

                        break;
                    }
                    case Button button:
                        button.Clicked += (sender, args) =>
                        {
                            var source = ((IMainForm)UIManager.FrmMain).TreeSource;
                            ConnectionControlStates states = new(source);

                            if (this.actionState.Enabled.Invoke(source, states) && this.actionState.Visible.Invoke(source, states))
                            {
                                this.actionState.Command.Invoke(source);
                            }
                        };
                        break;
                    case MenuItem menuItem:
                        menuItem.Activated += (sender, args) =>
                        {
                            var source = ((IMainForm)UIManager.FrmMain).TreeSource;
                            ConnectionControlStates states = new(source);

                            if (this.actionState.Enabled.Invoke(source, states) && this.actionState.Visible.Invoke(source, states))
                            {
                                this.actionState.Command.Invoke(source);
                            }
                        };
                        break;
                }
            }
        }

        /// <summary>
        /// Receive an ActionButton as a Widget.
        /// </summary>
        /// <param name="button"></param>
        public static implicit operator Widget(ActionButton button)
        {
            return button.Widget;
        }

        /// <summary>
        /// Refreshes the widget sensitivity according to the current control state.
        /// </summary>
        /// <param name="source">The datasource containing the connection.</param>
        /// <param name="states">The current connection control state in regard to the connection list.</param>
        public void SetControlState(IConnectionSource source, ConnectionControlStates states)
        {
            // Disabled buttons stay visible but cannot be used; Visible hides them entirely.
            this.Widget.Sensitive = this.ActionState.Enabled(source, states);
            this.Widget.Visible = this.ActionState.Visible(source, states);
        }
    }

    /// <summary>
    /// Store a <see cref="ActionButton"/> state.
    /// </summary>
    public class ActionState
    {
        /// <summary>
        /// Determines if the button is interactive.
        /// </summary>
        public Func<IConnectionSource, ConnectionControlStates, bool> Enabled { get; set; } = (source, states) => true;
        
        /// <summary>
        /// Determines if the button should be displayed.
        /// </summary>
        public Func<IConnectionSource, ConnectionControlStates, bool> Visible { get; set; } = (source, states) => true;

        /// <summary>
        /// Executes an operation on the data source on which the state should be controlled.
        /// </summary>
        public Action<IConnectionSource> Command { get; set; } = (IConnectionSource source) => { };
    }
}

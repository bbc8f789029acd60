/*
 * Backs a one-checkbox preferences page for AutoFocusDashboard. The constructor copies the option
 * into the checkbox, and Save copies the checkbox back.
 */
using Client.Helpers;
using Client.Interfaces;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Client.Views.Preferences.UserInterfacePreferences
{
    public class DashboardUserInterfacePreferencesView : BasePreferencesView, ISettingPage
    {
        [Gtk.Builder.Object] private readonly Gtk.CheckButton chkAutoFocusDashboard;

        public DashboardUserInterfacePreferencesView()
            : this(BuilderHelper.CreateBuilder(@"/opt/daldevel/RDM/Linux/RemoteDesktopManager/Core/Client/Views/Preferences/UserInterfacePreferences/DashboardUserInterfacePreferencesView.cs"))
        {
        }

        /// <summary>
        /// Autoconnect must fill chkAutoFocusDashboard before the option is read into it.
        /// </summary>
        DashboardUserInterfacePreferencesView(Gtk.Builder builder) : base(builder.GetRawOwnedObject("DashboardUserInterfacePreferencesView"))
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            Name = "dashboard";
            Title = UIResources.butDashboard;

            chkAutoFocusDashboard.Active = OptionManager.Options.AutoFocusDashboard;
        }

        /// <summary>
        /// Nothing is validated, so this always reports success.
        /// </summary>
        public bool Save()
        {
            OptionManager.Options.AutoFocusDashboard = chkAutoFocusDashboard.Active;
            return true;
        }
    }
}
